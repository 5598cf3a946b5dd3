/*
 * Moves a bullet in a straight line toward the point it was fired at, at twice its Speed per
 * second, except that non-player bullets steer toward a black hole while one exists.
 */
using UnityEngine;

public class DirectionalBullet : Bullet
{
	private Vector2 mDir;

	public override void OnFire(Vector2 aPos, Faction aFaction) {
		mDir = (aPos - rBody.position).normalized;
		base.OnFire(aPos, aFaction);
	}

	void FixedUpdate() {
		if(mActive)
		{
			if(ObjectManager.Instance.BlackHoleSpawn != null && Faction != Faction.Player)
			{
				Vector2 blackHolePos = ObjectManager.Instance.BlackHoleSpawn.transform.position;
				mDir = (blackHolePos - rBody.position).normalized;
			}
			rBody.MovePosition(rBody.position + mDir * Time.deltaTime * mSpeed * 2f);
		} else { 
			rBody.isKinematic = true;
		}
	}
}
