/*
 * Places the shield at the player, sets the player's shield level to 0.2, and raises it with
 * upgrades, each of which also shows the upgraded shield.
 */
using UnityEngine;

public class Shields : MonoBehaviour, IUpgradable
{

	void IUpgradable.ApplyUpgrade(UpgradeValues aUpgrade)
	{
		if(aUpgrade.UpgradeID > 0)
		{
			transform.FindChild("Shield/ShieldUpgraded").gameObject.SetActive(true);
		}

		if(aUpgrade.UpgradeID == 1)
		{
			// Adds to the level set in Awake; upgrade 2 after it gives 0.2 + 0.075 = 0.275.
			Player.Instance.PlayerCombat.ShieldLevel = Player.Instance.PlayerCombat.ShieldLevel + 0.04f;
		} else if(aUpgrade.UpgradeID == 2)
		{
			Player.Instance.PlayerCombat.ShieldLevel = Player.Instance.PlayerCombat.ShieldLevel + 0.075f;
		} else if(aUpgrade.UpgradeID == 3)
		{
			Player.Instance.PlayerCombat.ShieldLevel = Player.Instance.PlayerCombat.ShieldLevel + 0.09f;
		}
	}

	private float mShieldStrength = 0.2f;

	void Awake()
	{
        transform.FindChild("Shield").position = Player.Instance.transform.position;
        Player.Instance.PlayerCombat.ShieldLevel = mShieldStrength;
	}
}
