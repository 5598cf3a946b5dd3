/*
 * Base gun: Fire checks a cooldown, then, after an optional animation delay, spawns a muzzle flash
 * and a bullet at bulletSpawnPos. It aims the bullet and scales its damage and speed by the
 * upgrade modifiers. Bullet prefab, flash and base fire rate come from the ShotgunData behind
 * mItem, so Item must be set before firing. ApplyUpgrade adjusts the cooldown or a modifier by
 * upgrade ID.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class Shotgun : MonoBehaviour, IUpgradable
{
    [SerializeField]
    protected Transform bulletSpawnPos;
    protected Faction mFaction;

    protected float mDamageModifer;
    protected float mBulletSpeedModifier;
    protected float mFireRateModifier;

    protected Item mItem;

    //****Used to determine whether a shot can be made on a frame.
    protected float mTimeSinceLastShot = -50;
    protected float mModifiedFireRate = 99.0f;


    public Faction Faction
    {
        get { return mFaction; }
        set { mFaction = value; }
    }

    protected GameObject BulletPrefab
    {
        get { return ((ShotgunData)mItem.Data).BulletPrefab; }
    }

    public GameObject MuzzleFlash
    {
        get { return ((ShotgunData)mItem.Data).MuzzleFlash; }
    }

    public float FireRate
    {
        get 
        {
            // 99 marks a rate not yet loaded; the first read copies it from the item data, and
            // upgrades change only this cached value after that.
            if (mModifiedFireRate == 99.0f)
            {
                mModifiedFireRate = ((ShotgunData)mItem.Data).FireRate;
            }
            return mModifiedFireRate; }
        set
        {
            mModifiedFireRate = value;
        }
    }

    public Item Item
    {
        get { return mItem; }
        set { mItem = value; }
    }

	// Use this for initialization
	void Start ()
    {
	}

    
    public virtual bool Fire(Vector2 aTargetPos, float aAnimDelay = 0f)
    {
        if (Time.time - mTimeSinceLastShot > FireRate)
        {
            if(bulletSpawnPos == null)
            {
                return false;
            }

            // Counting from when the delayed bullet appears keeps the delay from shortening the
            // next cooldown.
            mTimeSinceLastShot = Time.time + aAnimDelay;

            Juice.Instance.Delay(aAnimDelay, () => {
                //****muzzle flash
                if (MuzzleFlash != null)
                {
                    var tFlash = ObjectManager.Instantiate(MuzzleFlash, Vector3.zero, Quaternion.identity);
                    
                    // Parenting, then zeroing local position and rotation, snaps the flash onto
                    // the spawn point; unparenting leaves it there as the gun moves.
                    tFlash.transform.parent = bulletSpawnPos;
                    
                    tFlash.transform.localPosition = Vector3.zero;
                    tFlash.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    tFlash.transform.parent = null;
                    ObjectManager.Destroy(tFlash, 0.5f);
                }

                var bullet = ObjectManager.Instantiate(BulletPrefab, bulletSpawnPos.position, Quaternion.identity);
                

                // The vector runs from the target to the bullet, and its angle becomes the
                // bullet's z rotation.
                var heading = bullet.transform.position - new Vector3(aTargetPos.x, aTargetPos.y, 0);

                var angle = Mathf.Atan2(heading.y, heading.x) * Mathf.Rad2Deg;
                bullet.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                var tBullet = bullet.GetComponent<Bullet>();
                tBullet.OnFire(aTargetPos, mFaction);

                // Modifiers scale proportionally: damage 10 with modifier 0.25 becomes 12.5.
                tBullet.Damage += tBullet.Damage * mDamageModifer;
                tBullet.Speed += tBullet.Speed * mBulletSpeedModifier;
                tBullet.CalculateDamage();
            }, gameObject);

            return true;
        }
        return false;
    }

    public void ApplyUpgrade(UpgradeValues aUpgrade)
    {
        if(aUpgrade.UpgradeID == 1)
        {
            // Cuts the current cooldown by a quarter, so repeats compound: 0.4, then 0.3, then
            // 0.225. Other IDs change nothing.
            FireRate -= FireRate * 0.25f;
        }
        else if(aUpgrade.UpgradeID == 2)
        {
            mDamageModifer += 0.25f;
        }
        else if(aUpgrade.UpgradeID == 3)
        {
            mBulletSpeedModifier += 0.25f;
        }
    }
}
