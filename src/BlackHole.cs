/*
 * Ability that spawns one black hole at the player's height, lasting eight seconds plus any
 * duration upgrades. Other upgrades raise the player's shared cooldown reduction.
 */
using UnityEngine;

public class BlackHole : MonoBehaviour, IUsable, IUpgradable
{
    [SerializeField] GameObject mBlackHole;
    Animator anim;
    float mDurationIncrease = 0f;

    void IUpgradable.ApplyUpgrade(UpgradeValues aUpgrade)
    {
        // Upgrade 1 adds ModifierValue to cooldown reduction, 2 adds it to duration, and 3 adds it
        // to both. Other IDs change nothing.
        if (aUpgrade.UpgradeID == 1)
        {
            Player.Instance.PlayerData.CooldownReduction += aUpgrade.ModifierValue;
        }
        else if (aUpgrade.UpgradeID == 2)
        {
            mDurationIncrease += aUpgrade.ModifierValue;
        }
        else if (aUpgrade.UpgradeID == 3)
        {
            Player.Instance.PlayerData.CooldownReduction += aUpgrade.ModifierValue;
            mDurationIncrease += aUpgrade.ModifierValue;
        }
    }

    void Awake()
    {
        // Awake resets the shared cooldown reduction to zero.
        Player.Instance.PlayerData.CooldownReduction = 0f;
    }

    public bool UseItem(Vector2 aPos = default(Vector2))
    {
        // The spawn registers itself with ObjectManager in its Awake, so a second use fails while
        // one exists.
        if (ObjectManager.Instance.BlackHoleSpawn != null)
            return false;

        Vector2 mPos = new Vector2(0, Player.Instance.transform.position.y);
        GameObject bh = Instantiate(mBlackHole, mPos, Quaternion.identity) as GameObject;
        // With a duration increase of 2, the hole lasts 10 s.
        bh.GetComponent<BlackHoleSpawn>().Activate(8f + mDurationIncrease);

        return true;
    }
}
