/*
 * A pickup that shows a random item's icon and slides left at 3 units per second. It is removed
 * once it passes the left screen edge. When the player touches it, the item is equipped, the
 * pickup is hidden, and its sound plays.
 */
using UnityEngine;

[RequireComponent(typeof(PVAudioSource))]
public class ShotgunPowerup : MonoBehaviour 
{
    private SpriteRenderer mRend;
    private PVAudioSource mAudio;

    [SerializeField]
    private ItemData[] aItems;
    [SerializeField]
    private ItemData aItem;

    private float mSpeed = 3f;

    private bool mIsActive = true;

    void Awake()
    {
        mRend = transform.GetChild(0).GetComponent<SpriteRenderer>();
        mAudio = GetComponent<PVAudioSource>();
    }

	void Start () 
	{
        // aItems must not be empty, or the index is out of range.
        aItem = aItems[Random.Range(0, aItems.Length)];

        if (aItem.PowerupIcon != null)
        {
            mRend.sprite = aItem.PowerupIcon;
        }

	}

	void Update () 
	{
        if (transform.position.x < -GameManager.Instance.ScreenExtents.x)
        {
            ObjectManager.Destroy(gameObject);
        }

        transform.position -= new Vector3(Time.deltaTime * mSpeed, 0f);
	}

    protected virtual void OnTriggerEnter2D(Collider2D aCollider)
    {
        if (mIsActive && aCollider.gameObject == Player.Instance.gameObject)
        {
            Player.Instance.PlayerData.EquipItem(aItem);
            
            mRend.enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            transform.GetChild(0).gameObject.SetActive(false);

            // The flag stops a second equip during the 0.5 s before destruction.
            mIsActive = false;

            mAudio.AudioSource.Play();

            // The delay gives the pickup sound time to play.
            ObjectManager.Destroy(gameObject, 0.5f);
        }
    }
}
