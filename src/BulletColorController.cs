/*
 * Tints a bullet's parts once on Start. Every sprite found gets its own random sample of one
 * gradient, and each particle system gets a random start color from the gradient at its own index
 * in mParticleSystemGradients. Either pass can be switched off in the inspector.
 */
using UnityEngine;

public class BulletColorController : MonoBehaviour {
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
		// GetComponentsInChildren also returns components on this object itself, so the root's
		// renderer is tinted too.
		mSpriteRend = GetComponentsInChildren<SpriteRenderer> ();
		mParticleSystems = GetComponentsInChildren<ParticleSystem> ();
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
		// Particle systems beyond the number of gradients keep their own start color rather than
		// indexing out of range.
		if (mParticleSystems.Length > index && mParticleSystemGradients.Length > index) {
			mParticleSystems [index].startColor = mParticleSystemGradients [index].Evaluate (randomColorChoice);
		}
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
			for(int ii = 0; ii < mParticleSystems.Length -1; ii++)
			{
				if(tempKillDuration < mParticleSystems[ii].duration)
				{
					tempKillDuration = mParticleSystems[ii].duration;
				}
			}
		}
	}
}
