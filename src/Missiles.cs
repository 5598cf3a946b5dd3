/*
 * Fires a salvo of homing missiles at shield nodes and the nearest on-screen enemies when the item
 * is used. Shields are served first, and enemies fill the remaining missiles, repeated when there
 * are too few. A running total stops launches at the salvo size. Upgrades add missiles or pass a
 * speed flag to each missile's lock-on.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(PVAudioSource))]
public class Missiles : MonoBehaviour, IUsable, IUpgradable
{
	[SerializeField]
	private GameObject mMissile;

	[SerializeField]
	private Transform mMissleFirePoint;

	private int mMissilesToFire = 3;
	private PVAudioSource mAudio;

	private bool mSpeedModifier;

	void IUpgradable.ApplyUpgrade(UpgradeValues aUpgrade)
	{
		if (aUpgrade.UpgradeID == 1)
		{
			mMissilesToFire += 2;
		} else if(aUpgrade.UpgradeID == 2)
		{
			mMissilesToFire += 4;
		} else if(aUpgrade.UpgradeID == 3)
		{
			mSpeedModifier = true;
		}
	}

	void Awake()
	{
		mAudio = GetComponent<PVAudioSource>();
	}

	public bool UseItem(Vector2 aPos = default(Vector2))
	{
		if(Tutorial.Instance.InTutorial && !Tutorial.Instance.MissilesActivated())
		{
			//Not active yet
			return false;
		}
		ShieldNode[] shields = FindObjectsOfType<ShieldNode>();
		Enemy[] aEnemies = FindObjectsOfType<Enemy>();

		// Keeps enemies more than one unit right of the left screen edge, nearest to the player
		// first.
		aEnemies = aEnemies.Where(x => x.transform.position.x > -GameManager.Instance.ScreenExtents.x + 1f).ToArray();
		System.Array.Sort(aEnemies, delegate(Enemy x, Enemy y) {
			return Vector3.Distance(x.transform.position, Player.Instance.transform.position).CompareTo(Vector3.Distance(y.transform.position, Player.Instance.transform.position));
		});

		// With nothing to target, no sound plays and the use is reported as failed.
		if(aEnemies.Length == 0 && shields.Length == 0)
		{
			return false;
		}

		int missilesToFire = Mathf.Clamp(mMissilesToFire - shields.Count(), 0, mMissilesToFire);
		// Pads the list by cycling the sorted enemies: three slots and enemies A, B give A, B, A.
		if(aEnemies.Length > 0 && aEnemies.Length < missilesToFire)
		{
			List<Enemy> enemies = new List<Enemy>();
			while(enemies.Count < missilesToFire)
			{
				foreach(Enemy enemy in aEnemies)
				{
					if(enemies.Count >= missilesToFire)
					{
						break;
					}
					enemies.Add(enemy);
				}
			}
			aEnemies = enemies.ToArray();
		}

		mAudio.Play();
		int total = 0;
		// With 3 missiles, one shield and enemies E1, E2, the first pass launches at the shield,
		// E1 and E2; the next pass's shield bumps total to 4 and returns.
		for(int i = 0; i < mMissilesToFire; i++)
		{
			for(int j = 0; j < shields.Count(); j++)
			{
				if(shields[j] != null)
				{
					total++;
					if(total > mMissilesToFire)
					{
						return true;
					}
					Transform target = shields[j].transform;
					Juice.Instance.Delay(i * 0.3f, delegate() {
						GameObject newMissile = ObjectManager.Instantiate(mMissile, this.transform.position, Quaternion.identity);
						newMissile.transform.position = mMissleFirePoint.position;
						newMissile.GetComponent<Missile>().LockOn(target, mSpeedModifier);
					});
				}
			}

			for(int j = 0; j < aEnemies.Length; j++)
			{
				if(aEnemies[j] != null)
				{
					total++;
					if(total > mMissilesToFire || total > aEnemies.Length + shields.Length)
					{
						return true;
					}
					Transform target = aEnemies[j].transform;
					Juice.Instance.Delay(i * 0.2f + j * 0.1f, delegate() {
						GameObject newMissile = ObjectManager.Instantiate(mMissile, this.transform.position, Quaternion.identity);
						newMissile.transform.position = mMissleFirePoint.position;
						newMissile.GetComponent<Missile>().LockOn(target, mSpeedModifier);
					});
				}
			}
		}
		return true;
	}
}
