/*
 * Makes three star particle layers pulse with the music heard by the AudioListener. A check that
 * reschedules itself every 0.045 seconds looks for a beat in the lowest spectrum bin; on a beat it
 * enlarges and recolors all living stars. Every frame, Update shrinks them back and recolors them
 * from the current spectrum. Both paths share the per-layer size fields and particle buffers set
 * up in Start.
 */
using UnityEngine;

public class MainMenuBG : MonoBehaviour {

	#region Beats Sync

	[SerializeField]
	GameObject mStars01;
	[SerializeField]
	GameObject mStars02;
	[SerializeField]
	GameObject mStars03;
	[SerializeField]
	Gradient mStars01Color;
	[SerializeField]
	Gradient mStars02Color;
	[SerializeField]
	Gradient mStars03Color;
	/// <summary>
	/// Base size, set on each beat. The per-frame shrink stops at half of the first layer's value.
	/// </summary>
	float mStars01Size;
	float mStars02Size;
	float mStars03Size;
	/// <summary>
	/// Current size, multiplied by 0.96 each frame; from 1.1 it reaches the 0.55 floor after about
	/// 17 frames. Both size fields start at zero, so stars have size zero until the first beat.
	/// </summary>
	float mStars01SizeDelta;
	float mStars02SizeDelta;
	float mStars03SizeDelta;
	ParticleSystem mStars01PS;
	ParticleSystem mStars02PS;
	ParticleSystem mStars03PS;
	ParticleSystem.Particle[] mStars01Particles;
	ParticleSystem.Particle[] mStars02Particles;
	ParticleSystem.Particle[] mStars03Particles;

	float[] mSamples;

	void Start () {

		mStars01PS = mStars01.GetComponent<ParticleSystem>();
		mStars02PS = mStars02.GetComponent<ParticleSystem>();
		mStars03PS = mStars03.GetComponent<ParticleSystem>();

		mStars01Particles = InitializeSystem(mStars01PS, mStars01Particles);
		mStars02Particles = InitializeSystem(mStars02PS,  mStars02Particles);
		mStars03Particles = InitializeSystem(mStars03PS, mStars03Particles);
		
		// 64 bins, because GetSpectrumData needs a power-of-two length of at least 64.
		mSamples = new float[64];

		UpdateSystem();
	}
	
	// Update is called once per frame
	void Update () {
		
		LerpDownSystem();
	}
	
	void LerpDownSystem() {
		SampleAudio();
		
		mStars01Particles = InitializeSystem(mStars01PS, mStars01Particles);
		mStars02Particles = InitializeSystem(mStars02PS, mStars02Particles);
		mStars03Particles = InitializeSystem(mStars03PS, mStars03Particles);
		
		mStars01SizeDelta *= 0.96f;
		mStars02SizeDelta *= 0.96f;
		mStars03SizeDelta *= 0.96f;
		
		// A clamp whose maximum is the value itself just raises it to the floor. For example, a
		// delta of 0.4 with a base of 1.1 becomes 0.55.
		float starSize01 = Mathf.Clamp(mStars01SizeDelta, mStars01Size * 0.5f, mStars01SizeDelta);
		float starSize02 = Mathf.Clamp(mStars02SizeDelta, mStars01Size * 0.5f, mStars02SizeDelta);
		float starSize03 = Mathf.Clamp(mStars03SizeDelta, mStars01Size * 0.5f, mStars03SizeDelta);
		
		
		AnimateParticles(mStars01PS, mStars01Particles, mStars01Color, Mathf.Clamp01(mSamples[0] * 4), starSize01);
		AnimateParticles(mStars02PS, mStars02Particles, mStars02Color, Mathf.Clamp01(mSamples[1] * 4), starSize02);
		AnimateParticles(mStars03PS, mStars03Particles, mStars03Color, Mathf.Clamp01(mSamples[0] * 4), starSize03);
		
	}
	
	/// <summary>
	/// Reschedules itself through Juice.Delay instead of looping. A beat is bin 0 above 0.07; it
	/// sets the size to startSize plus that bin capped at 0.2, and the color from four times the
	/// bin, clamped to 1.
	/// </summary>
	void UpdateSystem() {
		SampleAudio();
		
		float currentSample = 0;
		for (int i = 0; i < 10; i++) {
			currentSample += mSamples[i];
		}
		
		float average = currentSample / 10;
		
		if (mSamples[0] > 0.07f) {
			
			mStars01Particles = InitializeSystem(mStars01PS, mStars01Particles);
			mStars02Particles = InitializeSystem(mStars02PS, mStars02Particles);
			mStars03Particles = InitializeSystem(mStars03PS, mStars03Particles);
			
			mStars01Size = mStars01SizeDelta = mStars01PS.startSize + Mathf.Clamp(mSamples[0], 0f, 0.2f);
			mStars02Size = mStars02SizeDelta = mStars02PS.startSize + Mathf.Clamp(mSamples[0], 0f, 0.2f);
			mStars03Size = mStars03SizeDelta = mStars03PS.startSize + Mathf.Clamp(mSamples[0], 0f, 0.2f);
			
			AnimateParticles(mStars01PS, mStars01Particles, mStars01Color, Mathf.Clamp01(mSamples[0] * 4), mStars01Size);
			AnimateParticles(mStars02PS, mStars02Particles, mStars02Color, Mathf.Clamp01(mSamples[0] * 4), mStars02Size);
			AnimateParticles(mStars03PS, mStars03Particles, mStars03Color, Mathf.Clamp01(mSamples[0] * 4), mStars03Size);
		}
		Juice.Instance.Delay(0.045f, delegate {
			UpdateSystem();
		}, null);
	}
	
	void SampleAudio() {
		AudioListener.GetSpectrumData(mSamples, 0, FFTWindow.Rectangular);
	}
	
	/// <summary>
	/// Keeps the buffer unless it is missing or shorter than maxParticles. A null system falls back
	/// to this object's ParticleSystem for that length check only.
	/// </summary>
	ParticleSystem.Particle[] InitializeSystem(ParticleSystem aPartSystem, ParticleSystem.Particle[] aPartSystemParticles) {
		if(aPartSystem == null)
			aPartSystem = GetComponent<ParticleSystem>();
		
		if(aPartSystemParticles == null || aPartSystemParticles.Length < aPartSystem.maxParticles) {
			aPartSystemParticles = new ParticleSystem.Particle[aPartSystem.maxParticles];
		}
		return aPartSystemParticles;
	}
	
	void AnimateParticles (ParticleSystem aPartSystem, ParticleSystem.Particle[] aPartSystemParticles,Gradient gradient,float colorEffector,float sizeEffector) {
		// GetParticles copies the living particles into the buffer, and SetParticles writes back
		// only that many.
		int numParticlesAlive = aPartSystem.GetParticles(aPartSystemParticles);
		
		for (int i = 0; i < numParticlesAlive; i++) {
			aPartSystemParticles[i].startSize = sizeEffector;
			aPartSystemParticles[i].startColor = gradient.Evaluate(colorEffector);
		}
		
		aPartSystem.SetParticles(aPartSystemParticles, numParticlesAlive);
	}
	#endregion
}
