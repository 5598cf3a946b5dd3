/*
 * Plays every sound effect through a single AudioSource as one-shots. PlaySound picks the clip
 * from an SFXTypes value. Each clip is a serialized field set in the Inspector. Volume is the
 * saved "sfx_volume" preference scaled by mVolumeMix. The static Instance points at the object
 * that woke up last, and callers go through it.
 */
using UnityEngine;

public class SFX : MonoBehaviour
{
    #region SFX
    //ALL SFX GO BELOW
    [SerializeField]
    AudioClip MainMenuPlayGame;
    /// <summary>
    /// Each clip here has one matching SFXTypes case in PlaySound. Adding a sound takes a field, an
    /// enum member and a case.
    /// </summary>
    [SerializeField] AudioClip NonModalButton;

    [SerializeField]
    AudioClip ModalButton;
    [SerializeField] AudioClip ModalOpen;
    [SerializeField] AudioClip ModalClose;
    [SerializeField] AudioClip ButtonToggleOn;
    [SerializeField] AudioClip ButtonToggleOff;
    [SerializeField] AudioClip InGamePauseOpen;
    [SerializeField] AudioClip InGamePauseClose;

    [SerializeField]
    AudioClip ItemSelect;
    [SerializeField] AudioClip ItemEquip;
    [SerializeField] AudioClip ItemLocked;
    [SerializeField] AudioClip PurchaseItem;
    [SerializeField] AudioClip UpgradeItem;

    [SerializeField]
    AudioClip LevelCompleted;

    [SerializeField]
    AudioClip RegularShotgunFire;
    [SerializeField] AudioClip EnemyRegularShotgunFire;

    [SerializeField]
    AudioClip BulletHitPop01;
    [SerializeField] AudioClip BulletHitPop02;
    [SerializeField] AudioClip BulletHitPop03;
    [SerializeField] AudioClip AsteroidHit;
    [SerializeField] AudioClip MissileHit;
    [SerializeField] AudioClip RegularShotgunHit;

    [SerializeField]
    AudioClip TabSelect;
    [SerializeField] AudioClip ModalFail;
    [SerializeField] AudioClip EquipItem_03;
    [SerializeField] AudioClip UnequipItem_03;

    //ALL SFX GO ABOVE
    #endregion
    
    [Range(0, 1),SerializeField]
    float mVolumeMix = 1;

    /// <summary>
    /// One source is shared by every sound. PlayOneShot lets clips overlap on it without cutting
    /// off one that is already playing.
    /// </summary>
    AudioSource aSource;
    public static SFX Instance;
    
    void Awake()
    {
        Instance = this;
        // An AudioSource must be on this same object. Otherwise aSource is null and the next line
        // throws.
        aSource = GetComponent<AudioSource>();
        // Awake sets the raw preference without mVolumeMix, which first applies at the next
        // SetVolume. If the key was never saved, GetFloat returns 0 and sounds stay silent. For
        // example, with sfx_volume 0.8 and a mix of 0.5, the volume is 0.8 here and 0.4 after
        // SetVolume.
        aSource.volume = PlayerPrefs.GetFloat("sfx_volume");
    }
    
    public void SetVolume()
    {
        // The preference is read again on each call, so a changed setting takes effect the next
        // time this runs.
        aSource.volume = PlayerPrefs.GetFloat("sfx_volume") * mVolumeMix;
    }
    
    public void PlaySound(SFXTypes aSFX)
    {
        // Volume is refreshed before every sound, so a settings change is picked up without any
        // separate notice.
        SetVolume();
        // Each enum member maps to the field of the same name. A value with no case falls through
        // to default and plays nothing.
        switch (aSFX)
        {
            case SFXTypes.MainMenuPlayGame:
                aSource.PlayOneShot(MainMenuPlayGame);
                break;
            case SFXTypes.NonModalButton:
                aSource.PlayOneShot(NonModalButton);
                break;
            case SFXTypes.ModalButton:
                aSource.PlayOneShot(ModalButton);
                break;
            case SFXTypes.ModalOpen:
                aSource.PlayOneShot(ModalOpen);
                break;
            case SFXTypes.ModalClose:
                aSource.PlayOneShot(ModalClose);
                break;
            case SFXTypes.ButtonToggleOn:
                aSource.PlayOneShot(ButtonToggleOn);
                break;
            case SFXTypes.ButtonToggleOff:
                aSource.PlayOneShot(ButtonToggleOff);
                break;
            case SFXTypes.InGamePauseOpen:
                aSource.PlayOneShot(InGamePauseOpen);
                break;
            case SFXTypes.InGamePauseClose:
                aSource.PlayOneShot(InGamePauseClose);
                break;
            case SFXTypes.ItemSelect:
                aSource.PlayOneShot(ItemSelect);
                break;
            case SFXTypes.ItemEquip:
                aSource.PlayOneShot(ItemEquip);
                break;
            case SFXTypes.ItemLocked:
                aSource.PlayOneShot(ItemLocked);
                break;
            case SFXTypes.PurchaseItem:
                aSource.PlayOneShot(PurchaseItem);
                break;
            case SFXTypes.UpgradeItem:
                aSource.PlayOneShot(UpgradeItem);
                break;
            case SFXTypes.LevelCompleted:
                aSource.PlayOneShot(LevelCompleted);
                break;
            case SFXTypes.RegularShotgunFire:
                aSource.PlayOneShot(RegularShotgunFire);
                break;
            case SFXTypes.EnemyRegularShotgunFire:
                aSource.PlayOneShot(EnemyRegularShotgunFire);
                break;
            case SFXTypes.BulletHitPop01:
                aSource.PlayOneShot(BulletHitPop01);
                break;
            case SFXTypes.BulletHitPop02:
                aSource.PlayOneShot(BulletHitPop02);
                break;
            case SFXTypes.BulletHitPop03:
                aSource.PlayOneShot(BulletHitPop03);
                break;
            case SFXTypes.AsteroidHit:
                aSource.PlayOneShot(AsteroidHit);
                break;
            case SFXTypes.MissileHit:
                aSource.PlayOneShot(MissileHit);
                break;
            case SFXTypes.RegularShotgunHit:
                aSource.PlayOneShot(RegularShotgunHit);  
                break;
            case SFXTypes.TabSelect:
                aSource.PlayOneShot(TabSelect);
                break;
            case SFXTypes.ModalFail:
                aSource.PlayOneShot(ModalFail);
                break;
            case SFXTypes.EquipItem_03:
                aSource.PlayOneShot(EquipItem_03);
                break;
            case SFXTypes.UnequipItem_03:
                aSource.PlayOneShot(UnequipItem_03);
                break;
            default:
                break;
        }
    }
}
