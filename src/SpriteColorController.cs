/*
 * Tints its sprites and particle systems with random gradient samples on Start, then destroys its
 * own game object through ObjectManager once mKillTime seconds have passed. With particles
 * enabled, the kill time is recomputed from the particle durations, so the serialized mKillTime
 * applies only when particles are switched off.
 */
using UnityEngine;

public class SpriteColorController : MonoBehaviour {
	private float mKillTimer;

	[SerializeField]
	[RangeAttribute(1.0f, 10.0f)]
	private float mKillTime = 1.0f;
	[RangeAttribute(0.0f, 10.0f)]
	[SerializeField]
	private float mKillTimeBuffer;
	[SerializeField]
	private Gradient mSpriteColorGradient;
	[SerializeField]
	private Gradient[] mParticleSystemGradients;

	private SpriteRenderer[] mSpriteRend;
	private ParticleSystem[] mParticleSystems;

	private GameObject[] mChildrenGOs;

	[SerializeField]
	private bool mHasSpriteRenderer = true;
	[SerializeField]
	private bool mHasParticleRenderer = true;

	void Start () {
		mSpriteRend = GetComponentsInChildren<SpriteRenderer> ();
		mParticleSystems = GetComponentsInChildren<ParticleSystem> ();
		// Runs after the particle systems are gathered, because it reads their durations.
		SetKillTimer ();
		if (mHasSpriteRenderer) {
			for (int ii = 0; ii < mSpriteRend.Length; ii++) {
				SetupSpriteRenderers(ii);
			}
		}
		if (mHasParticleRenderer)
		{
			for (int ii = 0; ii < mParticleSystems.Length; ii++) {
				SetupParticleSystems(ii);
			}
		}
	}
	private void SetupParticleSystems(int index)
	{
		float randomColorChoice = UnityEngine.Random.Range(0.0f, 1.0f);
		// Needs one gradient per particle system found, including any on this object itself, or
		// this index throws.
		mParticleSystems [index].startColor = mParticleSystemGradients [index].Evaluate (randomColorChoice);
	}
	private void SetupSpriteRenderers(int index)
	{
		float randomColorChoice = UnityEngine.Random.Range(0.0f, 1.0f);
		mSpriteRend [index].color = mSpriteColorGradient.Evaluate (randomColorChoice);
	}

	private void SetKillTimer()
	{
		if(mHasParticleRenderer) {
			float tempKillDuration = 0.0f;
			// The kill time is the longest particle system's duration plus the buffer, overriding
			// the serialized value when particles are used.
			for(int ii = 0; ii < mParticleSystems.Length; ii++)
			{
				if(tempKillDuration < mParticleSystems[ii].duration)
				{
					tempKillDuration = mParticleSystems[ii].duration;
				}
			}
			// For example, durations 0.8 and 1.5 with a 0.5 buffer give a kill time of 2.0; with
			// no particle systems it is just the buffer.
			mKillTime = tempKillDuration + mKillTimeBuffer;
		}
	}

	void Update () {
		// mKillTimer starts at zero and is never reset in this component.
		mKillTimer+= Time.deltaTime;
		if(mKillTimer > mKillTime)
		{
			ObjectManager.Destroy(gameObject);
		}
	}
}
