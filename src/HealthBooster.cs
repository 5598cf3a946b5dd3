/*
 * Passive perk that heals the player by mHealing every mRate seconds. Each tick schedules the next
 * one on this gameObject.
 */
using UnityEngine;

public class HealthBooster : MonoBehaviour, IUpgradable
{
    int mHealing = 2;
    float mRate = 5f;

    void IUpgradable.ApplyUpgrade(UpgradeValues aUpgrade)
    {
        if (aUpgrade.UpgradeID == 1)
        {
            // Upgrade 1 adds 1 healing and 2 adds 2 more, while 3 shortens the interval by a
            // second. With all three, it heals 5 every 4 s.
            ++mHealing;
        }
        else if (aUpgrade.UpgradeID == 2)
        {
            mHealing += 2;
        }
        else if (aUpgrade.UpgradeID == 3)
        {
            --mRate;
        }
    }

    void Awake()
    {
    }
    void Start()
    {
        Juice.Instance.Delay(mRate, delegate()
        {
            Heal();
        }, gameObject);
    }
    void Heal()
    {
        // Outside InGame a tick skips healing but still schedules the next tick.
        if (GameManager.Instance.State == State.InGame)
            Player.Instance.PlayerCombat.BoostHealth(mHealing);
        
        Juice.Instance.Delay(mRate, delegate()
        {
            Heal();
        }, gameObject);
    }
}
