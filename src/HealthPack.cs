/*
 * Pickup that scrolls left at 3 units per second. On first contact with the player it queues four
 * cargo refills, then hides itself, plays its sound and is destroyed half a second later.
 */
using UnityEngine;

[RequireComponent(typeof(PVAudioSource))]
public class HealthPack : MonoBehaviour
{
    SpriteRenderer mRend;
    PVAudioSource mAudio;

    float mSpeed = 3f;
    bool mIsActive = true;
    void Awake()
    {
        mRend = GetComponent<SpriteRenderer>();
        mAudio = GetComponent<PVAudioSource>();
    }
    void Update()
    {
        // Recycle
        if (transform.position.x < -GameManager.Instance.ScreenExtents.x)
            ObjectManager.Destroy(gameObject);

        // Move
        transform.position -= new Vector3(Time.deltaTime * mSpeed, 0f);
    }

    protected virtual void OnTriggerEnter2D(Collider2D aCollider)
    {
        // The hit target is the player and it hasn't been hit yet
        if (mIsActive && aCollider.gameObject == Player.Instance.gameObject)
        {
            // Give the ship 20 health over 3 seconds
            for (int i = 0; i < 4; ++i)
            {
                // The refills fire at 0, 1, 2 and 3 s. A tick is skipped if the player has no
                // cargo at that moment, and the HUD is updated after each refill.
                Juice.Instance.Delay(i, delegate()
                {
                    if (Player.Instance.PlayerData.CurrentCargo == null)
                        return;
                    Player.Instance.PlayerData.CurrentCargo.CurrentCargoRemaining += 5f;
                    Player.Instance.PlayerVisuals.HealthIncrease();
                    HUD.Instance.Cargo = Player.Instance.PlayerData.CurrentCargo.CurrentCargoRemaining;
                });
            }

            // Turn it off
            mRend.enabled = false;
            // Two children are required here.
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            // Clearing mIsActive stops repeat pickups while the sound plays during the 0.5 s
            // before destruction.
            mIsActive = false;
            mAudio.AudioSource.Play();
            ObjectManager.Destroy(gameObject, 0.5f);
        }
    }

}
