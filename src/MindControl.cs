/*
 * Ability that plays an activation animation and captures every enemy present. Two seconds later
 * it mind-controls those still alive and controllable. Upgrades add cooldown reduction or shield
 * the converted enemies.
 */
using UnityEngine;

public class MindControl : MonoBehaviour, IUsable, IUpgradable
{
    Animator mAnim;
    bool mShields = false;

    Enemy[] enemies;
    void IUpgradable.ApplyUpgrade(UpgradeValues aUpgrade)
    {
        if (aUpgrade.UpgradeID == 1)
        {
            // Upgrade 1 adds 3 and upgrade 2 adds 6 cooldown reduction. Upgrade 3 makes converted
            // enemies shielded.
            Player.Instance.PlayerData.CooldownReduction += 3f;
        }
        else if (aUpgrade.UpgradeID == 2)
        {
            Player.Instance.PlayerData.CooldownReduction += 6f;
        }
        else if (aUpgrade.UpgradeID == 3)
        {
            mShields = true;
        }
    }
    void Awake()
    {
        mAnim = GetComponent<Animator>();
        Player.Instance.PlayerData.CooldownReduction = 0f;
    }
    public bool UseItem(Vector2 aPos = default(Vector2))
    {
        mAnim.SetTrigger("Activate");
        // This snapshot is taken at use time, so enemies spawned during the delay are not
        // converted. With no enemies the use fails after the animation has already been triggered.
        enemies = GameObject.FindObjectsOfType<Enemy>();
        if (enemies.Length == 0)
            return false;


        Juice.Instance.Delay(2, delegate()
        {
            ConvertEnemies();
        });

        return true;
    }
    bool ConvertEnemies()
    {
        for (int i = 0; i < enemies.Length; ++i)
        {
            // This check skips enemies destroyed during the two-second delay.
            if (enemies[i] != null)
                if (enemies[i].MindControlable)
                    enemies[i].GetMindControlled(mShields);
        }
        return true;
    }
}
