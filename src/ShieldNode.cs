/*
 * A damageable node that draws a line and an edge collider to its Target, forming one link of a
 * ring. It has 25 health, takes damage only from the player faction, flashes red when hit and dies
 * when neither end of it is linked.
 */
using UnityEngine;

public class ShieldNode : MonoBehaviour, IDamagable
{
	[SerializeField] private ShieldNode mTarget;
	[SerializeField] private ShieldNode mTargetOf;
	[SerializeField] private SpriteRenderer mainRend;
	[SerializeField] private SpriteRenderer glowRend;
	private LineRenderer lineRend;
	[SerializeField] private EdgeCollider2D edge;
	[SerializeField] private GameObject mDeathExplosion;

	private float mHealth = 25;

	private Color ogGlowColor;

	private void Start()
	{
		lineRend = GetComponentInChildren<LineRenderer>();
		// The line renderer copies the sorting layer and order of the first child sprite under
		// Components, so it draws alongside the node.
		SpriteRenderer comp = transform.FindChild("Components").GetChild(0).GetComponent<SpriteRenderer>();
		lineRend.sortingLayerID = comp.sortingLayerID;
		lineRend.sortingOrder = comp.sortingOrder;
		ogGlowColor = glowRend.color;
	}

	private void Update()
	{
		if (GameManager.Instance.State == State.Bay)
		{
			ObjectManager.Destroy(gameObject, 0);
			return;
		}

		if (mTarget != null)
		{
			if (!lineRend.enabled)
			{
				lineRend.enabled = true;
				edge.enabled = true;
			}

			lineRend.SetPosition(0, transform.position);
			lineRend.SetPosition(1, mTarget.transform.position);
			// The edge runs from the node's origin to the target in local space, so it lines up
			// with the drawn line.
			edge.points = new Vector2[] { Vector2.zero, transform.InverseTransformPoint(mTarget.transform.position) };
		}
		else
		{
			if (lineRend.enabled)
			{
				lineRend.enabled = false;
				edge.enabled = false;
			}

			// In a ring where each node targets the previous one, losing nodes 2 and 4 leaves node
			// 3 with neither link, so it dies too.
			if (TargetOf == null)
			{
				Die();
			}
		}
	}

	public ShieldNode TargetOf { get { return mTargetOf; } set { mTargetOf = value; } }
	/// <summary>
	/// Assigning a Target also writes the back link, so the value must be a non-null node.
	/// </summary>
	public ShieldNode Target { get { return mTarget; } set { mTarget = value; mTarget.TargetOf = this; } }

	private void Die()
	{
		if (mDeathExplosion != null)
			Instantiate(mDeathExplosion, transform.position, Quaternion.identity);

		Destroy(gameObject);
	}

	protected void FlashRed(float aTime)
	{
		Juice.Instance.DeregisterObject(mainRend);
		Juice.Instance.DeregisterObject(glowRend);

		// Each half of aTime covers one leg, to red and then back; the glow returns to its own
		// starting colour and the main sprite to white.
		Juice.Instance.Delay(0.01f, () =>
			{
				Juice.Instance.LerpSpriteColor(mainRend, aTime * 0.5f, Color.red, true, () =>
					{
						Juice.Instance.LerpSpriteColor(mainRend, aTime * 0.5f, Color.white, true, null);
					});
				Juice.Instance.LerpSpriteColor(glowRend, aTime * 0.5f, Color.red, true, () =>
					{
						Juice.Instance.LerpSpriteColor(glowRend, aTime * 0.5f, ogGlowColor, true, null);
					});
			});

		FlashLineRendRed(aTime, true);
		// The incoming link from TargetOf also flashes, red at its far end, which is this node.
		if (mTargetOf != null)
			mTargetOf.FlashLineRendRed(aTime, false);
	}

	public void FlashLineRendRed(float aTime = 0.25f, bool local = true)
	{
		Juice.Instance.DeregisterObject(lineRend);

		Juice.Instance.Delay(0.01f, () =>
			{
				Juice.Instance.LerpLineRendColor(lineRend, aTime * 0.5f, new Color[] { ogGlowColor, ogGlowColor },
					local ? new Color[] { Color.red, ogGlowColor } : new Color[] { ogGlowColor, Color.red }
					, Juice.Instance.Linear, true, () =>
					{
						Juice.Instance.LerpLineRendColor(lineRend, aTime * 0.5f, local ? new Color[] { Color.red, ogGlowColor } : new Color[] { ogGlowColor, Color.red },
							new Color[] { ogGlowColor, ogGlowColor }, Juice.Instance.Linear, true, null);
					});
			});

	}

	public bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager)
	{
		if (aFaction == Faction.Player)
		{
			mHealth -= aDamage; if (mHealth <= 0)
				Die();
			else
				FlashRed(1);
			return true;
		}

		return false;
	}

	public bool CanSurvive(float aDamage, Faction aFaction)
	{
		return (mHealth - aDamage > 0);
	}

	public bool CanTakeDamage(Faction aFaction)
	{
		return aFaction == Faction.Player;
	}

}
