/*
 * Drives the player's visual and audio effects: health particles, engine smoke, the cooldown bar,
 * death and crash prefabs, the phased look through TruckAlphaRenderer, slow-motion camera focus,
 * and truck swapping with mount lookup. DisruptEngine and Invulerability share mIsCooldown, so
 * only one cooldown-bar fill runs at a time. SetFocusObject stores a target pair that MoveCamera
 * reads on each call and clears when focus ends. SwapTruck must replace the truck before items are
 * re-equipped, because every mount property looks up the current Truck child.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerVisuals : MonoBehaviour 
{
    [SerializeField] private SpriteRenderer[] mSprites;
    [SerializeField] private Color[] mStartColors;

    [SerializeField] [Tooltip("These spawn on bullet hit")] private GameObject[] mOnHitSpawns;

    private AudioSource shipAudio;
    [SerializeField] private GameObject mSmokePrefab;
    private SpriteRenderer mShieldWavy;
    private Image cooldownBar;

    private bool engineFailing;
    private bool mMaterialized = true;

    private ParticleSystem mHealthSystem;
    private int mHealthEffects;

    private bool mIsCooldown;

    [SerializeField] private GameObject deathPrefab;
    [SerializeField] private GameObject crashPrefab;

    private GameObject mInstantiatedDeathPrefab;

    [SerializeField]
    private AudioClip mFalling;

    private GameObject mFocusObject;
    private GameObject mFocusBullet;

    void Awake()
    {
        // The children "Health", "Ship", "CooldownBar" and "Shield" must exist, or these lookups
        // throw.
        mHealthSystem = transform.FindChild("Health").GetComponent<ParticleSystem>();
        mHealthSystem.gameObject.SetActive(false);
        shipAudio = transform.FindChild("Ship").GetComponent<AudioSource>();
        cooldownBar = transform.FindChild("CooldownBar").GetComponentInChildren<Image>();

        cooldownBar.enabled = false;


        // This replaces any serialized sprite list with every child SpriteRenderer and records
        // each one's starting colour at the same index.
        mSprites = GetComponentsInChildren<SpriteRenderer>();
        mStartColors = new Color[mSprites.Length];
        for (int i = 0; i < mSprites.Length; i++)
        {
            mStartColors[i] = mSprites[i].color;
        }

        mShieldWavy = transform.FindChild("Shield").GetComponent<SpriteRenderer>();
    }
    void Start()
    {
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    private bool isMovingCamera;

    void Update()
    {
    }

    public bool Materialized
    {
        get { return mMaterialized; }
    }

    /// <summary>
    /// Passing true starts the phased effect; the collider is switched off and Materialized reads
    /// false. On enable, the callback runs at once. On disable, it runs only after the 2 s
    /// fade-back, so the collider returns at the end of that fade.
    /// </summary>
    public void ToggleMaterialize(bool aValue)
    {
        TruckAlphaRenderer.Instance.ToggleMagic(aValue, new System.Action(()=>
        {
            mMaterialized = !aValue;
            GetComponent<BoxCollider2D>().enabled = !aValue;
        }));
    }

    public void EnableEngineSound()
    {
        shipAudio.Play();
    }

    public void DisableEngineSound()
    {
        shipAudio.Stop();
    }

    public void DisruptEngine(float aLength = 5f)
    {
        // Calls made while the engine is already failing are ignored, so the smoke and timer never
        // stack.
        if (!engineFailing)
        {
            engineFailing = true;
            Player.Instance.PlayerInput.EngineBroken = true;

            // Smoke appears half a unit below the player and is not parented, so it stays where it
            // spawned.
            var smokeInstance = Instantiate(mSmokePrefab, transform.position - new Vector3(0f, 0.5f, 0f), Quaternion.identity);

            // If a cooldown bar is already filling, it keeps its own timing; the engine still
            // recovers after aLength.
            if (!mIsCooldown)
            {
                mIsCooldown = true;
                cooldownBar.fillAmount = 1f;
                cooldownBar.enabled = true;
                Juice.Instance.FillImage(cooldownBar, aLength, 0f, Juice.Instance.Linear, () => {
                    mIsCooldown = false; 
                });
            }

            Juice.Instance.Delay(aLength, () =>
            {
                Player.Instance.PlayerInput.EngineBroken = false;

                Destroy(smokeInstance);

                engineFailing = false;
            });
        }
    }

    /// <summary>
    /// Starts the cooldown bar draining over aTime unless one is already running, and returns true
    /// in every case.
    /// </summary>
    public bool Invulerability(float aTime)
    {
        if (!mIsCooldown)
        {
            mIsCooldown = true;
            cooldownBar.fillAmount = 1f;
            cooldownBar.enabled = true;
            Juice.Instance.FillImage(cooldownBar, aTime, 0f, Juice.Instance.Linear, () =>
            {
                mIsCooldown = false;
            });
        }

        return true;
    }

    public void HealthIncrease()
    {
        mHealthSystem.gameObject.SetActive(true);
        // A counter of pending emissions lets overlapping calls share the object: calls at 0 s and
        // 2 s decrement at 4 s (to 1) and 6 s (to 0), and it turns off only at 6 s.
        mHealthEffects++;

        mHealthSystem.Emit(1);
        // The health particle object is switched off 4 seconds after the last call's particle.
        Juice.Instance.Delay(4f, () => {
            if (--mHealthEffects == 0)
                mHealthSystem.gameObject.SetActive(false); });
    }
    
    public void Fire()
    {

    }

    public void Death()
    {
        // Death is skipped while the player object is inactive.
        if (Player.Instance.gameObject.activeSelf)
        {
            GameObject deathInstance = Instantiate(deathPrefab, transform.position, Quaternion.identity) as GameObject;
            mInstantiatedDeathPrefab = deathInstance;

            // The effect is parented to the player at local zero, so it follows the falling ship;
            // ClearDeath removes it.
            deathInstance.transform.SetParent(transform);
            deathInstance.gameObject.SetActive(true);
            deathInstance.transform.localPosition = new Vector3(0f, 0f, 0f);

            Player.Instance.PlayerMovement.CanMove = false;

            // The target x is one unit left of the player, clamped to the left screen edge, with y
            // at -10. With extents of 8, x = 0.5 gives -0.5 and x = -7.8 gives -8.
            Player.Instance.PlayerMovement.MoveTo(new Vector2(Mathf.Clamp(transform.position.x - 1f, -GameManager.Instance.ScreenExtents.x, 100f), -10f), 7.5f);
        }
    }

    public void ClearDeath()
    {
        if (mInstantiatedDeathPrefab != null)
        {
            Destroy(mInstantiatedDeathPrefab);
        }
    }

    public void Crash()
    {
        var pvAudio = GetComponent<PVAudioSource>();
        // The falling sound plays even when the player is inactive; only the crash prefab depends
        // on it.
        pvAudio.SetVolume();
        pvAudio.AudioSource.PlayOneShot(mFalling);

        if (Player.Instance.gameObject.activeSelf)
        {
            var crashInstance = Instantiate(crashPrefab, transform.position, Quaternion.identity) as GameObject;
            crashInstance.gameObject.SetActive(true);
            crashInstance.transform.position = transform.position;
        }
    }


    /// <summary>
    /// Uses unscaled time throughout because it changes Time.timeScale itself.
    /// </summary>
    public void MoveCamera()
    {
        float objectDist = 100f;

        Vector3 newPos = Vector3.zero;
        float newZoom = 0f;
        float newTimeScale = 0f;
        

        if (mFocusBullet != null && mFocusObject != null)
        {
            // When the focused bullet stops being active, focus is dropped and the camera is left
            // as it is.
            if(!mFocusBullet.GetComponent<Bullet>().IsActive)
            {
                mFocusBullet = null;
                mFocusObject = null;
                return;
            }

            Vector3 objectsDist = mFocusObject.transform.position - mFocusBullet.transform.position;
            // This is a squared distance, so the threshold of 20 is a real distance of about 4.47
            // units.
            objectDist = objectsDist.sqrMagnitude;
            if(objectDist <= MinimumZoomDistance)
            {
                newPos = Vector3.Lerp(Camera.main.transform.position, new Vector3(mFocusBullet.transform.position.x, mFocusBullet.transform.position.y, -10f), Time.unscaledDeltaTime);

                // Zoom eases toward half the squared distance, clamped to 1–5. Time scale is
                // (d/20)/1.1 clamped to 0.25–1. A squared distance of 11 gives a zoom target of
                // 5.5, clamped to 5, and a time scale of 0.5. A squared distance of 4 gives 0.18,
                // raised to 0.25.
                newZoom = Mathf.Clamp(Mathf.Lerp(Camera.main.orthographicSize, objectDist / 2f, Time.unscaledDeltaTime * 2f), 1f, 5f);
                newTimeScale = Mathf.Clamp(((objectDist / MinimumZoomDistance) / 1.1f), 0.25f, 1f);
            }
            else
            {
                // Out of range, focus is dropped the same way and the camera left as it is.
                mFocusObject = null;
                mFocusBullet = null;
                return;
            }
        }
        else
        {

            Vector3 distance = Camera.main.transform.position - new Vector3(0f, 0f, -10f);
            // Within a squared distance of 0.1 the camera snaps to the origin instead of easing
            // forever.
            if (distance.sqrMagnitude < 0.1f)
            {
                newPos = new Vector3(0f, 0f, -10f);
            }
            else
            {
                newPos = Vector3.Lerp(Camera.main.transform.position, new Vector3(0f, 0f, -10f), Time.unscaledDeltaTime);

                Debug.Log(Time.unscaledDeltaTime);
            }


            // The += writes the camera directly, but the clamped value is written back below, so
            // the size ends at most 5. Zoom grows 4 per second, and time scale recovers 2 per
            // second; from 0.25 it reaches 1 in 0.375 s.
            newZoom = Mathf.Clamp(Camera.main.orthographicSize += Time.unscaledDeltaTime * 4f, 1f, 5f);
            newTimeScale = Mathf.Clamp01(Time.timeScale += Time.unscaledDeltaTime * 2f);

            mFocusObject = null;
            mFocusBullet = null;
        }

        // The camera is always kept at z = -10.
        newPos = new Vector3(newPos.x, newPos.y, -10f);
        Camera.main.transform.position = newPos;

        if (newZoom != 0)
        {
            Camera.main.orthographicSize = newZoom;
        }

        Time.timeScale = newTimeScale;


    }

    public void SetFocusObject(GameObject aFocusObject, GameObject aFocusBullet)
    {
        // A new pair is accepted only while nothing is focused, and only if its squared distance
        // is within MinimumZoomDistance.
        if (mFocusObject == null)
        {
            var distance = aFocusObject.transform.position - aFocusBullet.transform.position;
            if (distance.sqrMagnitude <= MinimumZoomDistance)
            {
                mFocusObject = aFocusObject;
                mFocusBullet = aFocusBullet;
            }
        }
    }

    /// <summary>
    /// This is a threshold on squared distance, not on distance.
    /// </summary>
    public float MinimumZoomDistance
    {
        get { return 20f; }
    }

    public void SpawnDamageEffect()
    {
        // Random.Range with ints excludes the upper bound, so each prefab is equally likely. An
        // empty array spawns nothing.
        if (mOnHitSpawns.Length > 0)
        Instantiate(mOnHitSpawns[Random.Range(0, mOnHitSpawns.Length)], transform.position + new Vector3(0f, 0f, 0f), Quaternion.identity);
    }

    public Vector3 AttachmentPosition
    {
        get { return AttachmentMount.position; }
    }



    /// <summary>
    /// Unlisted mount points return the perk mount itself.
    /// </summary>
    public Transform GetMountPos(PerkMountPoint aMountPoint)
    {
        switch (aMountPoint)
        {
            case PerkMountPoint.BackSide:
                return PerkMount.FindChild("BackSideMount");
            case PerkMountPoint.Top:
                return PerkMount.FindChild("TopMount");
            case PerkMountPoint.Fender:
                return PerkMount.FindChild("FenderMount");
            default:
                return PerkMount;
        }
    }

    public Transform GetMountPos(AttachmentMountPoint aMountPoint)
    {
        switch (aMountPoint)
        {
            case AttachmentMountPoint.Top:
                return AttachmentMount.FindChild("TopMount");
            default:
                return AttachmentMount;
        }
    }

    /// <summary>
    /// Each mount property searches for the Truck child on every access, so it always reflects the
    /// truck currently in place.
    /// </summary>
    public Transform AttachmentMount
    {
        get { return GetComponentInChildren<Truck>().AttachmentSpawnPoint; }
    }

    public Transform PerkMount
    {
        get { return GetComponentInChildren<Truck>().PerkSpawnPoint; }
    }

    public Transform ShotgunMount
    {
        get { return GetComponentInChildren<Truck>().ShotgunSpawnPoint; }
    }

    public void SwapTruck(Item aTruck)
    {
        Transform oldTruck = transform.Find("Ship").Find("Truck");

        if (oldTruck != null)
        {
            // DestroyImmediate is used because Destroy waits until the end of the frame, and the
            // mount lookups could still find the old truck.
            DestroyImmediate(oldTruck.gameObject);
        }

        GameObject instance = Instantiate(aTruck.Data.Prefab);
        instance.transform.SetParent(transform.Find("Ship"));
        instance.transform.localPosition = Vector3.zero;
        // The prefab's own scale is copied, since reparenting keeps world scale.
        instance.transform.localScale = aTruck.Data.Prefab.transform.localScale;

        // aTruck.Data must be a TruckData; otherwise the cast yields null.
        instance.GetComponentInChildren<ColorPaletteSprite>().colorPalette = (aTruck.Data as TruckData).TruckColorPalette;
        instance.name = "Truck";

        ReEquipTruckItems();
    }

    public void ReEquipTruckItems()
    {
        // Equipping is deferred through a zero-length Delay instead of running inline. Items go in
        // the order shotgun, attachment, perk.
        Juice.Instance.Delay(0f, () =>
        {
            Player.Instance.PlayerData.EquipItem(Player.Instance.PlayerData.CurrentItems[ItemType.Shotgun]);
            Player.Instance.PlayerData.EquipItem(Player.Instance.PlayerData.CurrentItems[ItemType.Attachment]);
            Player.Instance.PlayerData.EquipItem(Player.Instance.PlayerData.CurrentItems[ItemType.Perk]);
        });
    }

    public void Respawn()
    {
        Player.Instance.PlayerInput.EngineBroken = false;
        ClearDeath();

        // Only the items under each mount point are destroyed; the mount points themselves stay.
        // Destroy is deferred, so childCount stays stable while the loops run.
        for (int i = 0; i < AttachmentMount.childCount; i++)
        {
            for (int j = 0; j < AttachmentMount.GetChild(i).childCount; j++)
            {
                Destroy(AttachmentMount.GetChild(i).GetChild(j).gameObject);
            }
        }

        for (int i = 0; i < PerkMount.childCount; i++)
        {
            for (int j = 0; j < PerkMount.GetChild(i).childCount; j++)
            {
                Destroy(PerkMount.GetChild(i).GetChild(j).gameObject);
            }
        }
    }
}
