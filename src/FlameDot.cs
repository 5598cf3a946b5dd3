/*
 * Burns one target over time: it follows the target each frame and deals a quarter of the given
 * total every 0.75 seconds, four times, then removes itself.
 */
using UnityEngine;

public class FlameDot : BaseRecyclable {

	private GameObject mTarget;
	private IDamagable mTargetDmg;

	private int aNumDots;
	private float mDamageAmount = 2;
	private float mDotRate = 0.75f;

	override protected void OnRestart() {
		mTarget = null;
		mDamageAmount = 2;
		aNumDots = 0;
	}

	public void SetTarget(GameObject aDamageable, float aTotalDamage) {
		mTargetDmg = aDamageable.GetComponent(typeof(IDamagable)) as IDamagable;
		if(mTargetDmg != null)
		{
			mTarget = aDamageable;
			mDamageAmount = aTotalDamage / 4f;
			DamageTarget();
		}
	}

	void DamageTarget() {
		// Calls 1 to 4 schedule a tick and the fifth removes the dot; a total of 8 gives ticks of
		// 2 at 0.75, 1.5, 2.25 and 3 seconds.
		aNumDots ++;
		if(aNumDots > 4)
		{
			ObjectManager.Destroy(this.gameObject, 0f);
			return;
		}
		Juice.Instance.Delay(mDotRate, delegate() {
			if(mTarget != null)
			{
				mTargetDmg.TakeDamage(mDamageAmount, Faction.Player, Player.Instance.gameObject);
				DamageTarget();
			} else {
				ObjectManager.Destroy(this.gameObject, 0f);
			}
		}, this.gameObject);
	}

	void Update() {
		if(mTarget != null)
		{
			this.transform.position = mTarget.transform.position;
		}
	}
}
