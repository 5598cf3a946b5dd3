/*
 * Handles the player's weapons and damage. Update fires the shotgun toward the input's shoot
 * position during play unless shooting is blocked. The Swap methods replace the mounted gun,
 * attachment or perk and reapply its unlocked upgrades. Every damage path ends in LoseCargo, which
 * removes cargo after the shield's share, updates the HUD, ends the level at zero and opens a
 * brief protection window. Respawn restores the flags and clears the shield.
 */
using UnityEngine;

public class PlayerCombat : Player, IDamagable {

	Transform mBlobMount;
    [SerializeField]
	Shotgun mShotgun;

	GameObject mPerk;
	GameObject mAttachment;
    AudioClip mShotSound;

	/// <summary>
	/// Fraction of each hit that is absorbed, clamped to the range 0 to 1 by ShieldLevel.
	/// </summary>
	float mShieldLevel;

	/// <summary>
	/// While this is true, LoseCargo returns before touching cargo, so the player takes no damage.
	/// </summary>
	[SerializeField]
	bool ForceNotDamagable = true;


	bool mDamageable = true;
	public bool IsShielded = false;

	/// <summary>
	/// Starts true, so no shots fire until something clears it.
	/// </summary>
	bool mBlockShoot = true;
    bool mBoostingHealth;
	
	/// <summary>
	/// Set for 0.05 seconds after a hit; any hit that lands during that time is dropped.
	/// </summary>
	bool iFrameActive;

	public bool BlockShoot
	{
		get {return mBlockShoot;}
		set {mBlockShoot = value;}
	}
	
	void Start()
	{
		mBlobMount = transform.FindChild("BlobMount");
	}

	void Update()
	{
		if (GameManager.Instance.State == State.InGame && PlayerInput.ShootPosition() != Vector2.zero && !BlockShoot)
		{
            Shoot(PlayerInput.ShootPosition());		
		}
	}

	/// <summary>
	/// The old gun is destroyed first. The new one is parented to the mount at zero local offset
	/// and given the player faction before its upgrades are applied.
	/// </summary>
	public void SwapGun(Item aShotgun)
	{
		if (mShotgun != null)
		{
			Destroy(mShotgun.gameObject);
		}
		GameObject shotgunObj = aShotgun.Spawn(PlayerVisuals.ShotgunMount.position, Quaternion.identity);
		shotgunObj.transform.SetParent(PlayerVisuals.ShotgunMount);
		shotgunObj.transform.localPosition = Vector3.zero;
		mShotgun = shotgunObj.GetComponent<Shotgun>();
		mShotgun.Faction = Faction.Player;
		mShotgun.Item = aShotgun;
		foreach (UpgradeValues upgrade in mShotgun.Item.UpgradesUnlocked)
		{
			mShotgun.ApplyUpgrade(upgrade);
		}
	}

	internal void Respawn()
	{
		IsShielded = false;
		BlockShoot = true;
		Damageable = true;
		ShieldLevel = 0;
	}

	/// <summary>
	/// Schedules one +1 cargo step every 0.25 seconds. With the default of 5, steps land at 0,
	/// 0.25, 0.5, 0.75 and 1 second, each clamped at 100 by Cargo. Returns false without scheduling
	/// anything while mBoostingHealth is set.
	/// </summary>
	public bool BoostHealth(int aHealth = 5)
	{
        if (mBoostingHealth)
        {
            return false;
        }
        for (int i = 0; i < aHealth; i ++)
        {
            Juice.Instance.Delay(i * 0.25f, ()=>{
                if (PlayerData.CurrentCargo != null)
                {
                    PlayerData.CurrentCargo.CurrentCargoRemaining ++;
                    PlayerVisuals.HealthIncrease();
                    HUD.Instance.Cargo = PlayerData.CurrentCargo.CurrentCargoRemaining;
                }
            });
        }
        return true;
	}

	public void SwapAttachment(Item aAttachment)
	{
		if (mAttachment != null)
		{
			Destroy(mAttachment);
		}
		if (aAttachment != null)
		{
			Transform attachPos = PlayerVisuals.GetMountPos(((AttachmentData)aAttachment.Data).MountPoint);
			GameObject attachment = aAttachment.Spawn(attachPos.position, Quaternion.identity);
			attachment.transform.SetParent(attachPos);
			attachment.transform.localPosition = Vector3.zero;
			// Normalizing the mount's scale gives a unit vector, so this factor is 1 unless the
			// mount's scale is zero.
			attachment.transform.localScale *= attachPos.localScale.normalized.magnitude;
			mAttachment = attachment;
			IUpgradable attachmentUpgrade = (IUpgradable)attachment.GetComponent(typeof(IUpgradable));
			foreach (UpgradeValues upgrade in aAttachment.UpgradesUnlocked)
			{
				attachmentUpgrade.ApplyUpgrade(upgrade);
			}
		}
	}

	public GameObject CurrentAttachment
	{
		get { return mAttachment; }
	}	

	public GameObject CurrentPerk
	{
		get { return mPerk; }
	}

	public void SwapPerk(Item aPerk)
	{
		if (mPerk != null)
		{
			Destroy(mPerk);
		}
		if (aPerk != null)
		{
			Transform perkPos = PlayerVisuals.GetMountPos(((PerkData)aPerk.Data).MountPoint);
			GameObject perk = aPerk.Spawn(perkPos.position, Quaternion.identity);
			perk.transform.SetParent(perkPos);
			perk.transform.localPosition = Vector3.zero;
			perk.transform.localScale *= perkPos.localScale.normalized.magnitude;
			mPerk = perk;
			IUpgradable perkUpgrade = (IUpgradable)perk.GetComponent(typeof(IUpgradable));
			foreach (UpgradeValues upgrade in aPerk.UpgradesUnlocked)
			{
				perkUpgrade.ApplyUpgrade(upgrade);
			}
		}
	}


	public void Fail()
	{
		GameManager.Instance.EndLevel(false);
	}

    public void Shoot(Vector2 aPos)
    {
        if (mShotgun.Fire(aPos))
        {
        }
    }
	
	/// <summary>
	/// Custom damage and the preset amount are added up and taken as one hit, so the frame
	/// protection window that a hit sets cannot drop either of them.
	/// </summary>
	public void ForceTakeDamage(DamageAmount aDamageAmount = DamageAmount.None, int aCustomDamage=0)
	{
		// Example: Medium with aCustomDamage 5 becomes 20; None adds nothing.
		if (Damageable && Player.Instance.PlayerVisuals.Materialized)
		{	
			switch(aDamageAmount)
			{
			case DamageAmount.Small:
				aCustomDamage += 10;
				break;
			case DamageAmount.Medium:
				aCustomDamage += 15;
				break;
			case DamageAmount.Large:
				aCustomDamage += 20;
				break;
			}
			LoseCargo(aCustomDamage);
			PlayerVisuals.SpawnDamageEffect();	
		}
	}

	void LoseCargo(int aAmount)
	{
		if (iFrameActive)
		{
			return;

		}
		if (ForceNotDamagable)
		{
			return;
		}
		if (PlayerData.CurrentCargo != null && aAmount > 0)
		{
			// The shield's share is rounded down: 20 damage at shield 0.3 absorbs 6, so 14 is
			// taken.
			int shieldHitDamage = (int)(aAmount * mShieldLevel);
			aAmount -= shieldHitDamage;
			PlayerData.CurrentCargo.CurrentCargoRemaining -= aAmount;
			
			// In the tutorial, cargo is floored at 25, so this hit cannot reach zero and call
			// Fail.
			if (Tutorial.Instance.InTutorial && PlayerData.CurrentCargo.CurrentCargoRemaining <= 25)
            {
				PlayerData.CurrentCargo.CurrentCargoRemaining = 25;
			}
			HUD.Instance.Cargo = PlayerData.CurrentCargo.CurrentCargoRemaining;
			
			// The shake scales with damage: 14 gives 0.28 for the first value, and 1.4 clamped to
			// 1 for the second.
			HUD.Instance.Shake(((float)aAmount)/50, Mathf.Clamp(((float)aAmount)/10, 0, 1));
			if (PlayerData.CurrentCargo.CurrentCargoRemaining <= 0)
			{
				Fail();
			}
			iFrameActive = true;
			Juice.Instance.Delay(0.05f, ()=>{
				iFrameActive = false;
			});
		}
	}

	public bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null)
	{
		if (aFaction != Faction.Player && Damageable && Player.Instance.PlayerVisuals.Materialized)
		{
			// Float damage is truncated, so 7.9 removes 7.
			LoseCargo((int)aDamage);
			return true;
		}
		return false;
	}

	public bool CanSurvive(float aDamage, Faction aFaction)
	{
		// Example: with 10 cargo left, 10 damage gives false, since the result is not above zero.
		if (aFaction != Faction.Player
			&& PlayerData.CurrentCargo.CurrentCargoRemaining - aDamage <= 0)
		{
			return false;
		}
		return true;
	}

	public bool CanTakeDamage(Faction aFaction)
	{
		return aFaction == Faction.Player ? false : true;
	}

	public bool Damageable
	{
		get
		{
			return mDamageable;
		}
		set
		{
			mDamageable = value;
		}
	}
	
	public float ShieldLevel
	{
		get
		{
			return mShieldLevel;
		}
		set
		{
			mShieldLevel = Mathf.Clamp(value, 0, 1);
		}
	}
	
	public Transform BlobMount { get {return mBlobMount;}}
}
