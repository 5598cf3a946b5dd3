/*
 * Runs the main menu: starting play, quitting, fading the settings and credits panels in and out,
 * and a confirmation modal for resetting tutorials or save data. Settings are saved to PlayerPrefs
 * as soon as a slider or toggle handler runs, and SetSliders reads them back after writing
 * defaults for any missing key. Warning fills the modal and binds its Yes button to a callback;
 * CloseWarning fades it out and unbinds it, and both panel toggles also close it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

    [SerializeField]
    CanvasGroup mSettingsPanel;
    [SerializeField]
    CanvasGroup mCreditsPanel;

    [Header("Settings")]
    [SerializeField]
    Slider mMusicSlider;
    [SerializeField]
    Slider mSFXSlider;
    [SerializeField]
    Slider mPSlider;
    [SerializeField]
    Slider mQualitySlider;
    [SerializeField]
    Toggle mThumbToggle;
    [SerializeField]
    Toggle mHealthToggle;

    [Header("Warning")]
    [SerializeField]
    CanvasGroup mWarningModal;
    [SerializeField]
    Button mWarningYes;
    [SerializeField]
    Text mWarningText;

    [SerializeField]
    AudioSource mMusic;
    [SerializeField]
    Text mVersion;

	// Use this for initialization
	void Start () {
        // Both panels start hidden and fully transparent, so the first toggle fades them in from
        // alpha 0.
        mSettingsPanel.alpha = 0f;
        mSettingsPanel.gameObject.SetActive(false);
        mCreditsPanel.alpha = 0f;
        mCreditsPanel.gameObject.SetActive(false);

        Music.Instance.SwitchMusic(MusicAreas.MainMenu);

        // A missing tutorial key is treated as a first run; quality is seeded here too, and
        // SetSliders fills in the remaining defaults.
        if (!PlayerPrefs.HasKey("tutorial_completed"))
        {
            PlayerPrefs.SetInt("tutorial_completed", 0);
            PlayerPrefs.SetInt("quality", 2);
        }
        SetSliders();
        // Passing false hides the warning modal without playing the close sound.
        CloseWarning(false);
        mVersion.text = "V " + Application.version;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Play()
    {
        SFX.Instance.PlaySound(SFXTypes.MainMenuPlayGame);
        // The scene switch is deferred one second after the play sound starts.
        Juice.Instance.Delay(1f, new System.Action(() =>
        {
            SceneManager.LoadScene((int)Scenes.Loading);
        }));
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void ToggleSettings()
    {
        // The target alpha is 0 when the panel is already active and 1 otherwise; the callback
        // deactivates the panel only if the fade ended fully transparent. Activating it right
        // after starting the fade keeps a fade-in visible, while on fade-out it stays active until
        // the callback runs.
        Juice.Instance.FadeGroup(mSettingsPanel, 0.15f, mSettingsPanel.gameObject.activeSelf ? 0 : 1, true,
            new System.Action(() => {
                mSettingsPanel.gameObject.SetActive(mSettingsPanel.alpha == 0f ? false : true);
            }));
        mSettingsPanel.gameObject.SetActive(true);
        CloseWarning(false);
    }

    public void ToggleCredits()
    {
        // Same toggle logic as the settings panel, applied to the credits panel.
        Juice.Instance.FadeGroup(mCreditsPanel, 0.15f, mCreditsPanel.gameObject.activeSelf ? 0 : 1, true,
            new System.Action(() => {
                mCreditsPanel.gameObject.SetActive(mCreditsPanel.alpha == 0f ? false : true);
            }));
        mCreditsPanel.gameObject.SetActive(true);
        CloseWarning(false);
    }

    public void SetMusicVol()
    {
        PlayerPrefs.SetFloat("music_volume", mMusicSlider.value);
        mMusic.volume = mMusicSlider.value;
    }

    public void setSFXVol()
    {
        PlayerPrefs.SetFloat("sfx_volume", mSFXSlider.value);
    }

    public void setQuality()
    {
        // The cast truncates the slider value, so 1.7 would be stored as 1.
        PlayerPrefs.SetInt("quality", (int)mQualitySlider.value);
    }

    public void setPSlider()
    {
        PlayerPrefs.SetFloat("parallax", mPSlider.value);
    }


    /// <summary>
    /// toggleSound lets callers update the saved value silently; the sound follows the toggle's new
    /// state, equip for on and unequip for off.
    /// </summary>
    public void setThumb(bool toggleSound)
    {
        if (toggleSound)
        {
            SFX.Instance.PlaySound(mThumbToggle.isOn ? SFXTypes.EquipItem_03 : SFXTypes.UnequipItem_03);
        }
        // Stored as 1 or 0, because PlayerPrefs has no bool type; SetSliders treats only 1 as on.
        PlayerPrefs.SetInt("player_pos", mThumbToggle.isOn ? 1 : 0);
    }

    public void setHealth(bool toggleSound)
    {
        if (toggleSound)
        {
            SFX.Instance.PlaySound(mHealthToggle.isOn ? SFXTypes.EquipItem_03 : SFXTypes.UnequipItem_03);
        }
        PlayerPrefs.SetInt("health_warning", mHealthToggle.isOn ? 1 : 0);
    }

    /// <summary>
    /// Writes defaults only for missing keys (volumes and parallax 1, quality 2, player_pos 0,
    /// health_warning 1), then loads every stored setting into its slider or toggle, so existing
    /// choices are never overwritten here.
    /// </summary>
    public void SetSliders()
    {
        if (!PlayerPrefs.HasKey("sfx_volume"))
        {
            PlayerPrefs.SetFloat("sfx_volume", 1);
        }
        if (!PlayerPrefs.HasKey("music_volume"))
        {
            PlayerPrefs.SetFloat("music_volume", 1);
        }
        if (!PlayerPrefs.HasKey("parallax"))
        {
            PlayerPrefs.SetFloat("parallax", 1);
        }
        if (!PlayerPrefs.HasKey("quality"))
        {
            PlayerPrefs.SetInt("quality", 2);
        }
        mSFXSlider.value = PlayerPrefs.GetFloat("sfx_volume");
        mMusicSlider.value = PlayerPrefs.GetFloat("music_volume");
        mPSlider.value = PlayerPrefs.GetFloat("parallax");
        mQualitySlider.value = (float)PlayerPrefs.GetInt("quality");
        if (!PlayerPrefs.HasKey("player_pos"))
        {
            PlayerPrefs.SetInt("player_pos", 0);
        }
        if (!PlayerPrefs.HasKey("health_warning"))
        {
            PlayerPrefs.SetInt("health_warning", 1);
        }
        mThumbToggle.isOn = (PlayerPrefs.GetInt("player_pos") == 1);
        mHealthToggle.isOn = (PlayerPrefs.GetInt("health_warning") == 1);
    }

    public void ResetTutorials()
    {
        SFX.Instance.PlaySound(SFXTypes.NonModalButton);
        // The lambda runs only when the modal's Yes button is clicked.
        Warning("Are you sure you want to reset all tutorials?",
            () => {
                PlayerPrefs.SetInt("tutorial_completed", 0);
                CloseWarning(true);
            });
    }

    public void ResetSaveData()
    {
        SFX.Instance.PlaySound(SFXTypes.NonModalButton);
        Warning("Do you really want to delete your save data? You can't undo this action.",
            () => {
                // DeleteAll also wipes the settings, so their defaults are written back and
                // SetSliders refreshes the controls to match; tutorial_completed is not rewritten
                // here.
                PlayerPrefs.DeleteAll();
                Database.Instance.ResetGame();
                PlayerPrefs.SetFloat("music_volume", 1);
                PlayerPrefs.SetFloat("sfx_volume", 1);
                PlayerPrefs.SetFloat("parallax", 1);
                PlayerPrefs.SetInt("quality", 2);
                PlayerPrefs.SetInt("player_pos", 0);
                PlayerPrefs.SetInt("health_warning", 1);
                SetSliders();

                CloseWarning(true);
            });
    }

    public void Warning(string aWarningText, System.Action aYesCallback)
    {
        mWarningText.text = aWarningText;
        // Activated before the fade starts so the fade-in is visible.
        mWarningModal.gameObject.SetActive(true);
        Juice.Instance.FadeGroup(mWarningModal, 0.15f, 1, true);

        // Clearing earlier listeners first means a Yes click runs only the latest callback, not
        // one bound by a previous warning.
        mWarningYes.onClick.RemoveAllListeners();
        mWarningYes.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
        {
            aYesCallback();
        }));
    }

    public void CloseWarning(bool toggleSound)
    {
        if (toggleSound)
        {
            SFX.Instance.PlaySound(SFXTypes.ModalClose);    
        }
        // Deactivation waits for the fade to finish, while the Yes listeners are cleared at once
        // so a click during the fade-out cannot run the old callback.
        Juice.Instance.FadeGroup(mWarningModal, 0.15f, 0, true,
            new System.Action(() => {
                mWarningModal.gameObject.SetActive(false);
            }));
        mWarningYes.onClick.RemoveAllListeners();
    }
}
