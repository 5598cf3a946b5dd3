/*
 * Plays audio through the attached AudioSource at a volume of mAudioStrength times the stored
 * "sfx_volume" or "music_volume" preference, chosen by AudioType. The volume is recomputed on
 * Start, on every type change, before every play and on Restart, so a preference change takes
 * effect at the next of these.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PVAudioSource : BaseRecyclable {
	private AudioSource mSource;
	
	[Range(0.0f, 1.0f)]
	[SerializeField]
	private float mAudioStrength = 1.0f;
	[SerializeField]
	private AudioType audioType;
	[SerializeField]
	private bool mPlayOnRecycle;

	private void Awake() {
		mSource = GetComponent<AudioSource>();
	}
	
	// Use this for initialization
	private void Start() {
		SetVolume();
	}
	
	public AudioSource AudioSource {
		get {
			return mSource;
		}
	}
	
	public AudioType AudioType {
		get { return this.audioType;  }
		set {
			this.audioType = value;
			SetVolume();
		}
	}
	
	public void Play() {
		SetVolume();
		this.AudioSource.Play();
	}
	
	public void PlayOneShot(AudioClip aClip) {
		SetVolume();
		this.AudioSource.PlayOneShot(aClip);
	}
	
	public void SetVolume() {
		mSource.volume  = mAudioStrength * PlayerPrefs.GetFloat(audioType == AudioType.SoundEffect ? "sfx_volume" : "music_volume");
	}

	public override void RecycleSelf(float aTime = 0) {
		Juice.Instance.Delay(aTime, delegate {
		});
	}

	public override void Restart()
	{
		SetVolume();

		// On recycle the clip is replayed only when mPlayOnRecycle is set.
		if(mPlayOnRecycle)
		{
			AudioSource.Play();
		}
	}
}
