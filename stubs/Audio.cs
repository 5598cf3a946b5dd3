// Stand-in for Unity's audio: AudioSource, AudioClip and AudioListener hold their values; no sound is played.
namespace UnityEngine {
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public class AudioClip : Object {
		[SerializeField] float m_Length;
		public AudioClip() { }
		public float length { get => m_Length; set => m_Length = value; }
	}

	public class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
		bool playing, paused;
		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public float pitch { get => m_Pitch; set => m_Pitch = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool mute { get => m_Mute; set => m_Mute = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public float time { get; set; }
		public bool isPlaying => playing && !paused;
		internal override void EngineAfterClone(Component original) { playing = paused = false; time = 0f; }
		internal override void EngineOnEnable() { if (m_PlayOnAwake && m_Clip != null && !playing) Play(); }
		public void Play() { playing = true; paused = false; time = 0f; }
		public void Stop() { playing = false; paused = false; time = 0f; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AudioListener : Behaviour {
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
	}
}
