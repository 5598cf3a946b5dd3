/*
 * The black hole itself registers with ObjectManager and shakes the HUD more strongly while it
 * lives. Bullets that enter it are disarmed, and enemies that enter it take heavy damage. It winds
 * down one second before its scheduled destruction and is shut off at once if the player enters
 * the bay.
 */
using UnityEngine;

public class BlackHoleSpawn : MonoBehaviour
{
    Enemy[] enemies;
    PVAudioSource mAudio;

    float intensity = 0.025f;
    float length = 0.5f;


    void Awake()
    {
        ObjectManager.Instance.BlackHoleSpawn = this;
        mAudio = GetComponent<PVAudioSource>();
    }

    void Update()
    {
        if (HUD.Instance.InBay)
        {
            TurnOff();
            gameObject.SetActive(false);
        }
    }

    public void Activate(float aLength)
    {
        Shake();

        // For aLength 8, the stop animation, collider shutdown and audio fade start at 7 s, and
        // the object is destroyed at 8 s.
        Juice.Instance.Delay(aLength - 1f, delegate()
        {
            TurnOff();
            Juice.Instance.FadeVolume(mAudio.AudioSource, 0.9f, 0f);
        }, gameObject);
        ObjectManager.Destroy(gameObject, aLength);
    }

    void TurnOff()
    {
        GetComponent<Animator>().SetTrigger("Stop");
        GetComponent<CircleCollider2D>().enabled = false;
        // These larger values make the final second shake harder and less often.
        intensity = 0.05f;
        length = 1.0f;
    }
    void Shake()
    {
        // This check ends the self-rescheduling chain once the object is destroyed or inactive.
        // The chain's delay is not tied to gameObject, so the check is what stops it.
        if (this == null || !gameObject.activeSelf)
            return;
        intensity += 0.01f;

        Juice.Instance.Delay(length, delegate()
        {
            HUD.Instance.Shake(0.5f, intensity);
            Shake();
        });
    }

    protected virtual void OnTriggerEnter2D(Collider2D aCollider)
    {
        Bullet aBullet = (aCollider.GetComponent<Bullet>() as Bullet);

        if (aBullet != null)
        {
            // A bullet is switched to the player faction with zero damage before it disappears.
            aBullet.Faction = Faction.Player;
            aBullet.Damage = 0f;
            aBullet.Disapear();
        }

        if (aCollider.GetComponent<Enemy>() != null)
        {
            IDamagable aDamagable = (IDamagable)aCollider.GetComponentInChildren(typeof(IDamagable));

            if (aDamagable != null)
                aDamagable.TakeDamage(aCollider.GetComponent<BossEnemy>() != null ? 50 : 100000f, Faction.Player, gameObject);
        }
    }
}
