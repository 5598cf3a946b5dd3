/*
 * An enemy that spins at a random signed rate each frame. When another faction hits it, every
 * child sprite flashes red and back before the base damage handling runs; hits from its own
 * faction return false.
 */
using UnityEngine;

public class Asteroid : Enemy 
{
	UnityEngine.Color originalColor;
	float rotateSpeed;

	private SpriteRenderer[] rend;

	[SerializeField] private Texture2D spriteTex;


	public override void Die(bool aBoss = false)
	{
		base.Die(aBoss);
	}

	protected override void Start () 
	{
		base.Start();

		rend = GetComponentsInChildren<SpriteRenderer>();
		// Only the first renderer's colour is kept, and it is restored on all of them.
		originalColor = rend[0].color;

		rotateSpeed = Random.Range(Random.Range(-10f,10f), Random.Range(-40f,40f));
	}

	void Update () 
	{
		transform.Rotate(new Vector3(0,0,1), Time.deltaTime * rotateSpeed);
	}

	public override bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null)
	{
		if (aFaction != mFaction)
		{
			for (int i = 0; i < rend.Length; i++)
			{
				SpriteRenderer aRend = rend[i];
				Juice.Instance.LerpSpriteColor(aRend, 0.1f, Color.red, true, () =>
					{
						Juice.Instance.LerpSpriteColor(aRend, 0.1f, originalColor, true, () => { });
					});
			}

			return base.TakeDamage(aDamage, aFaction, aDamager);
		}

		return false;
	}
}
