/*
 * Ability that dematerialises the player for stayTime seconds with invulnerability. Upgrades
 * lengthen that time or cut the cooldown, and the activation sound changes with the time.
 */
using UnityEngine;

public class Dematerializer : MonoBehaviour, IUsable, IUpgradable
{
    [SerializeField] AudioClip[] mActivateSounds;
    PVAudioSource mAudio;

    Enemy[] enemies;
    float stayTime = 5f;

    void Awake()
    {
        mAudio = GetComponent<PVAudioSource>();
        // Clip 0 is the default. Longer stay times switch to clips 1 and 2, so at least three
        // clips are needed.
        mAudio.GetComponent<AudioSource>().clip = mActivateSounds[0];
        Player.Instance.PlayerData.CooldownReduction = 0f;
        stayTime = 5f;
    }

    public bool UseItem(Vector2 aPos = default(Vector2))
    {
        mAudio.SetVolume();
        mAudio.Play();
        Player.Instance.PlayerVisuals.ToggleMaterialize(true);
        // Invulnerability outlasts dematerialisation by 1.5 s.
        Player.Instance.PlayerVisuals.Invulerability(stayTime + 1.5f);
        Juice.Instance.Delay(stayTime, delegate()
        {
            Player.Instance.PlayerVisuals.ToggleMaterialize(false);
        });

        return true;
    }

    public void ApplyUpgrade(UpgradeValues aUpgrade)
    {
        if (aUpgrade.UpgradeID == 1)
        {
            stayTime += 2f;
        }
        else if (aUpgrade.UpgradeID == 2)
        {
            stayTime += 3f;
        }
        else if (aUpgrade.UpgradeID == 3)
        {
            Player.Instance.PlayerData.CooldownReduction += 5f;
        }
        // Upgrades 1 and 2 together give stayTime 10, which selects clip 2. Upgrade 1 alone gives
        // 7, which selects clip 1.
        if (stayTime > 8f)
        {
            mAudio.AudioSource.clip = mActivateSounds[2];
        }
        else if (stayTime > 5f)
        {
            mAudio.AudioSource.clip = mActivateSounds[1];
        }
    }
}
