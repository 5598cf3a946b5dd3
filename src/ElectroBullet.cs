/*
 * A directional bullet that hits Jetpackers harder and hands any other target to the base bullet's
 * hit handling.
 */
using UnityEngine;

public class ElectroBullet : DirectionalBullet 
{

	void Update()
	{
		base.Update();
	}

	protected override void OnTriggerEnter2D(Collider2D aCollider)
	{
		if(mActive && aCollider.GetComponent<Bullet>() == null)
		{
			Jetpacker enemyJet = aCollider.GetComponentInChildren<Jetpacker>();
			if(enemyJet != null)
			{
				// Rolls its own damage with an upper bound one higher, then doubles it: damage 1
				// with variance 1 gives 1..3, so 2..6.
				float finalDamage = Mathf.Clamp(Random.Range((mDamage - mDamageVariance), (mDamage + mDamageVariance + 1)), 1, 5000);
				if(enemyJet.TakeDamage(finalDamage * 2, faction))
				{
					ObjectManager.Destroy(this.gameObject, 2); 
					if(mAnimator != null)
					{
						mAnimator.SetTrigger("BulletHit");
					}
					mActive = false;
				}
				return;
			}
		}
		base.OnTriggerEnter2D(aCollider);
	}
}
