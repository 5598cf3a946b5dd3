/*
 * Deals contact damage as the player faction while Active, pausing for 0.25 seconds after each hit
 * the target accepts.
 */
using UnityEngine;

public class DrillBit : MonoBehaviour
{
	private bool mActive;
	private bool mCooldown;
	private float mDamage = 1;
	private float mCooldownLength = 0.25f;

	public bool Active {
		get {
			return mActive;
		}
		set {
			mActive = value;
		}
	}

	public float Damage {
		get {
			return mDamage;
		}
		set {
			mDamage = value;
		}
	}

	protected virtual void OnTriggerStay2D(Collider2D aCollider)
	{
		if(mCooldown)
		{
			return;
		}
		if(mActive && aCollider.GetComponent<Bullet>() == null)
		{
			IDamagable dmg = (IDamagable)aCollider.GetComponentInChildren(typeof(IDamagable));
			if(dmg != null)
			{
				// A refused hit starts no cooldown, so the drill tries again on the next physics
				// step.
				if(dmg.TakeDamage(mDamage, Faction.Player, this.gameObject))
				{
					mCooldown = true;
					Juice.Instance.Delay(mCooldownLength, delegate() {
						mCooldown = false;
					});
				}
			}
		}
	}
}
