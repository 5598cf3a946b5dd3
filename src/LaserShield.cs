/*
 * A barrier that destroys player-faction bullets it touches. On player contact it calls
 * ForceTakeDamage with 10, then ignores the player for 1.5 s.
 */
using UnityEngine;

public class LaserShield : MonoBehaviour
{
	private bool mPlayerdamageCD;

	void OnTriggerEnter2D(Collider2D aCollider)
	{
		Bullet bullet = aCollider.GetComponent<Bullet>();
		if (bullet != null)
		{
			if (bullet.Faction == Faction.Player)
				bullet.ForceKill(gameObject);
		}
		else if (aCollider.gameObject == Player.Instance.gameObject && !mPlayerdamageCD)
		{
			Player.Instance.PlayerCombat.ForceTakeDamage(DamageAmount.None, 10);

			mPlayerdamageCD = true;
			Juice.Instance.Delay(1.5f, () =>
				{
					mPlayerdamageCD = false;
				});
		}
	}
}
