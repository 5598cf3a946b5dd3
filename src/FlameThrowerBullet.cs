/*
 * On a hit on a damageable object, also attaches a FlameDot that burns it for this bullet's final
 * damage again, split into four ticks.
 */
using UnityEngine;

public class FlameThrowerBullet : DirectionalBullet {

	[SerializeField]
	private GameObject mFlameDot;

	public override void OnHit(GameObject aObject) {
		base.OnHit(aObject);
		IDamagable dmg = aObject.GetComponent(typeof(IDamagable)) as IDamagable;
		if(dmg != null)
		{
			GameObject obj = ObjectManager.Instantiate(mFlameDot);
			obj.transform.position = this.transform.position;
			obj.GetComponent<FlameDot>().SetTarget(aObject, finalDamage);
		}
	}
}
