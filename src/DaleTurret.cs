/*
 * Turret variant that aims one unit left of its target; its upgrades swap the bullet, shorten the
 * firing interval or turn on spread.
 */
using UnityEngine;

public class DaleTurret : AutoTurret, IUpgradable
{
	[SerializeField]
	private GameObject mUpgradedBulletPrefab;

	void IUpgradable.ApplyUpgrade(UpgradeValues aUpgrade)
	{
		if(aUpgrade.UpgradeID == 1)
		{
			mBulletPrefab = mUpgradedBulletPrefab;
		} else if(aUpgrade.UpgradeID == 2)
		{
			// Cuts the interval by a quarter: 1.0 becomes 0.75 seconds.
			mFireRate -= mFireRate * 0.25f;
		} else if(aUpgrade.UpgradeID == 3)
		{
			mSpread = true;
		}
	}

	protected override void Start()
	{
		base.Start();
		mActive = true;
	}

	protected override bool Fire(float aFireRate, Vector3 aPos)
	{
		return base.Fire(aFireRate, aPos - new Vector3(1f, 0));
	}
}
