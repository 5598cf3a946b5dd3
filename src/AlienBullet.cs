/*
 * Gives each alien bullet a random tint when it wakes. The sprite and, if present, the particle
 * system each take a separately sampled color from the same serialized gradient. Restart and
 * per-frame behavior come from DirectionalBullet.
 */
using UnityEngine;

public class AlienBullet : DirectionalBullet
{
	[SerializeField]
	private Gradient mParticleSpriteColor;

	protected override void Awake()
	{
		base.Awake ();
		
		float randomColorChoice = UnityEngine.Random.Range(0.0f, 1.0f);
		var currentSpriteRend = GetComponentInChildren<SpriteRenderer>();
		currentSpriteRend.color = mParticleSpriteColor.Evaluate(randomColorChoice);
		// A second random sample, so the particle color usually differs from the sprite's.
		randomColorChoice = UnityEngine.Random.Range(0.0f, 1.0f);
		ParticleSystem currentParticle = GetComponentInChildren<ParticleSystem> ();
		if (currentParticle != null)
		{
			currentParticle.startColor = mParticleSpriteColor.Evaluate(randomColorChoice);
		}
	}

	protected override void OnRestart ()
	{
		base.OnRestart ();
	}
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
	}
}
