/*
 * Once armed, the mine deals mDamageAmount to the materialized player on contact and destroys
 * itself; it also self-destructs after five seconds. Player-faction bullets are killed by it armed
 * or not, but only detonate it once armed.
 */
using UnityEngine;

public class RustyMine : MonoBehaviour {

    private bool mMineArmed;

    [SerializeField] private GameObject mDeathExplosion;
    private int mDamageAmount = 5;
    private float mDestructTime = 5f;

    public void ArmMine(int aDamageAmount = 5)
    {
        mMineArmed = true;
        mDamageAmount = aDamageAmount;
        Juice.Instance.Delay(mDestructTime, () =>
        {
            Die();
        }, gameObject);
    }

    protected virtual void OnTriggerEnter2D(Collider2D aCollider)
    {
        // Before arming, a player contact falls through to the bullet check and the mine stays.
        if (mMineArmed && aCollider.tag.ToString() == "Player")
        {
            // An unmaterialized player passes through without detonating it.
            if (!Player.Instance.PlayerVisuals.Materialized)
            {
                return;
            }

            Player.Instance.PlayerCombat.ForceTakeDamage(DamageAmount.None, mDamageAmount);
            Die();
        }
        else
        {
            Bullet bullet = aCollider.GetComponent<Bullet>();
            if (bullet != null)
            {
                if (bullet.Faction == Faction.Player)
                {
                    bullet.ForceKill(gameObject);
                    
                    if (mMineArmed)
                    {
                        Die();
                    }
                }
            }
        }
    }

    private void Die()
    {
        if (mDeathExplosion != null)
        {
            ObjectManager.Destroy(ObjectManager.Instantiate(mDeathExplosion, transform.position, Quaternion.identity), 1.5f); ;
        }
        Destroy(gameObject);
    }
}
