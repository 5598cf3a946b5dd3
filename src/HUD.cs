/*
 * Runs the game's Unity UI: the in-flight HUD (progress, cargo health with low-health beeps, boss
 * bar, warnings, countdown, dialogs, pause and options) and the bay between runs with its shop,
 * cargo, map and results modals. Awake caches widgets by hierarchy path and publishes the
 * component as Instance, which other objects use to call in. Most changes go through Juice fades,
 * tweens and delays whose callbacks chain the next step, so many calls return before their effect
 * shows. The PlayerPrefs key tutorial_completed, read at 50 and moved to 75 then 100 here, gates
 * the tutorial dialogs, the new-item panel and the modal backdrop button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using ZALBEVIO;

/// <summary>
/// Expects to sit on a canvas whose child hierarchy matches every path string used here; a renamed
/// or moved child makes FindChild return null, and the GetComponent call that follows then throws.
/// </summary>
public class HUD : MonoBehaviour {
    #region Variables
    #region Structs
    #endregion

    #region Defs
    #endregion

    #region Static
    /// <summary>
    /// Bay starts at 1, so Game is 2; only ToggleMenu switches on these values.
    /// </summary>
    private enum Menus { Bay = 1, Game };
    /// <summary>
    /// Selects which sprite ShowWarning loads from Resources under Sprites/Warnings.
    /// </summary>
    public enum WarningType { Projectile, Laser, Warning, Boss };
    /// <summary>
    /// Set in Awake with no check for an existing instance, so if two HUDs wake, the later one is
    /// the one every caller reaches.
    /// </summary>
    public static HUD Instance;
    #endregion

    #region InGame
    private Slider mProgress;
    private Text mCargo;
    private Image mCargoIcon;
    private Slider mCargoFill;
    private Image mBossIcon;
    private Slider mBossHealth;
    private CanvasGroup mBossContainer;
    private Button mInGameButton1;
    /// <summary>
    /// Captured in Awake and written back by SetInGameItems, so each run starts the item button at
    /// its authored position whatever moved it before.
    /// </summary>
    private Vector2 mOriginalButton1AnchorPos;
    private Transform mInGameButtonsContainer;
    private Transform mInGameButtonsContainerSmol;
    private Image mInGameActiveItemIcon;
    private Image mInGamePassiveItemIcon;
    private CanvasGroup mInGameIntroBlock;
    private CanvasGroup mTutorialThumb;
    private CanvasGroup mTutorialAsteroid;
    private CanvasGroup mTutorialButton;
    private CanvasGroup mLowHealthOverlay;
    private CanvasGroup mPausedPanel;
    private CanvasGroup mPausedPanelMain;
    private CanvasGroup mPausedOptionsPanel;
    private Slider mMusicSlider;
    private Slider mSFXSlider;
    private Slider mParallaxSlider;
    private Slider mQualitySlider;
    private Toggle mThumbToggle;
    private Toggle mHealthToggle;
    private Text mMoney;
    private int mMoneyValue;
    private CanvasGroup mBossWarning;
    private CanvasGroup mDialogContainer;
    private Text mDialogText;
    private CanvasGroup mDialogPrompt;
    [SerializeField]
    private Sprite mBossSkull;
    public Sprite DaleAvatar, RustyAvatar;
    #endregion

    #region Modals
    private CanvasGroup mBayPanel;
    private Button mCripplingOverlay;
    private CanvasGroup mShopModal;
    private CanvasGroup mCargoModal;
    private CanvasGroup mStatsModal;
    private CanvasGroup mMapModal;
    private CanvasGroup mModalBGOverlay;
    private Button mModalBGButton;
    private Button[] mShopItemButtons;
    private Transform mShopModalItemUpgradeModal;
    private Button mShopTab1, mShopTab2, mShopTab3;
    private Transform mBayLevelCargoAlert;
    private Transform mCargoModalButtonContainer;
    private Button mCargoBezelButton;
    private Button mShopOverlayButton;
    private RectTransform mCargoTVGlow;
    private Text mBayMoney;
    private Text mBayShopModalMoney;
    private Transform mCompletion;
    private Image mCurrentLevelIcon;
    private Text mCurrentLevelName;
    private Transform mLoadoutIcons;
    private CanvasGroup mMessageBox;
    private Text mMessageBoxText;
    /// <summary>
    /// Written only through CombatXP, which clamps it into 0..1.
    /// </summary>
    private float mCombatXPTarget;
    private Image mSelectedCargoIcon;
    [SerializeField]
    private GameObject mCoin;
    private Vector2 mBonusStartPos;
    /// <summary>
    /// Run by CloseHighlightCargo when the cargo highlight is tapped; handed back to HighlightCargo
    /// after a failed first tutorial run, and set to null when the item walkthrough ends.
    /// </summary>
    private Action mCargoHighlightCallback;
    /// <summary>
    /// Run once by CloseHighlightItems and then set to null.
    /// </summary>
    private Action mHighlightItemsCallback;
    /// <summary>
    /// Item shown in the shop's info panel and drawn as selected; null makes SetupShopModal pick
    /// the first listed item.
    /// </summary>
    private Item selectedItem;
    /// <summary>
    /// Run by CloseHighlightMapOverlay before the map highlight is hidden.
    /// </summary>
    private Action mMapOverlayCallback;
    /// <summary>
    /// Shared by HighlightMapSection and HighlightMapSuggestion; whichever stored it last decides
    /// what the matching close method runs.
    /// </summary>
    private Action mMapCallback;
    /// <summary>
    /// Level whose cargo button SetupCargoModal draws in the selected colour; set by
    /// SetCurrentCargoInspect when it switches the current level.
    /// </summary>
    private Level mCargoSelectedLevel;
    #endregion

    #region Pause Menu Stuff
    private bool mIsPaused;
    #endregion

    #region Sounds
    [SerializeField]
    private AudioClip mSlowBeep;
    [SerializeField]
    private AudioClip mFastBeep;
    [SerializeField]
    private AudioClip mDeathSound;
    /// <summary>
    /// Taken lazily from the low-health overlay's PVAudioSource the first time PauseGame or the
    /// Cargo setter needs it.
    /// </summary>
    private PVAudioSource beepAudio;
    #endregion

    #region Credits
    [SerializeField]
    private Canvas CreditsUI;
    #endregion
    #endregion

    #region MonoBehaviour Stuff

    /// <summary>
    /// Caches every widget by path once, before any Start runs, so other objects' Start methods can
    /// already call into HUD.Instance. Paths are relative to this transform or to an already cached
    /// parent such as the pause panel, bay panel or shop modal, so those parents must be found
    /// first.
    /// </summary>
    void Awake() {
        Instance = this;

        // Ingame Progress
        mProgress = transform.FindChild("InGamePanel/Progress/Fill").GetComponent<Slider>();

        // Cargo Icon
        mCargoIcon = transform.FindChild("InGamePanel/Progress/Fill/Handle Slide Area/Handle").GetComponent<Image>();

        // Money
        mMoney = transform.Find("InGamePanel/Coins").GetComponentInChildren<Text>();

        // Health
        mCargoFill = transform.FindChild("InGamePanel/Cargo/Fill").GetComponent<Slider>();

        // Boss
        mBossContainer = transform.FindChild("InGamePanel/BossHealth").GetComponent<CanvasGroup>();
        mBossHealth = mBossContainer.transform.FindChild("Fill").GetComponent<Slider>();

        // Button 1
        mInGameButtonsContainer = transform.FindChild("InGamePanel/Frame/Right");
        mInGameButtonsContainerSmol = transform.FindChild("InGamePanel/Frame/Right_Smol");
        mInGameButton1 = transform.FindChild("InGamePanel/Button 1/").GetComponent<Button>();
        mOriginalButton1AnchorPos = mInGameButton1.GetComponent<RectTransform>().anchoredPosition;
        mInGameActiveItemIcon = mInGameButton1.transform.FindChild("Button/Item Icon").GetComponent<Image>();

        // Intro Block
        mInGameIntroBlock = transform.Find("InGamePanel/Intro").GetComponent<CanvasGroup>();

        // Boss Warning
        mBossWarning = transform.FindChild("InGamePanel/BossWarning").GetComponent<CanvasGroup>();

        // Dialog
        mDialogContainer = transform.FindChild("DialogContainer").GetComponent<CanvasGroup>();
        mDialogPrompt = mDialogContainer.transform.FindChild("Prompt").GetComponent<CanvasGroup>();
        // Takes the first Text under the dialog container in hierarchy order; the speaker label is
        // looked up separately by name in ShowInGameDialog.
        mDialogText = mDialogContainer.transform.GetComponentInChildren<Text>();

        // Tutorial
        mTutorialThumb = transform.FindChild("InGamePanel/Tutorial/TutorialTap").GetComponent<CanvasGroup>();
        mTutorialAsteroid = transform.FindChild("InGamePanel/Tutorial/TutorialShoot").GetComponent<CanvasGroup>();
        mTutorialButton = transform.FindChild("InGamePanel/Tutorial/TutorialPress").GetComponent<CanvasGroup>();

        // LowHealth
        mLowHealthOverlay = transform.FindChild("InGamePanel/LowHealth").GetComponent<CanvasGroup>();

        // Bay Panel
        mBayPanel = transform.FindChild("BayPanel").GetComponent<CanvasGroup>();

        // In Game Pause Menu
        mPausedPanel = transform.FindChild("InGamePanel/PausePanel").GetComponent<CanvasGroup>();
        mPausedPanelMain = mPausedPanel.transform.FindChild("Main").GetComponent<CanvasGroup>();
        mPausedOptionsPanel = mPausedPanel.transform.FindChild("Options").GetComponent<CanvasGroup>();
        mMusicSlider = mPausedOptionsPanel.transform.FindChild("Sliders/Music").GetComponentInChildren<Slider>();
        mSFXSlider = mPausedOptionsPanel.transform.FindChild("Sliders/SFX").GetComponentInChildren<Slider>();
        mParallaxSlider = mPausedOptionsPanel.transform.FindChild("Sliders/Parallax").GetComponentInChildren<Slider>();
        mQualitySlider = mPausedOptionsPanel.transform.FindChild("Sliders/Quality").GetComponentInChildren<Slider>();
        mThumbToggle = mPausedOptionsPanel.transform.FindChild("Thumb").GetComponentInChildren<Toggle>();
        mHealthToggle = mPausedOptionsPanel.transform.FindChild("Health").GetComponentInChildren<Toggle>();

        // Bay
        mBayMoney = transform.FindChild("BayPanel/NewsBG/News/Coins/CoinText").GetComponent<Text>();
        mBayShopModalMoney = transform.FindChild("BayPanel/Shop Modal/Frame/HeaderBg/CoinText").GetComponent<Text>();

        // Bay - Message Box
        mMessageBox = transform.FindChild("Modal").GetComponent<CanvasGroup>();
        mMessageBoxText = mMessageBox.transform.FindChild("Window/Text").GetComponent<Text>();

        // Bay - News
        mCompletion = transform.FindChild("BayPanel/NewsBG/News/ProgressBG");
        mCurrentLevelIcon = transform.FindChild("BayPanel/NewsBG/News/CargoIcon/Icon").GetComponent<Image>();
        mCurrentLevelName = transform.FindChild("BayPanel/NewsBG/News/CargoName").GetComponent<Text>();
        mLoadoutIcons = transform.FindChild("BayPanel/Cargo Select/Icons");

        // Modal BG
        mCripplingOverlay = mBayPanel.transform.FindChild("CripplingOverlay").GetComponent<Button>();
        mModalBGOverlay = mBayPanel.transform.FindChild("Modal BG").GetComponent<CanvasGroup>();
        mModalBGButton = mModalBGOverlay.GetComponent<Button>();

        // Shop Modal
        mShopModal = mBayPanel.transform.FindChild("Shop Modal").GetComponent<CanvasGroup>();
        mStatsModal = mBayPanel.transform.FindChild("Stats Modal").GetComponent<CanvasGroup>();
        mMapModal = mBayPanel.transform.FindChild("Map Modal").GetComponent<CanvasGroup>();
        mCargoModal = mBayPanel.transform.FindChild("Cargo Modal").GetComponent<CanvasGroup>();
        mCargoModalButtonContainer = mCargoModal.transform.FindChild("Frame/Cargo");
        mShopModalItemUpgradeModal = mShopModal.transform.FindChild("Frame/Upgrade Modal");
        mShopTab1 = mShopModal.transform.FindChild("Frame/Items Container/Shotguns/Tab").GetComponent<Button>();
        mShopTab2 = mShopModal.transform.FindChild("Frame/Items Container/Attachments/Tab").GetComponent<Button>();
        mShopTab3 = mShopModal.transform.FindChild("Frame/Items Container/Trucks/Tab").GetComponent<Button>();
    }

    /// <summary>
    /// Puts the bay into a known state: the unsmoothed close uses the 0.001 s fade so every modal
    /// and the backdrop are hidden almost at once, completion reads 0% until a real value is sent,
    /// and the map is built only if an environment already exists.
    /// </summary>
    void Start() {
        OpenBayModal(ModalWindows.None, false);
        GameCompletion(0f);
        SetupMapModal();
        AudioListener.pause = false;
        mDialogContainer.gameObject.SetActive(false);
        mDialogContainer.alpha = 0f;
        mBossWarning.gameObject.SetActive(false);

        // HideMessage acts only when this flag is set, so it is raised first to force the message
        // box closed at startup.
        mMessageBoxReadyToClose = true;
        HideMessage();
        // The quote is opened through a Juice delay rather than directly, so it runs after this
        // Start has returned.
        Juice.Instance.Delay(0.01f, delegate {
            NateQuote();
        });
    }

    #endregion

    #region Pause+Resume
    /// <summary>
    /// Prepares the in-flight item button from the equipped loadout before a run. The button is
    /// first reset to its original anchor and hidden; only an equipped Attachment shows it again,
    /// hands the item to its HUDUseItem and starts that item's cooldown, and the large button
    /// container ends up visible only in that case while the small one stays hidden.
    /// </summary>
    public void SetInGameItems()
    {
        mInGameButtonsContainer.gameObject.SetActive(true);
        mInGameButtonsContainerSmol.gameObject.SetActive(false);
        mInGameButton1.GetComponent<RectTransform>().anchoredPosition = mOriginalButton1AnchorPos;
        mInGameButton1.gameObject.SetActive(false);

        if (Player.Instance.PlayerData.CurrentItems[ItemType.Attachment] != null)
        {
            mInGameButton1.gameObject.SetActive(true);
            mInGameActiveItemIcon.GetComponent<HUDUseItem>().Item = Player.Instance.PlayerData.CurrentItems[ItemType.Attachment];
            mInGameActiveItemIcon.GetComponent<HUDUseItem>().StartingCooldown();
        }

        if (Player.Instance.PlayerData.CurrentItems[ItemType.Perk] != null)
        {
        }

        if(Player.Instance.PlayerData.CurrentItems[ItemType.Attachment] != null){
            mInGameButtonsContainer.gameObject.SetActive(true);
        }
        else
        {
            mInGameButtonsContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refuses to pause when time is already frozen (an open pause menu or a tutorial freeze) or
    /// CanPause is false; outside the tutorial it also needs a current level that has started. It
    /// then stops the low-health beep, freezes time, fades the panel in on its main page, pauses
    /// music and engine sound, and reloads the option widgets from saved prefs.
    /// </summary>
    public void PauseGame() {
        if (Time.timeScale == 0 || !CanPause) return;
        if (!Tutorial.Instance.InTutorial) {
            if (LevelManager.Instance.CurrentLevel == null || !(LevelManager.Instance.CurrentLevel.LevelStarted)) return;
        }
        if (beepAudio == null)
        {
            beepAudio = mLowHealthOverlay.GetComponent<PVAudioSource>();
        }

        // Stopped here because UnPauseGame reassigns Cargo, which starts the beep again if health
        // is still low.
        beepAudio.AudioSource.Stop();
        // In the tutorial the escape/fail button cannot be clicked and is drawn at 0.1 alpha.
        mPausedPanelMain.transform.FindChild("EscapeFail").GetComponent<Button>().enabled = (Tutorial.Instance.InTutorial) ? false : true;
        mPausedPanelMain.transform.FindChild("EscapeFail").GetComponent<CanvasGroup>().alpha = (Tutorial.Instance.InTutorial) ? 0.1f : 1f;

        Time.timeScale = 0;
        mPausedPanel.gameObject.SetActive(true);
        mPausedPanel.alpha = 0f;

        mPausedPanelMain.gameObject.SetActive(true);
        mPausedOptionsPanel.gameObject.SetActive(false);

        Juice.Instance.FadeGroup(mPausedPanel, 0.15f, 1f);
        SFX.Instance.PlaySound(SFXTypes.ModalOpen);
        Music.Instance.Pause(true);
        Player.Instance.PlayerVisuals.DisableEngineSound();
        mIsPaused = true;

        // SetSliders also resets mHealthBeepEnabled from the saved health toggle.
        SetSliders();
    }

    /// <summary>
    /// Shows or hides one of three tutorial prompts chosen by the string thumb, button or asteroid;
    /// any other string does nothing. Each prompt is activated first so its fade can run, fades
    /// over 0.5 s, and is deactivated 0.5 s later only when hiding.
    /// </summary>
    public void ShowTutorialIcon(string aIcon, bool aHide = false, Action aCallback = null) {
        switch (aIcon)
        {
            case "thumb":
                mTutorialThumb.gameObject.SetActive(true);

                if (!aHide)
                {
                    Juice.Instance.FadeGroup(mTutorialThumb, 0.5f, 1f);
                }
                else
                {
                    Juice.Instance.FadeGroup(mTutorialThumb, 0.5f, 0f);
                }

                Juice.Instance.Delay(0.5f, delegate {
                    mTutorialThumb.gameObject.SetActive((aHide) ? false : true);
                });
                break;

            case "button":
                mTutorialButton.gameObject.SetActive(true);

                // Showing the button prompt also stops the background scroll and, once the 0.5 s
                // fade is over, runs aCallback and then freezes time, so play waits until this
                // prompt is hidden again.
                if (!aHide)
                {
                    Juice.Instance.Delay(0.5f, delegate {
                        if(aCallback != null){ 
                            aCallback();
                        }
                        Time.timeScale = 0;
                    });
                     BGController.Instance.ScrollBG = false;
                    Juice.Instance.FadeGroup(mTutorialButton, 0.5f, 1f);
                }
                else
                {
                    // Hiding restores scrolling and sets timeScale back to 1 straight away, before
                    // the fade out has finished.
                    BGController.Instance.ScrollBG = true;
                    Juice.Instance.FadeGroup(mTutorialButton, 0.5f, 0f);
                    Time.timeScale = 1;
                }

                Juice.Instance.Delay(0.5f, delegate {
                    mTutorialButton.gameObject.SetActive((aHide) ? false : true);
                });
                break;
            case "asteroid":
                mTutorialAsteroid.gameObject.SetActive(true);

                if (!aHide)
                {
                    Juice.Instance.FadeGroup(mTutorialAsteroid, 0.5f, 1f);
                }
                else
                {
                    Juice.Instance.FadeGroup(mTutorialAsteroid, 0.5f, 0f);
                }

                Juice.Instance.Delay(0.5f, delegate {
                    mTutorialAsteroid.gameObject.SetActive((aHide) ? false : true);
                });
                break;
        }
    }

    /// <summary>
    /// Restores time, music, the audio listener and engine sound, and fades the pause panel out
    /// only if it is showing. ReturnToBay and ReturnToBayAndWin also end with this call, after
    /// ending the level.
    /// </summary>
    public void UnPauseGame()
    {
        Time.timeScale = 1;
        
        if (mPausedPanel.gameObject.activeSelf) {
            Juice.Instance.FadeGroup(mPausedPanel, 0.15f, 0f, false, delegate {
                mPausedPanel.gameObject.SetActive(false);
            });
        }
        Music.Instance.Pause(false);
        AudioListener.pause = false;
        Player.Instance.PlayerVisuals.EnableEngineSound();
        mIsPaused = false;
        // Picks up any change made to the health toggle on the options page while paused.
        mHealthBeepEnabled = mHealthToggle.isOn;

        // Reassigning the current cargo value re-runs the Cargo setter, which restarts the
        // low-health beep that PauseGame stopped; with no cargo loaded nothing is redrawn.
        if(Player.Instance.PlayerData.CurrentCargo != null){
            Cargo = Player.Instance.PlayerData.CurrentCargo.CurrentCargoRemaining;
        }
        
    }

    /// <summary>
    /// Seeds missing prefs with defaults (full volumes and parallax, player_pos 0, health_warning
    /// 1) so the reads below never fall back to PlayerPrefs' own default of 0, then copies the
    /// stored values into the option widgets. Setting a slider or toggle value raises its change
    /// event when the value differs, which calls any set method wired to it with the same value.
    /// </summary>
    public void SetSliders() {
        if (!PlayerPrefs.HasKey("sfx_volume"))
        {
            PlayerPrefs.SetFloat("sfx_volume", 1f);
        }

        if (!PlayerPrefs.HasKey("music_volume"))
        {
            PlayerPrefs.SetFloat("music_volume", 1f);
        }

        if (!PlayerPrefs.HasKey("parallax"))
        {
            PlayerPrefs.SetFloat("parallax", 1f);
        }

        if (!PlayerPrefs.HasKey("player_pos")) {
            PlayerPrefs.SetInt("player_pos", 0);
        }

        if (!PlayerPrefs.HasKey("health_warning")) {
            PlayerPrefs.SetInt("health_warning", 1);
        }

        mSFXSlider.value = PlayerPrefs.GetFloat("sfx_volume");
        mMusicSlider.value = PlayerPrefs.GetFloat("music_volume");
        mParallaxSlider.value = PlayerPrefs.GetFloat("parallax");
        mQualitySlider.value = (float)GameManager.Instance.Quality;
        // player_pos and health_warning are stored as ints where 1 means on.
        mThumbToggle.isOn = (PlayerPrefs.GetInt("player_pos") == 1) ? true : false;
        mHealthToggle.isOn = (PlayerPrefs.GetInt("health_warning") == 1) ? true : false;
        mHealthBeepEnabled = mHealthToggle.isOn;
    }

    /// <summary>
    /// Saves the thumb option and lets PlayerInput re-read it at once.
    /// </summary>
    public void ToggleThumb() {
        PlayerPrefs.SetInt("player_pos", (mThumbToggle.isOn) ? 1 : 0);
        Player.Instance.PlayerInput.UpdateThumb();
    }

    /// <summary>
    /// Only saves the flag; the beep switch itself is refreshed in UnPauseGame and SetSliders.
    /// </summary>
    public void ToggleHealth() {
        PlayerPrefs.SetInt("health_warning", (mHealthToggle.isOn) ? 1 : 0);
    }

    public void SetMusicVol() {
        PlayerPrefs.SetFloat("music_volume", mMusicSlider.value);
        Music.Instance.SetVolume();
    }

    public void setSFXVol() {
        PlayerPrefs.SetFloat("sfx_volume", mSFXSlider.value);
        SFX.Instance.SetVolume();
    }

    public void setParallax() {
        PlayerPrefs.SetFloat("parallax", mParallaxSlider.value);
        BGController.Instance.SetParallaxStrength(mParallaxSlider.value);
    }

    /// <summary>
    /// The quality slider's float is truncated to an int level, so 2.0 gives quality 2.
    /// </summary>
    public void setQuality() {
        GameManager.Instance.SetQuality((int)mQualitySlider.value);
    }
    #endregion

    #region Getters and Setters
    public bool CanPause {
        get { return mCanPause; }
        set { mCanPause = value; }
    }

    public bool IsPaused {
        get { return mIsPaused; }
    }

    public void ShowOptions() {
        mPausedPanelMain.gameObject.SetActive(false);
        mPausedOptionsPanel.gameObject.SetActive(true);
    }

    public void HideOptions() {
        mPausedPanelMain.gameObject.SetActive(true);
        mPausedOptionsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the level as a failure while time is still frozen, then unpauses.
    /// </summary>
    public void ReturnToBay() {
        GameManager.Instance.EndLevel(false);
        UnPauseGame();
    }

    // Only used in the tutorial
    public void ReturnToBayAndWin() {
        GameManager.Instance.EndLevel(true);
        UnPauseGame();
    }

    #region Progress
    /// <summary>
    /// Reading returns the slider's current, possibly mid-tween, value rather than the last value
    /// set. Setting deregisters the slider from Juice, stopping a running tween, and starts a 3 s
    /// linear move to the new value after a 0.01 s delay.
    /// </summary>
    public float Progress {
        get { return mProgress.value; }
        set {
            Juice.Instance.DeregisterObject(mProgress);
            Juice.Instance.Delay(0.01f, delegate {
                Juice.Instance.MoveSlider(mProgress, 3f, value, Juice.Instance.Linear);
            });
        }    
    }

    public float CombatXP
    {
        get { return mCombatXPTarget; }
        set { mCombatXPTarget = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Null hides the handle icon and dims the progress bar to 0.3 alpha; any sprite shows the icon
    /// and restores full alpha.
    /// </summary>
    public Sprite CargoIcon {
        set {
            mCargoIcon.overrideSprite = value;
            mCargoIcon.gameObject.SetActive(value != null);
            mProgress.GetComponent<CanvasGroup>().alpha = (value != null) ? 1f : 0.3f;
        }
    }
    #endregion

    #region Cargo
    /// <summary>
    /// Takes cargo health on a 0 to 100 scale and drives the fill, the low-health overlay and the
    /// beeps. Only while the fill is above zero does a value of 15 or less pulse the overlay: at 0
    /// or below the death sound plays and a pulsing overlay settles at 0.5 alpha, at 5 or below the
    /// fast beep is used, otherwise the slow beep. A value above 15 while the overlay is registered
    /// with Juice stops the beep and fades the overlay out.
    /// </summary>
    public float Cargo {
        set {
            if (beepAudio == null)
            {
                beepAudio = mLowHealthOverlay.GetComponent<PVAudioSource>();
            }

            if (value <= 15f && mCargoFill.value > 0f)
            {
                Juice.Instance.PulseGroup(mLowHealthOverlay, 0.5f, 0f, 0.15f, true);
                if (value <= 0f)
                {
                    beepAudio.AudioSource.Stop();
                    beepAudio.AudioSource.PlayOneShot(mDeathSound);

                    // Only a pulse still registered with Juice is stopped and replaced by a 0.25 s
                    // fade to half alpha.
                    if (Juice.Instance.ObjectRegistered(mLowHealthOverlay)) {
                        Juice.Instance.DeregisterObject(mLowHealthOverlay);
                        Juice.Instance.Delay(0.01f, delegate {
                            Juice.Instance.FadeGroup(mLowHealthOverlay, 0.25f, 0.5f, true);
                        });
                    }
                }
                else if (value <= 5f && beepAudio.AudioSource.clip != mFastBeep && mHealthBeepEnabled)
                {
                    beepAudio.AudioSource.Stop();
                    beepAudio.AudioSource.clip = mFastBeep;
                    beepAudio.Play();
                }
                else if (value <= 15f && beepAudio.AudioSource.clip != mSlowBeep && mHealthBeepEnabled)
                {
                    beepAudio.AudioSource.Stop();
                    beepAudio.AudioSource.clip = mSlowBeep;
                    beepAudio.Play();
                }

                // Covers a clip that was already right but had been stopped, as after a pause.
                if (!beepAudio.AudioSource.isPlaying && mHealthBeepEnabled)
                {
                    beepAudio.Play();
                }

            }
            else if (Juice.Instance.ObjectRegistered(mLowHealthOverlay))
            {
                beepAudio.AudioSource.Stop();
                Juice.Instance.DeregisterObject(mLowHealthOverlay);
                Juice.Instance.Delay(0.01f, delegate {
                    Juice.Instance.FadeGroup(mLowHealthOverlay, 0.15f, 0f, true);
                });
               
            }
            
            // The fill works on 0..1, so a value of 40 moves it toward 0.4.
            StartCoroutine(CoCargo(value / 100f));
        }
    }

    /// <summary>
    /// Raises the fill instantly but lowers it smoothly: each frame it moves 10% of the remaining
    /// gap, scaled by timeScale, and snaps once within 0.01. From 1.0 toward 0.5 the first frames
    /// give 0.95, then 0.905. At timeScale 0 the loop makes no progress and waits until time
    /// resumes; aCallback runs after the target is reached.
    /// </summary>
    private IEnumerator CoCargo(float aAmount, Action aCallback = null) {
        if (mCargoFill.value < aAmount) {
            mCargoFill.value = aAmount;
        }
        while (mCargoFill.value > aAmount) {
            mCargoFill.value = Mathf.Lerp(mCargoFill.value, aAmount, 0.1f * Time.timeScale);
            if (Mathf.Abs(mCargoFill.value - aAmount) < 0.01f) {
                mCargoFill.value = aAmount;
            }
            yield return 0;
        }
        if (aCallback != null) {
            aCallback();
        }
    }
    
    #endregion

    #region Warning
    /// <summary>
    /// Builds a temporary warning icon at runtime under the in-game panel. Only the source's height
    /// is used: its x is replaced by the right screen extent minus 0.5 world units, and the point
    /// is converted to viewport coordinates, which become the icon's anchors so it sits at the
    /// right edge level with the source. The icon blinks four times, is hidden, and is destroyed
    /// after 2 s.
    /// </summary>
    public void ShowWarning(float aTime, WarningType aType, Vector3 aSourcePos = new Vector3()) {
        aSourcePos = new Vector3(GameManager.Instance.ScreenExtents.x - 0.5f, aSourcePos.y);
        Vector2 pos = (Vector2)Camera.main.WorldToViewportPoint(aSourcePos);

        GameObject warningIcon = new GameObject();
        warningIcon.name = "Warning Icon";
        warningIcon.AddComponent<RectTransform>();
        Image image = warningIcon.AddComponent<Image>(); 
        image.preserveAspect = true;
        CanvasGroup warningIconCanvasGroup = warningIcon.AddComponent<CanvasGroup>();
        warningIconCanvasGroup.interactable = false;
        warningIconCanvasGroup.blocksRaycasts = false;
        // SetParent keeps world scale by default, so local scale is reset to one afterwards.
        warningIcon.transform.SetParent(transform.FindChild("InGamePanel"));
        image.transform.localScale = Vector3.one;
        image.rectTransform.anchorMin = pos;
        image.rectTransform.anchorMax = pos;
        image.rectTransform.anchoredPosition = Vector3.zero;

        // A type with no case leaves the Image without a sprite.
        switch (aType) {
            case WarningType.Projectile:
                image.sprite = Resources.Load<Sprite>("Sprites/Warnings/Projectile");
                break;
            case WarningType.Laser:
                image.sprite = (Sprite)Resources.Load("Sprites/Warnings/Laser");
                break;
            case WarningType.Warning:
                image.sprite = (Sprite)Resources.Load("Sprites/Warnings/Warning");
                break;
            case WarningType.Boss:
                image.sprite = (Sprite)Resources.Load("Sprites/Warnings/Boss");
                break;
            default:
                break;
        }
        image.raycastTarget = false;
        warningIconCanvasGroup.interactable = false;
        Juice.Instance.Blink(warningIconCanvasGroup, 4, 0.1f, 0.1f, delegate {
            warningIconCanvasGroup.alpha = 0f;
        });

        Juice.Instance.Delay(2f, delegate {
            Destroy(warningIcon);
        });
    }
    #endregion

    #region Credits
    /// <summary>
    /// Fades to black over 2.5 s while the music fades out over 2 s, holds 2 s, swaps the in-game
    /// panel for the credits canvas and credits music, then fades back in; the player and bay panel
    /// are turned off only once the screen has cleared.
    /// </summary>
    public void RollCredits() {
        CanvasGroup blackOverlay = transform.FindChild("BlackOverlay").GetComponent<CanvasGroup>();
        blackOverlay.gameObject.SetActive(true);
        blackOverlay.alpha = 0f;
        Music.Instance.Fade(2f, 0f);
        Juice.Instance.FadeGroup(blackOverlay, 2.5f, 1f, false, delegate {
            Juice.Instance.Delay(2f, delegate {
                Music.Instance.SwitchMusic(MusicAreas.Credits);
                transform.FindChild("InGamePanel").gameObject.SetActive(false);
                CreditsUI.gameObject.SetActive(true);
                Juice.Instance.FadeGroup(blackOverlay, 2.5f, 0f, false, delegate {
                    blackOverlay.gameObject.SetActive(false);
                    Player.Instance.gameObject.SetActive(false);
                    mBayPanel.gameObject.SetActive(false);
                });
            });
        });
    }

    /// <summary>
    /// Reverses RollCredits behind a 3 s fade to black: restores the in-game panel, player and
    /// background, hides the ending object, sends the player to the bay and gives back movement,
    /// shooting and damage, then fades in again over 3 s.
    /// </summary>
    public void CleanupCredits() {
        CanvasGroup blackOverlay = transform.FindChild("BlackOverlay").GetComponent<CanvasGroup>();
        blackOverlay.gameObject.SetActive(true);
        blackOverlay.alpha = 0f;
        Juice.Instance.FadeGroup(blackOverlay, 3f, 1f, false, delegate {
            CreditsUI.gameObject.SetActive(false);
            transform.FindChild("InGamePanel").gameObject.SetActive(true);
            Player.Instance.gameObject.SetActive(true);
            BGController.Instance.gameObject.SetActive(true);
            GameManager.Instance.EndingCreditsObject.SetActive(false);

            LevelManager.Instance.CanProgress = true;
            GameManager.Instance.SendToBay(true);
            Player.Instance.PlayerMovement.CanMove = true;
            Player.Instance.PlayerCombat.BlockShoot = false;
            Player.Instance.PlayerCombat.Damageable = true;
            Player.Instance.PlayerMovement.MoveToStart(true, false);

            Juice.Instance.FadeGroup(blackOverlay, 3f, 0f, false, delegate {
                blackOverlay.gameObject.SetActive(false);
            });
        });
    }
    #endregion

    #region Money
    public string Money {
        get { return mMoney.text; }
        set { mMoney.text = value; }
    }

    /// <summary>
    /// The spawned coin is handed to its CoinUI component, which receives the amount to show.
    /// </summary>
    public void AddMoneyAnim(int aAmount) {
        GameObject spawnedCoin = ObjectManager.Instantiate(mCoin, Vector3.zero, Quaternion.identity);
        spawnedCoin.GetComponent<CoinUI>().Amount = aAmount;
    }
    #endregion

    #region Message Pop Dialog
    /// <summary>
    /// Opens the speech box and types aText at 0.02 s per character, so a 50-character line takes 1
    /// s. After typing it either closes after aWaitTime seconds or, with aWaitTime 0, waits for a
    /// tap and fades a tap prompt in 2 s later. aCallback runs only after the close fade. Old click
    /// listeners are removed on each call, so a new dialog replaces the previous one's handlers.
    /// </summary>
    public void ShowInGameDialog (string aSpeaker, string aText, Action aCallback, float aWaitTime = 0.5f, Sprite aAvatar = null) {
        // Any running prompt fade is cancelled and the prompt is set transparent on the next delay
        // tick, so a new line starts without it.
        Juice.Instance.DeregisterObject(mDialogPrompt);
        Juice.Instance.Delay(0.01f, delegate {
            mDialogPrompt.alpha = 0f;
        });
        mDialogContainer.gameObject.SetActive(true);
        mDialogContainer.GetComponent<Button>().onClick.RemoveAllListeners();
        mDialogContainer.alpha = 0f;
        mDialogText.text = string.Empty;
        mDialogText.transform.parent.FindChild("Speaker").GetComponent<Text>().text = aSpeaker;
        Image avatar = mDialogContainer.transform.FindChild("Inner/Avatar").GetComponent<Image>();
        avatar.gameObject.SetActive(aAvatar != null);

        if(aAvatar != null)
            avatar.overrideSprite = aAvatar;

        Juice.Instance.FadeGroup(mDialogContainer, 0.2f, 1f, true, delegate {
            // Declared first and assigned below so the tap listener can refer to it.
            Action typed = null;
            // The first listener lets a tap finish the typing at once, and then goes on as the end
            // of typing does. With aWaitTime 0, a second listener added after typing closes the
            // dialog, and both run on later taps.
            mDialogContainer.GetComponent<Button>().onClick.AddListener(delegate { 
                bool typing = Juice.Instance.ObjectRegistered(mDialogText);
                Juice.Instance.DeregisterObject(mDialogText);
                mDialogText.text = aText;
                if (typing) typed();
            });
            typed = delegate {
                if (aWaitTime == 0f) {
                    mDialogContainer.GetComponent<Button>().onClick.AddListener(delegate {
                        CloseInGameDialog(aCallback);
                    });
                    Juice.Instance.Delay(2f, delegate {
                        Juice.Instance.FadeGroup(mDialogPrompt, 0.5f, 1f);
                    });
                } else {
                    Juice.Instance.Delay(aWaitTime, delegate {
                        CloseInGameDialog(aCallback);    
                    });
                }
            };
            Juice.Instance.Typewriter(mDialogText, aText, aText.Length * 0.02f, false, null, typed);
        });
    }

    /// <summary>
    /// Fades out over 0.15 s and disables the box before aCallback runs, so the callback can open
    /// another dialog at once.
    /// </summary>
    private void CloseInGameDialog(Action aCallback) {
        Juice.Instance.FadeGroup(mDialogContainer, 0.15f, 0f, true, delegate {
            mDialogContainer.gameObject.SetActive(false);
            if (aCallback != null) {
                aCallback();
            }
        });
    }
    #endregion

    #region Intro and Boss Warnings
    /// <summary>
    /// Counts 3, 2, 1 before play: for i = 3, 2, 1 the delay 3.5 - i shows each number at 0.5, 1.5
    /// and 2.5 s. Each number appears at full alpha, holds 0.25 s and fades over 0.25 s; after the
    /// fade on 1 the block is disabled.
    /// </summary>
    public void IntroGame() {
        mInGameIntroBlock.alpha = 0f;
        mInGameIntroBlock.gameObject.SetActive(true);
        Text introText = mInGameIntroBlock.GetComponentInChildren<Text>();
        for (int i = 3; i > 0; --i) {
            // Copied so each delayed closure keeps its own number instead of the shared loop
            // variable.
            int curText = i;
            Juice.Instance.Delay(3.5f - curText, delegate {
                mInGameIntroBlock.alpha = 1f;
                Juice.Instance.Delay(0.25f, delegate {
                    Juice.Instance.FadeGroup(mInGameIntroBlock, 0.25f, 0f, true, delegate {
                        if (curText == 1) {
                            mInGameIntroBlock.gameObject.SetActive(false);
                        }
                    });
                });
                introText.text = curText.ToString();
            });
        }
    }

    /// <summary>
    /// Positions the player for the fight and plays the warning banner: both texts start empty,
    /// WARNING and the boss's ForcedName (or its object name when ForcedName is empty) appear after
    /// 0.25 s, and at 2.5 s the banner is cleared and hidden and the boss bar shown. With a null
    /// aBoss only WARNING appears.
    /// </summary>
    public void IntroduceBoss(SpawnItemData aBoss = null, bool aKeepLocked = false) {
        Animator warnAnim = transform.FindChild("InGamePanel/BossWarning_Anim").GetComponent<Animator>();
        Player.Instance.PlayerMovement.PositionForBoss(aKeepLocked);
        mBossWarning.gameObject.SetActive(true);

        Text warning = warnAnim.transform.FindChild("TopMask/Warning").GetComponent<Text>();
        Text info = warnAnim.transform.FindChild("BottomMask/Info").GetComponent<Text>();
        warning.text = string.Empty;
        info.text = string.Empty;
        mBossWarning.alpha = 1f;
        warnAnim.gameObject.SetActive(true);
        Juice.Instance.Delay(0.25f, delegate {
            warning.text = "WARNING";
            if (aBoss != null) {
                info.text = ((aBoss.ForcedName.Length > 0) ? aBoss.ForcedName : aBoss.name) + " incoming!";
            }
        });
        Juice.Instance.Delay(2.5f, delegate {
            warning.text = string.Empty;
            info.text = string.Empty;
            warnAnim.gameObject.SetActive(false);
            BossHealthToggle();
        });
    }

    /// <summary>
    /// Showing fades the level progress bar out over 0.5 s, then moves the boss bar to full over
    /// 0.5 s while it blinks 0.9, 0, 0.9, 0, 0.9 alpha at 0.3 s a step. Hiding fades the boss bar
    /// out, disables it, then fades the progress bar back to 0.9.
    /// </summary>
    public void BossHealthToggle(bool aShow = true) {
        if(aShow) {
            mBossContainer.gameObject.SetActive(true);
            mBossContainer.alpha = 0f;
            mBossHealth.value = 0f;
            Juice.Instance.FadeGroup(mProgress.GetComponent<CanvasGroup>(), 0.5f, (aShow ? 0f : 0.9f), true, delegate {
                BossHealth(1f);
                Juice.Instance.FadeGroup(mBossContainer, 0.3f, 0.9f, true, delegate {
                    Juice.Instance.FadeGroup(mBossContainer, 0.3f, 0f, true, delegate {
                        Juice.Instance.FadeGroup(mBossContainer, 0.3f, 0.9f, true, delegate {
                            Juice.Instance.FadeGroup(mBossContainer, 0.3f, 0f, true, delegate {
                                Juice.Instance.FadeGroup(mBossContainer, 0.3f, 0.9f, true, delegate {
                                    
                                });
                            });
                        });
                    });
                });
            });
        } else { // Hide the boss bar
            Juice.Instance.FadeGroup(mBossContainer, 0.5f, 0f, true, delegate {
                mBossContainer.gameObject.SetActive(false);
                Juice.Instance.FadeGroup(mProgress.GetComponent<CanvasGroup>(), 0.5f, (aShow ? 0f : 0.9f), true);
            });
        }
    }

    /// <summary>
    /// Same cancel-then-restart pattern as Progress, with a 0.5 s linear move; aHealthPercent is on
    /// 0..1.
    /// </summary>
    public void BossHealth(float aHealthPercent) {
        Juice.Instance.DeregisterObject(mBossHealth);
        Juice.Instance.Delay(0.01f, delegate {
            Juice.Instance.MoveSlider(mBossHealth, 0.5f, aHealthPercent, Juice.Instance.Linear);
        });
    }
    #endregion
    #endregion

    #region Modals
    #region The Bay
    #region Stats
    /// <summary>
    /// Fills the results modal after a run and pays out. It resets the cargo bar, rates the run in
    /// stars, updates the level's best rating only on success, lists bonuses and newly available
    /// items, adds the earned coins to PlayerData.Money and saves, and wires Continue, which picks
    /// the next level and runs the tutorial or area-change dialogs.
    /// </summary>
    private void SetupStatsModal(bool aSuccess) {
        // Set cargo back to full
        Cargo = 100;
        if (aSuccess) {
            Nate.Instance.SwapNate(null, true);
        }

        Level currentLevel = LevelManager.Instance.CurrentLevel;
        
        // Set header text
        mStatsModal.transform.Find("HeaderContainer/HeaderBG/HeaderBevel/Header/Text").GetComponent<Text>().text = "Mission " + ((aSuccess) ? "Success" : "Failure");

        // Set player cargo
        float cargoRemaining = Player.Instance.PlayerData.CurrentCargo.CurrentCargoRemaining;
        if (!aSuccess) {
            cargoRemaining = 0f;
        }

        // Start of level star display
        Transform starsParent = mStatsModal.transform.FindChild("HeaderContainer/StarsContainer/Stars");
        CanvasGroup s1CG = starsParent.transform.FindChild("Star 1").GetComponent<CanvasGroup>();
        CanvasGroup s2CG = starsParent.transform.FindChild("Star 2").GetComponent<CanvasGroup>();
        CanvasGroup s3CG = starsParent.transform.FindChild("Star 3").GetComponent<CanvasGroup>();
        s1CG.alpha = 0;
        s2CG.alpha = 0;
        s3CG.alpha = 0;
        // Stars from cargo left: 0 or less gives 0, up to 50 gives 1, up to 75 gives 2, more gives
        // 3, so 60 gives 2. A failed run has cargoRemaining forced to 0 and always rates 0.
        int stars = (cargoRemaining <= 0) ? 0 : (cargoRemaining <= 50) ? 1 : (cargoRemaining <= 75) ? 2 : 3;
        if (aSuccess) {
            // Max keeps the best rating from dropping after a worse replay.
            currentLevel.BestStarRating = Mathf.Max(currentLevel.BestStarRating, stars);
        } else {
            stars = 0;
        }

        // Stars fade in one after another, each starting when the previous fade ends.
        if(stars > 0){
            Juice.Instance.FadeGroup(s1CG, 0.5f, 1f, true, delegate {
                if (stars > 1) {
                    Juice.Instance.FadeGroup(s2CG, 0.5f, 1f, true, delegate {
                        if (stars > 2) {
                            Juice.Instance.FadeGroup(s3CG, 0.5f, 1f, true);
                        }
                    });
                }
            });
        }

        // Build in fail support
        mStatsModal.transform.Find("DeliveryShadow/Delivery").gameObject.SetActive(aSuccess);
        mStatsModal.transform.Find("DeliveryShadow/DeliveryFail").gameObject.SetActive(!aSuccess);

        if (!aSuccess) {
            // Set FAIL text
            mStatsModal.transform.Find("DeliveryShadow/DeliveryFail/Icon").GetComponent<Image>().overrideSprite = currentLevel.Data.IconColored;
            Button failed = mStatsModal.transform.Find("DeliveryShadow/DeliveryFail").GetComponent<Button>();
            failed.interactable = false;
            Juice.Instance.Delay(1.5f, delegate {
                failed.interactable = true;
            });
        }else {
            // Set delivery label
            mStatsModal.transform.Find("DeliveryShadow/Delivery/Cargo").GetComponent<Text>().text = currentLevel.Data.CargoName + " Collected";
            // Cargo icon
            mStatsModal.transform.Find("DeliveryShadow/Delivery/Icon").GetComponent<Image>().overrideSprite = currentLevel.Data.IconColored;
        }
        
        // Setup payout graphic
        Transform payoutBonusContainer = mStatsModal.transform.Find("PayoutShadow/Payout/PayoutBonusShadow");
        Transform bonuses = payoutBonusContainer.Find("Bonuses");
        // Bonuses are listed only for a success with at least one bonus; otherwise the NoBonuses
        // panel shows, and the title follows the list.
        bonuses.gameObject.SetActive(aSuccess && currentLevel.Bonuses.Count > 0);
        payoutBonusContainer.Find("NoBonuses").gameObject.SetActive(!aSuccess || currentLevel.Bonuses.Count == 0);
        payoutBonusContainer.Find("BonusTitle").gameObject.SetActive(bonuses.gameObject.activeSelf);
        // Clear bonuses
        GameObject bonusTmpl = bonuses.GetChild(0).gameObject;
        for (int i = 1; i < bonuses.childCount; ++i) {
            Destroy(bonuses.GetChild(i).gameObject);
        }
        // A failure discards the run's bonuses, so the message and payout below see none.
        if (!aSuccess) {
            currentLevel.Bonuses.Clear();
        }

        // Totally rad helper text
        Transform congratsMsg = mStatsModal.transform.Find("MessageBGShadow");
        // More than one bonus reads Awesome!, exactly one reads Great!, and with none the message
        // is hidden.
        congratsMsg.GetComponentInChildren<Text>().text = ((currentLevel.Bonuses.Count > 1) ? "Awesome!" : "Great!");
        congratsMsg.gameObject.SetActive(currentLevel.Bonuses.Count > 0);

        // Cycle through bonuses for level
        for (int i = 0; i < Mathf.Min(currentLevel.Bonuses.Count, 4); ++i) {
            BonusData bonus = currentLevel.Bonuses[i];
            GameObject bonusBox = Instantiate(bonusTmpl);
            bonusBox.transform.SetParent(bonuses);
            bonusBox.transform.localScale = Vector2.one;
            bonusBox.transform.FindChild("Icon").GetComponent<Image>().overrideSprite = bonus.Icon;
            bonusBox.transform.FindChild("Text").GetComponent<Text>().text = bonus.BonusName;
            bonusBox.gameObject.SetActive(true);
        }
        bonusTmpl.SetActive(false);

        // Set up money payout
        int payout = 0;
        int currentMoney = Player.Instance.PlayerData.CurrentMoney;
        // Completion pay: no stars pays 0; a boss level completed more than once pays a flat 300;
        // otherwise the level's Payout plus 50 per star above one, that extra clamped to 0..400.
        // Payout 200 with 3 stars gives 200 + 100 = 300.
        int completionPayout = (stars == 0) ? 0 : (currentLevel.TimesCompleted > 1 && currentLevel.Data.BossSpawn != null) ? 300 : currentLevel.Data.Payout + Mathf.Clamp((stars -1) * 50, 0, 400);
        foreach (BonusData bonusData in currentLevel.Bonuses) {
            payout += bonusData.BonusValue;
        }
        // A success totals bonuses, coins collected in the run and completion pay; a failure shows
        // only the collected coins.
        int totalPayout = (aSuccess) ? payout + currentMoney + completionPayout : currentMoney;

        // Set Bonus values
        payoutBonusContainer.parent.Find("BonusesTextValue").GetComponent<Text>().text = payout.ToString();
        payoutBonusContainer.parent.Find("CollectedTextValue").GetComponent<Text>().text = currentMoney.ToString();
        payoutBonusContainer.parent.Find("CompletedTextValue").GetComponent<Text>().text = completionPayout.ToString();

        // Total Payout Values
        Text currentPayout = mStatsModal.transform.Find("TotalPayoutShadow/Payout/Cargo Delivered/Value").GetComponent<Text>();
        currentPayout.text = "0";
        // The counter shows the full total including this run's coins, but those coins are then
        // taken off, so only bonuses and completion pay are added to Money, and a failure adds 0.
        // With 120 bonus, 80 collected and 300 completion the counter reaches 500 and Money rises
        // by 420.
        Juice.Instance.NumberCounter(currentPayout, 0, totalPayout, 1.4f, Juice.Instance.Exponential, true);
        totalPayout -= currentMoney;

        // Set payout
        Player.Instance.PlayerData.Money += totalPayout;
        Player.Instance.PlayerData.SaveGame();

        // Set item unlocked
        Transform newItemBox = mStatsModal.transform.Find("Bottom_Right_Shadow/Bottom_Right_Container/Bottom_Right/AlertBG"); 
        Text newItemsAlertText = mStatsModal.transform.Find("Bottom_Right_Shadow/Bottom_Right_Container/Bottom_Right/Text").GetComponent<Text>();
        Transform newItemsContainer = mStatsModal.transform.Find("Bottom_Right_Shadow/Bottom_Right_Container/Bottom_Right/ItemsContainer");

        // Clear items
        GameObject itemTmpl = newItemsContainer.GetChild(0).gameObject;
        for (int i = 1; i < newItemsContainer.childCount; ++i) {
            Destroy(newItemsContainer.GetChild(i).gameObject);
        }
        // Cycle through new items
        List<Item> itemsAvailible = Shop.Instance.ItemsAvailible();
        // New items are advertised only once the tutorial value is 100, and at most three are
        // shown.
        if (itemsAvailible.Count > 0 && PlayerPrefs.GetInt("tutorial_completed") == 100) {
            newItemBox.gameObject.SetActive(true);
            newItemsAlertText.text = "New Items Available!";
            for (int i = 0; i < Mathf.Min(itemsAvailible.Count, 3); ++i) {
                Item item = itemsAvailible[i];
                GameObject clonedItem = Instantiate(itemTmpl);
                clonedItem.transform.SetParent(newItemsContainer);
                clonedItem.transform.localScale = Vector2.one;
                clonedItem.transform.FindChild("Item Icon").GetComponent<Image>().overrideSprite = item.Data.IconColored;
                clonedItem.gameObject.SetActive(true);
                clonedItem.GetComponent<Button>().onClick.RemoveAllListeners();

                // Each item button opens the shop on that item, except on a success in environment
                // 1 where the next level is the one just finished on its first completion;
                // Continue then runs the map walkthrough instead. After a success the click also
                // moves the current level on.
                Level nextLevel = LevelManager.Instance.GetNextLevel();
                if (!aSuccess || nextLevel != currentLevel || !(LevelManager.Instance.CurrentEnvironment.Data.name == "1" && currentLevel.TimesCompleted == 1)) {
                    clonedItem.GetComponent<Button>().onClick.AddListener(delegate {
                        selectedItem = item;
                        OpenBayModal(ModalWindows.Shop);
                        if (aSuccess) {
                            LevelManager.Instance.CurrentLevel = nextLevel;
                            CargoIcon = LevelManager.Instance.CurrentLevel.Data.IconColored;
                            SetupBayCargoData();
                        }
                    });
                }
            }
        } else {
            newItemBox.gameObject.SetActive(false);
            newItemsAlertText.text = "No New Items Available";
        }

        // Set back to Bay button
        Button button = mStatsModal.transform.FindChild("Continue_BG_Shadow/Continue_BG/Continue").GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.interactable = false;
        Juice.Instance.Delay(1.5f, delegate {
            button.interactable = true;
        });
        // Continue always advances to the next level, refreshes the bay header and closes every
        // modal through OpenBayModalHUD(0), which can show the new level's boss warning.
        button.onClick.AddListener(delegate {
            NateQuote();
            Level newLevel = LevelManager.Instance.GetNextLevel();
            LevelManager.Instance.CurrentLevel = newLevel;
            CargoIcon = LevelManager.Instance.CurrentLevel.Data.IconColored;
            OpenBayModalHUD(0);
            SetupBayCargoData();
            // If the next level is the same as the one just finished on its first completion, that
            // list is done. Nate then walks the player through the map: to the next area after
            // environment 1, on to Rusty after environment 2.
            if (aSuccess && newLevel == currentLevel && LevelManager.Instance.CurrentEnvironment.Data.name == "1" && currentLevel.TimesCompleted == 1) {
                Instance.ShowInGameDialog("Nate", "Looks like it's time to move on to the next area.", delegate {
                    mCripplingOverlay.gameObject.SetActive(true);
                    Instance.HighlightMapOverlay(delegate {
                        OpenBayModal(ModalWindows.Map);
                        mCripplingOverlay.gameObject.SetActive(false);
                        Instance.HighlightMapSuggestion(delegate {
                            Instance.ShowInGameDialog("Nate", "Perfect. Looks like we're ready to grab the second batch of items.", delegate {
                                OpenBayModal(ModalWindows.None);
                                Instance.ShowInGameDialog("Nate", "Keep in mind, you're welcome to go back and collect more items for more coins, if you want to.", delegate {
                                }, 0f, Nate.Instance.CurrentNate.Icon);
                            }, 0f, Nate.Instance.CurrentNate.Icon);
                        });
                    });
                }, 0f, Nate.Instance.CurrentNate.Icon);
            } else if (aSuccess && newLevel == currentLevel && LevelManager.Instance.CurrentEnvironment.Data.name == "2" && currentLevel.TimesCompleted == 1) {
                Instance.ShowInGameDialog("Nate", "Awesome! You've collected everything on the second list. Time to pay rusty a visit...", delegate {
                    mCripplingOverlay.gameObject.SetActive(true);
                    Instance.HighlightMapOverlay(delegate {
                        OpenBayModal(ModalWindows.Map);
                        Juice.Instance.Delay(0.5f, delegate {
                            mCripplingOverlay.gameObject.SetActive(false);
                        });
                        Instance.HighlightMapSuggestion(delegate {
                            Instance.ShowInGameDialog("Nate", "Once you collect everything on this list, I'll be able to send you directy to Rusty's hangout spot.", delegate {
                                OpenBayModal(ModalWindows.None);
                                Instance.ShowInGameDialog("Nate", "This area is pretty dangerous, though. Make sure you have the best weapons you can afford. Good luck!", delegate {
                                }, 0f, Nate.Instance.CurrentNate.Icon);
                            }, 0f, Nate.Instance.CurrentNate.Icon);
                        });
                    });
                }, 0f, Nate.Instance.CurrentNate.Icon);
            }

            // A tutorial value of 50 marks the first tutorial run: a failure shows a retry dialog
            // and re-highlights the cargo with the stored callback, while a success moves the
            // value to 75 and starts the item walkthrough, which finishes at 100.
            if (PlayerPrefs.GetInt("tutorial_completed") == 50)
            {

                if (!aSuccess)
                {
                    mCripplingOverlay.gameObject.SetActive(true);
                    ShowInGameDialog("Nate", "Looks like you crashed out there... Hey man, it happens to everyone. Let's try again.", delegate
                    {

                        HighlightCargo(mCargoHighlightCallback);

                    }, 0f, Nate.Instance.CurrentNate.Icon);

                }
                else
                {

                    PlayerPrefs.SetInt("tutorial_completed", 75); 
                    ShowInGameDialog("Nate", "Awesome! 1 down, 11 to go.", delegate
                    {

                        RunItemTutorial();

                    },0f, Nate.Instance.CurrentNate.Icon );

                }
            }
        });

        // The item template is hidden last, after the clones above were made from it.
        itemTmpl.SetActive(false);
    }
    #endregion

    #region Cargo
    /// <summary>
    /// Blinks the progress overlay on, off and on at 0.15 s a step and leaves it showing.
    /// </summary>
    public void ShowProgressTutorialOverlay() {
        CanvasGroup progress = transform.FindChild("InGamePanel/ProgressOverlay").GetComponent<CanvasGroup>();
        progress.gameObject.SetActive(true);
        Juice.Instance.FadeGroup(progress, 0.15f, 1f, true, delegate {
            Juice.Instance.FadeGroup(progress, 0.15f, 0f, true, delegate {
                Juice.Instance.FadeGroup(progress, 0.15f, 1f, true);
            });
        });
    }

    /// <summary>
    /// Stops the blink from ShowProgressTutorialOverlay through Juice before hiding the overlay a
    /// tick later.
    /// </summary>
    public void HideProgressTutorialOverlay() {
        CanvasGroup progress = transform.FindChild("InGamePanel/ProgressOverlay").GetComponent<CanvasGroup>();
        Juice.Instance.DeregisterObject(progress);
        Juice.Instance.Delay(0.01f, delegate {
            Juice.Instance.FadeGroup(progress, 0.15f, 0f, true);
            progress.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Chains the shop walkthrough, each step starting in the previous dialog's close callback:
    /// highlight the items, open the shop, show the upgrade icons, close the shop, then a final
    /// dialog. The crippling overlay stays active throughout; the last step sets the tutorial value
    /// to 100, clears the cargo highlight callback and removes the overlay.
    /// </summary>
    public void RunItemTutorial() {
        mCripplingOverlay.gameObject.SetActive(true);
        ShowInGameDialog("Nate", "One last thing! I've got new shotguns, truck attachments, and different trucks you can buy.", delegate {
            HighlightItems(delegate {
                OpenBayModal(ModalWindows.Shop);
                ShowInGameDialog("Nate", "After you collect a few more coins, come back here and I'll sell you some goods.", delegate {
                    HighlightItemUpgrades();
                    ShowInGameDialog("Nate", "After you buy an item, you can tap these upgrade icons to purchase item upgrades.", delegate {
                        CloseHighlightItemUpgrades();
                        OpenBayModal(ModalWindows.None);
                        Juice.Instance.Delay(0.5f, delegate {
                            ShowInGameDialog("Nate", "That's all for now, buddy. Go get the rest of the items for this first portal!", delegate {
                                CloseHighlightItems();
                                PlayerPrefs.SetInt("tutorial_completed", 100);
                                mCargoHighlightCallback = null;
                                mCripplingOverlay.gameObject.SetActive(false);
                            }, 0f, Nate.Instance.CurrentNate.Icon);
                        });
                    }, 0f, Nate.Instance.CurrentNate.Icon);
                }, 0f, Nate.Instance.CurrentNate.Icon);
            }); 
        }, 0f, Nate.Instance.CurrentNate.Icon);
    }

    /// <summary>
    /// Recolours and rewires one button per level in LevelManager.CurrentLevels; the container
    /// needs at least that many children. Completed levels show their best rating (3 yellow, 2
    /// grey, else the dark colour), uncompleted available ones the selected or highlight colour,
    /// and the rest the normal colour. Boss levels show the skull until completed, when every level
    /// shows its coloured icon. A button is clickable when its level is available or selected, and
    /// a click inspects that level.
    /// </summary>
    public void SetupCargoModal() {
        Level[] currentCargo = LevelManager.Instance.CurrentLevels;
        

        for (int i = 0; i < currentCargo.Length; ++i) {
            Level currentLevel = currentCargo[i];
            Button inspecter = mCargoModalButtonContainer.GetChild(i).FindChild("Fill").GetComponent<Button>();
            
            // Get colors
            ColorBlock normalColor = inspecter.colors;
            normalColor.normalColor = new Color(0.5843137254901961f, 0.2235294117647059f, 0.0784313725490196f);
            normalColor.highlightedColor = new Color( 0.8509803921568627f, 0.3254901960784314f, 0.11764705882352941f);

            ColorBlock selectedColor = inspecter.colors;
            selectedColor.normalColor = new Color(0.84705882352941f, 0.92549019607843f, 0.54117647058824f);
            selectedColor.highlightedColor = new Color(0.84705882352941f, 0.92549019607843f, 0.54117647058824f);

            ColorBlock masteredColor = inspecter.colors;
            masteredColor.normalColor = new Color(0.21960784313725f, 0.06274509803922f, 0.0f);
            masteredColor.highlightedColor = new Color(0.41568627450980f, 0.11764705882353f, 0.03921568627451f);

            bool thisIsSelectedLevel = currentLevel == mCargoSelectedLevel;

            // If not completed and locked, just put it in the grey state
            mCargoModalButtonContainer.GetChild(i).GetComponent<Image>().color = normalColor.normalColor;

            if (currentLevel.Completed) {
                mCargoModalButtonContainer.GetChild(i).GetComponent<Image>().color = (currentLevel.BestStarRating == 3) ? Color.yellow :
                                                                                      (currentLevel.BestStarRating == 2) ? Color.grey : masteredColor.normalColor;
            }

            if (!currentLevel.Completed && currentLevel.Available) {
                mCargoModalButtonContainer.GetChild(i).GetComponent<Image>().color = (thisIsSelectedLevel) ? selectedColor.normalColor : normalColor.highlightedColor;
            }

            mCargoModalButtonContainer.GetChild(i).FindChild("Fill").GetComponent<Image>().color = (thisIsSelectedLevel) ? selectedColor.normalColor : normalColor.highlightedColor;

            if (currentLevel.Data.BossSpawn != null) {
                mCargoModalButtonContainer.GetChild(i).FindChild("Fill/Icon").GetComponent<Image>().overrideSprite = mBossSkull;
            }
            if (currentLevel.Data.BossSpawn == null || currentLevel.Completed) {
                mCargoModalButtonContainer.GetChild(i).FindChild("Fill/Icon").GetComponent<Image>().overrideSprite = (currentLevel.Completed) ? currentLevel.Data.IconColored : currentLevel.Data.Icon;
            }
            inspecter.interactable = (thisIsSelectedLevel || currentLevel.Available);
            
            inspecter.onClick.RemoveAllListeners();
            // currentLevel is declared inside the loop, so each listener captures its own level.
            inspecter.onClick.AddListener(delegate {
                SetCurrentCargoInspect(currentLevel);
            });
        }
    }

    /// <summary>
    /// Stores aCallback for CloseHighlightCargo and fades the highlight in over 0.25 s before the
    /// tap hint appears.
    /// </summary>
    public void HighlightCargo(Action aCallback) {
        mCargoHighlightCallback = aCallback;
        CanvasGroup highlight = transform.FindChild("BayPanel/CargoHighlight").GetComponent<CanvasGroup>();
        highlight.alpha = 0f;
        highlight.gameObject.SetActive(true);
        Juice.Instance.FadeGroup(highlight, 0.25f, 1f, true, delegate {
            transform.FindChild("BayPanel/CargoHighlight/Tap").gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Runs the stored callback before hiding the highlight and opening the cargo modal; the
    /// callback is kept, so a later close runs it again.
    /// </summary>
    public void CloseHighlightCargo() {
        if (mCargoHighlightCallback != null) {
            mCargoHighlightCallback();
        }
        transform.FindChild("BayPanel/CargoHighlight/Tap").gameObject.SetActive(false);
        CanvasGroup highlight = transform.FindChild("BayPanel/CargoHighlight").GetComponent<CanvasGroup>();
        highlight.gameObject.SetActive(false);
        OpenBayModal(ModalWindows.Cargo);
    }

    /// <summary>
    /// Disables the cargo modal's exit until Launch is pressed, which re-enables it and hides the
    /// blinking lines; each call adds one more listener to Launch.
    /// </summary>
    public void HighlightCargoLaunch() {
        Animator cargoLaunchBlink = mCargoModal.transform.FindChild("Frame/Launch/Lines").GetComponent<Animator>();
        cargoLaunchBlink.gameObject.SetActive(true);
        mCargoModal.transform.FindChild("Exit").GetComponentInChildren<Button>().enabled = false;
        mCargoModal.transform.FindChild("Frame/Launch/").GetComponentInChildren<Button>().onClick.AddListener(delegate {
            mCargoModal.transform.FindChild("Exit").GetComponentInChildren<Button>().enabled = true;
            cargoLaunchBlink.gameObject.SetActive(false);
        });
    }
    #endregion

    #region Shop 
    /// <summary>
    /// Stores aCallback for CloseHighlightItems and fades the item highlight in over 0.25 s before
    /// its tap hint appears.
    /// </summary>
    public void HighlightItems(Action aCallback) {
        mHighlightItemsCallback = aCallback;
        CanvasGroup highlight = transform.FindChild("BayPanel/ItemHighlight").GetComponent<CanvasGroup>();
        highlight.alpha = 0f;
        highlight.gameObject.SetActive(true);
        Juice.Instance.FadeGroup(highlight, 0.25f, 1f, true, delegate {
            transform.FindChild("BayPanel/ItemHighlight/Tap").gameObject.SetActive(true);
        });
    }

    public void HighlightItemUpgrades() {
        GameObject overlay = transform.FindChild("BayPanel/Shop Modal/Frame/UpgradeHighlight").gameObject;
        overlay.SetActive(true);
    }

    public void CloseHighlightItemUpgrades() {
        GameObject overlay = transform.FindChild("BayPanel/Shop Modal/Frame/UpgradeHighlight").gameObject;
        overlay.SetActive(false);
    }

    /// <summary>
    /// The overlay is hidden before the callback runs, and the callback is cleared afterwards so it
    /// fires once.
    /// </summary>
    public void CloseHighlightItems() {
        transform.FindChild("BayPanel/ItemHighlight").gameObject.SetActive(false);
        if (mHighlightItemsCallback != null) {
            mHighlightItemsCallback();
        }
        mHighlightItemsCallback = null;
        transform.FindChild("BayPanel/ItemHighlight/Tap").gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets all three tabs to unselected (body hidden, overlay and line shown), restores the
    /// sibling order Trucks, Attachments, Shotguns, then moves the chosen tab's group to index 2,
    /// the last of the three, so it draws on top with its body shown and no line or overlay.
    /// </summary>
    private void RearrangeTabs(Button aTab) {
        mShopTab1.transform.parent.FindChild("Body").gameObject.SetActive(false);
        mShopTab2.transform.parent.FindChild("Body").gameObject.SetActive(false);
        mShopTab3.transform.parent.FindChild("Body").gameObject.SetActive(false);
        mShopTab1.transform.FindChild("Overlay").gameObject.SetActive(true);
        mShopTab2.transform.FindChild("Overlay").gameObject.SetActive(true);
        mShopTab3.transform.FindChild("Overlay").gameObject.SetActive(true);
        mShopTab1.transform.parent.FindChild("Line").gameObject.SetActive(true);
        mShopTab2.transform.parent.FindChild("Line").gameObject.SetActive(true);
        mShopTab3.transform.parent.FindChild("Line").gameObject.SetActive(true);
        mShopTab3.transform.parent.SetSiblingIndex(0);
        mShopTab2.transform.parent.SetSiblingIndex(1);
        mShopTab1.transform.parent.SetSiblingIndex(2);
        aTab.transform.parent.SetSiblingIndex(2);
        aTab.transform.parent.FindChild("Body").gameObject.SetActive(true);
        aTab.transform.parent.FindChild("Line").gameObject.SetActive(false);    
        aTab.transform.FindChild("Overlay").gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds or refreshes the shop grid. With aResetItems every earlier clone is destroyed and one
    /// clone of each frame's child 0 is made per item; without it the existing clones are reused by
    /// position, so items must come back in the same order and number as the last full build. Items
    /// are ordered shotguns, attachments, perks, then trucks by name, and perks go to the second
    /// attachment slot. Each click handler re-selects and calls this method with false to repaint.
    /// </summary>
    private void SetupShopModal(bool aResetItems = true) {
        // Get and order Shop items
        List<Item> itemsToSetup = new List<Item>();
        itemsToSetup.AddRange(Shop.Instance.GetItems(ItemType.Shotgun));
        itemsToSetup.AddRange(Shop.Instance.GetItems(ItemType.Attachment));
        itemsToSetup.AddRange(Shop.Instance.GetItems(ItemType.Perk));
        itemsToSetup.AddRange(Shop.Instance.GetItems(ItemType.Truck).OrderBy(item => item.Data.Name));

        // Local copy of data parents
        Transform shotgunFrame = mShopModal.transform.FindChild("Frame/Items Container/Shotguns/Body/Inside/ItemGrid/Items");
        Transform attachmentFrame = mShopModal.transform.FindChild("Frame/Items Container/Attachments/Body/Inside/Slot 1/Items");
        Transform attachmentFrame2 = mShopModal.transform.FindChild("Frame/Items Container/Attachments/Body/Inside/Slot 2/Items");
        Transform truckFrame = mShopModal.transform.FindChild("Frame/Items Container/Trucks/Body/Inside/ItemGrid/Items");
        Transform[] allItemTemplates = new Transform[]{
            shotgunFrame,
            attachmentFrame,
            attachmentFrame2,
            truckFrame
        };
        if (aResetItems) {
            for (int i = 0; i < allItemTemplates.Length; ++i) {
                for (int j = 1; j < allItemTemplates[i].childCount; ++j) {
                    Destroy(allItemTemplates[i].GetChild(j).gameObject);
                    allItemTemplates[i].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        // If there is no selected item, select the first in the list
        if (selectedItem == null) {
            // An empty item list would make this index throw.
            selectedItem = itemsToSetup[0];
        }

        // Cycle through items
        int shotgunCount = 0, attachmentCount = 0, perkCount = 0, truckCount = 0;
        for (int i = 0; i < itemsToSetup.Count; ++i) {
            // Per-type counts start at 1 because child 0 of each frame is the hidden template, so
            // the second shotgun reuses child 2.
            int itemIndex = 0;
            Item currentItem = itemsToSetup[i];
            GameObject clonedItem;
            Transform currentParent;
            switch (currentItem.Data.Type) {
                case ItemType.Shotgun:
                    ++shotgunCount;
                    itemIndex = shotgunCount;
                    currentParent = shotgunFrame;
                    break;
                case ItemType.Attachment:
                    ++attachmentCount;
                    itemIndex = attachmentCount;
                    currentParent = attachmentFrame;
                    break;
                case ItemType.Perk:
                    ++perkCount;
                    itemIndex = perkCount;
                    currentParent = attachmentFrame2;
                    break;
                case ItemType.Truck:
                    ++truckCount;
                    itemIndex = truckCount;
                    currentParent = truckFrame;       
                    break;
                default:
                    currentParent = shotgunFrame;
                    break;
            }
            // Get the our new item frame

            if (aResetItems) {
                clonedItem = Instantiate(currentParent.GetChild(0).gameObject);
                clonedItem.transform.SetParent(currentParent);
                clonedItem.transform.localScale = Vector3.one;
                clonedItem.SetActive(true);
            } else {
                clonedItem = currentParent.GetChild(itemIndex).gameObject;
            }
            // Set item icon
            clonedItem.transform.GetChild(0).GetComponent<Image>().overrideSprite = currentItem.Data.Icon;
            // Equipped slect button
            clonedItem.transform.GetChild(1).gameObject.SetActive((Player.Instance.PlayerData.CurrentItems[currentItem.Data.Type] == currentItem));
            // Make sure we have a button
            Button itemButton = clonedItem.GetComponent<Button>();

            // Color Stuffs
            ColorBlock cb = itemButton.colors;
            // normalColor is then overwritten with highlightedColor, so unaffordable and
            // buyable-but-unowned items share the same dark translucent tint; the unaffordable one
            // differs by its half-alpha icon.
            cb.normalColor = new Color(223f / 255f, 63f / 255f, 0, 1f);
            cb.highlightedColor = new Color(0, 0, 0, 0.6f);
            cb.pressedColor = new Color(171f / 255f, 241f / 255f, 1f, 1f);
            cb.normalColor = cb.highlightedColor;

            // If this is the selected item - highlight it
            itemButton.transform.FindChild("Locked").gameObject.SetActive(false);
            itemButton.transform.FindChild("Icon").gameObject.SetActive(true);
            itemButton.transform.FindChild("Icon").GetComponent<CanvasGroup>().alpha = 1f;
            itemButton.transform.FindChild("Equiped").gameObject.SetActive((Player.Instance.PlayerData.CurrentItems[currentItem.Data.Type] == currentItem));
            itemButton.onClick.RemoveAllListeners();
            // Clicking the item that is already selected tries to equip it, through
            // SetShopModalItem with aEquipIfCan, instead of just selecting it.
            if (selectedItem == currentItem) {
                itemButton.GetComponent<Image>().color = cb.pressedColor;
                itemButton.onClick.AddListener(delegate {
                    SetShopModalItem(currentItem, true);
                    SetupShopModal(false);
                });
            } else if (!Player.Instance.PlayerData.OwnsItem(currentItem) && !Shop.Instance.CanBuyItem(currentItem)) {
                // Black out the button cause thats lame
                itemButton.GetComponent<Image>().color = cb.normalColor;
                itemButton.transform.FindChild("Icon").GetComponent<CanvasGroup>().alpha = 0.5f;
                itemButton.onClick.AddListener(delegate {
                    SFX.Instance.PlaySound(SFXTypes.ItemSelect);
                    SetShopModalItem(currentItem, false);
                    selectedItem = currentItem;
                    SetupShopModal(false);
                });
            } else {
                if (Player.Instance.PlayerData.OwnsItem(currentItem)) {
                    itemButton.GetComponent<Image>().color = new Color(66f / 255f, 146f / 255f, 203f / 255f, 1f);
                } else {
                    itemButton.GetComponent<Image>().color = cb.highlightedColor;
                }
                itemButton.onClick.AddListener(delegate {
                    SFX.Instance.PlaySound(SFXTypes.ItemSelect);
                    SetShopModalItem(currentItem, false);
                    selectedItem = currentItem;
                    SetupShopModal(false);
                });
            }

            // Set the main frame
            SetShopModalItem(selectedItem);
            CloseShopModalItemUpgradeModal();
        }

        // Sets the tab locations
        mShopTab1.onClick.RemoveAllListeners();
        mShopTab2.onClick.RemoveAllListeners();
        mShopTab3.onClick.RemoveAllListeners();
        mShopTab1.onClick.AddListener(delegate {
            SFX.Instance.PlaySound(SFXTypes.TabSelect);
            SetShopModalItem(Shop.Instance.GetItems(ItemType.Shotgun)[0]);
            selectedItem = Shop.Instance.GetItems(ItemType.Shotgun)[0];
            SetupShopModal(false);
        });
        mShopTab2.onClick.AddListener(delegate {
            SFX.Instance.PlaySound(SFXTypes.TabSelect);
            SetShopModalItem(Shop.Instance.GetItems(ItemType.Attachment)[0]);
            selectedItem = Shop.Instance.GetItems(ItemType.Attachment)[0];
            SetupShopModal(false);
        });

        mShopTab3.onClick.AddListener(delegate {
            SFX.Instance.PlaySound(SFXTypes.TabSelect);
            SetShopModalItem(Shop.Instance.GetItems(ItemType.Truck)[0]);
            selectedItem = Shop.Instance.GetItems(ItemType.Truck)[0];
            SetupShopModal(false);
        });
    }

    /// <summary>
    /// Shows aItem in the info panel and wires its Buy/Equip button. Trucks select the third tab,
    /// shotguns the first, and attachments and perks the second. Ownership is read once here and
    /// captured by the button listener; the listener's SetupShopModal(false) repaint calls this
    /// again, which refreshes it.
    /// </summary>
    private void SetShopModalItem(Item aItem, bool aEquipIfCan = false) {
        // Set the tab based on the item you selected
        if (aItem.Data.Type == ItemType.Truck) {
            RearrangeTabs(mShopTab3);
        }else if (aItem.Data.Type == ItemType.Shotgun) {
            RearrangeTabs(mShopTab1);
        } else {
            RearrangeTabs(mShopTab2);
        }
        // Shop item info panel
        Text itemName = mShopModal.transform.FindChild("Frame/Info/NameBG_Brown/NameBG/Name").GetComponent<Text>();
        Text itemDescription = mShopModal.transform.FindChild("Frame/Info/Description").GetComponent<Text>();
        Text itemCost = mShopModal.transform.FindChild("Frame/Info/Cost").GetComponent<Text>();
        Text itemButton = mShopModal.transform.FindChild("Frame/Info/ButtonBG/Button/Text").GetComponent<Text>();
        Image itemIcon = mShopModal.transform.FindChild("Frame/Info/Icon").GetComponent<Image>();
        Button realItemButton = mShopModal.transform.FindChild("Frame/Info/ButtonBG/Button").GetComponent<Button>();
        Transform upgradeFrame = mShopModal.transform.FindChild("Frame/Info/NameBG_Brown/NameBG/Upgrades");

        bool playerOwnsItem = Player.Instance.PlayerData.OwnsItem(aItem);

        // Setup item panel
        itemName.text = aItem.Data.Name;
        itemDescription.text = aItem.Data.Description;
        itemCost.text = (playerOwnsItem) ? "Owned" : "$" + aItem.Data.Cost;
        itemIcon.overrideSprite = aItem.Data.Icon;
        itemButton.text = (playerOwnsItem) ? "Equip" : "Buy";

        // Check item state
        if (playerOwnsItem) {
            if (Player.Instance.PlayerData.CurrentItems[aItem.Data.Type] == aItem) {
                itemButton.text = "Equipped";
                realItemButton.interactable = false;
            } else {
                itemButton.text = "Equip";
                realItemButton.interactable = true;
            }
        } else if (!Shop.Instance.CanBuyItem(aItem)) {
            itemButton.text = "Buy";
            itemCost.color = Color.red;
            realItemButton.interactable = true;
        } else {
            itemCost.color = new Color(13f / 255f, 107f / 255f, 0f);
            itemButton.text = "Buy";
            realItemButton.interactable = true;
        }

        if(playerOwnsItem) {
            itemCost.color = new Color(13f / 255f, 107f / 255f, 0f);
        }

        // Insta-equip from decal
        if (aEquipIfCan && playerOwnsItem) {
            Player.Instance.PlayerData.EquipItem(aItem);
            SFX.Instance.PlaySound(SFXTypes.ItemEquip);
        }

        // Setup buying/equipping
        realItemButton.onClick.RemoveAllListeners();
        realItemButton.onClick.AddListener(delegate {
            if (playerOwnsItem) {
                // Equip item and refresh
                Player.Instance.PlayerData.EquipItem(aItem);
                SFX.Instance.PlaySound(SFXTypes.ItemEquip);
                
            } else if (Shop.Instance.CanBuyItem(aItem)) {
                // Purchase item and refresh
                Shop.Instance.BuyItem(aItem);
                SFX.Instance.PlaySound(SFXTypes.PurchaseItem);
                ShowMessage(aItem.Data.Name + " Bought!");
                
            } else {
                SFX.Instance.PlaySound(SFXTypes.ItemLocked);
            }
            SetupShopModal(false);
        });

        // Set upgrade icons
        if (aItem.Data.UpgradeValues != null)
        {
            upgradeFrame.GetChild(0).gameObject.SetActive(aItem.Data.UpgradeValues.Length > 0);
            upgradeFrame.GetChild(1).gameObject.SetActive(aItem.Data.UpgradeValues.Length > 1);
            upgradeFrame.GetChild(2).gameObject.SetActive(aItem.Data.UpgradeValues.Length > 2);   
        }

        for (int i = 0; i < upgradeFrame.childCount; ++i) {

            if (aItem.Data.UpgradeValues == null)
                break;

            if (aItem.Data.UpgradeValues.Length > i) {
                // Child 1 of each slot is the upgrade button and its child 0 the lock mark, shown
                // while the upgrade is not in UpgradesUnlocked.
                Transform currentChild = upgradeFrame.GetChild(i).GetChild(1);
                UpgradeValues currentData = aItem.Data.UpgradeValues[i];

                currentChild.GetComponent<Image>().overrideSprite = currentData.Icon;
                currentChild.GetComponent<Button>().onClick.RemoveAllListeners();

                // Only an owned item's upgrades open the purchase window; its callback hides the
                // lock and plays the upgrade sound after a successful buy.
                if (playerOwnsItem) {
                    currentChild.GetComponent<Button>().interactable = true;
                    currentChild.GetComponent<Button>().onClick.AddListener(delegate {
                        OpenShopModalItemUpgradeModal(aItem, currentData, delegate {
                            currentChild.GetChild(0).gameObject.SetActive(!aItem.UpgradesUnlocked.Contains(currentData));
                            SFX.Instance.PlaySound(SFXTypes.UpgradeItem);
                        });
                    });
                } else {
                    currentChild.GetComponent<Button>().interactable = false;
                }

                currentChild.GetChild(0).gameObject.SetActive(!aItem.UpgradesUnlocked.Contains(currentData));
            }
        }
    }

    /// <summary>
    /// Fills the upgrade window; an unlocked upgrade reads Unlocked and gets no buy listener. An
    /// unaffordable one is tinted red but stays clickable. A successful BuyUpgrade reopens the
    /// window without the callback, which redraws it as Unlocked, then runs aOnBuyCallback; a
    /// failed one plays the locked sound.
    /// </summary>
    private void OpenShopModalItemUpgradeModal(Item aItem, UpgradeValues aData, Action aOnBuyCallback = null) {
        Transform window = mShopModalItemUpgradeModal.FindChild("WindowBG/Window");
        window.FindChild("Title").GetComponent<Text>().text = aData.Name;
        window.FindChild("Description").GetComponent<Text>().text = aData.Description;
        window.FindChild("IconBG/Icon").GetComponent<Image>().overrideSprite = aData.Icon;
        window.FindChild("BuyBG/Buy/Text").GetComponent<Text>().text = (aItem.UpgradesUnlocked.Contains(aData)) ? "Unlocked" : "$" + aData.Cost;
        window.FindChild("BuyBG/Buy").GetComponent<Image>().color = new Color(49f / 255f, 109f / 255f, 0f, 1f);
        window.FindChild("BuyBG/Buy").GetComponent<Button>().onClick.RemoveAllListeners();

        if (!aItem.UpgradesUnlocked.Contains(aData)) {
            window.FindChild("BuyBG/Buy").GetComponent<Button>().interactable = true;
            if (!Shop.Instance.CanBuyUpgrade(aItem, aData)) {
                window.FindChild("BuyBG/Buy").GetComponent<Image>().color = new Color(124f / 255f, 0f, 0f, 1);
            }
            window.FindChild("BuyBG/Buy").GetComponent<Button>().onClick.AddListener(delegate {
                if (Shop.Instance.BuyUpgrade(aItem, aData)) {
                    OpenShopModalItemUpgradeModal(aItem, aData);
                    if (aOnBuyCallback != null) {
                        aOnBuyCallback();
                    }
                } else {
                    SFX.Instance.PlaySound(SFXTypes.ItemLocked);
                }
            });
        }
        mShopModalItemUpgradeModal.gameObject.SetActive(true);
    }

    public void CloseShopModalItemUpgradeModal() {
        mShopModalItemUpgradeModal.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only filled slots are updated; an empty slot keeps whatever sprite and colour it had.
    /// </summary>
    public void SetupLoadoutItems() {
        // Setup current items
        if (Player.Instance.PlayerData.CurrentItems[ItemType.Shotgun] != null) {
            mLoadoutIcons.FindChild("Shotgun/Icon").GetComponent<Image>().overrideSprite = Player.Instance.PlayerData.CurrentItems[ItemType.Shotgun].Data.IconColored;
            mLoadoutIcons.FindChild("Shotgun/Icon").GetComponent<Image>().color = Color.white;
        }

        if (Player.Instance.PlayerData.CurrentItems[ItemType.Attachment] != null) {
            mLoadoutIcons.FindChild("Attachment/Icon").GetComponent<Image>().overrideSprite = Player.Instance.PlayerData.CurrentItems[ItemType.Attachment].Data.IconColored;
            mLoadoutIcons.FindChild("Attachment/Icon").GetComponent<Image>().color = Color.white;
        }

        if (Player.Instance.PlayerData.CurrentItems[ItemType.Perk] != null) {
            mLoadoutIcons.FindChild("Perk/Icon").GetComponent<Image>().overrideSprite = Player.Instance.PlayerData.CurrentItems[ItemType.Perk].Data.IconColored;
            mLoadoutIcons.FindChild("Perk/Icon").GetComponent<Image>().color = Color.white;
        }

        if (Player.Instance.PlayerData.CurrentItems[ItemType.Truck] != null) {
            mLoadoutIcons.FindChild("Truck/Icon").GetComponent<Image>().overrideSprite = Player.Instance.PlayerData.CurrentItems[ItemType.Truck].Data.IconColored;
            mLoadoutIcons.FindChild("Truck/Icon").GetComponent<Image>().color = Color.white;
        }
    }
    #endregion

    #region Map
    /// <summary>
    /// Draws the three-area map from LevelManager.Environments, which needs at least three entries,
    /// against the first three children of Map. The arrow gets the trigger Move plus the current
    /// environment's name a tick later, so an environment named 2 fires Move2. Path dots brighten
    /// when Environments[1] and [2] are unlocked. The current area is full white with no listener,
    /// other unlocked areas are grey and switch environment on click, and locked ones are
    /// transparent and show a message.
    /// </summary>
    public void SetupMapModal() {
        if(LevelManager.Instance.CurrentEnvironment == null)
            // These groups don't exist before the game has setup initial save state
            return;

        Transform mapParts = mMapModal.transform.Find("Map");
        Animator anim = mMapModal.transform.FindChild("Map/YouAreHereArrow").GetComponentInChildren<Animator>();
        string moveString = "Move" + LevelManager.Instance.CurrentEnvironment.Data.name;

        Juice.Instance.Delay(0.01f, delegate {
            anim.SetTrigger(moveString);
        });
        Image leftDots = mMapModal.transform.FindChild("Dots_Left").GetComponent<Image>();
        Image rightDots = mMapModal.transform.FindChild("Dots_Right").GetComponent<Image>();
        if (LevelManager.Instance.Environments[1].Unlocked) {
            leftDots.color = Color.white;
        }
        if (LevelManager.Instance.Environments[2].Unlocked) {
            rightDots.color = Color.white;
        }
        for (int i = 0; i < 3; ++i) {
            int index = i;
            Transform currentEnvironment = mapParts.GetChild(i);
            Button currentButton = currentEnvironment.GetComponent<Button>();
            currentButton.onClick.RemoveAllListeners();
            ZALBEVIO.Environment targetEnvironment = LevelManager.Instance.Environments[index];
            if (targetEnvironment == LevelManager.Instance.CurrentEnvironment) {
                currentEnvironment.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            } else if (LevelManager.Instance.Environments[index].Unlocked) {
                currentEnvironment.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                currentButton.onClick.AddListener(delegate {
                    // After switching, the suggestion highlight is closed if a map callback is
                    // set, the first playable level there is inspected and made current, and the
                    // map is redrawn for the new area.
                    LevelManager.Instance.ChangeEnvironment(targetEnvironment);
                    if (mMapCallback != null) {
                        CloseHighlightMapSuggestion();
                    }
                    SetCurrentCargoInspect(LevelManager.Instance.GetNextLevel(), true);
                    SetupMapModal();
                });
            } else {
                currentEnvironment.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                currentButton.onClick.AddListener(delegate {
                    ShowMessage("You haven't opened the portal to this galaxy yet!");
                });
            }
        }
    }

    /// <summary>
    /// Stores aCallback, which CloseHighlightMapOverlay runs before hiding the highlight; the
    /// callback is not cleared afterwards.
    /// </summary>
    public void HighlightMapOverlay(Action aCallback) {
        CanvasGroup highlight = transform.FindChild("BayPanel/MapHighlight").GetComponent<CanvasGroup>();
        highlight.alpha = 0f;
        highlight.gameObject.SetActive(true);
        Juice.Instance.FadeGroup(highlight, 0.25f, 1f, true, delegate {
            transform.FindChild("BayPanel/MapHighlight/Tap").gameObject.SetActive(true);
        });
        mMapOverlayCallback = aCallback;
    }

    public void CloseHighlightMapOverlay() {
        if (mMapOverlayCallback != null) {
            mMapOverlayCallback();
        }
        transform.FindChild("BayPanel/MapHighlight/Tap").gameObject.SetActive(false);
        transform.FindChild("BayPanel/MapHighlight").gameObject.SetActive(false);
    }

    /// <summary>
    /// The callback and the Continue button are both set only after 1 s, while the highlight
    /// animation starts at once.
    /// </summary>
    public void HighlightMapSection(Action aCallback = null) {
        Juice.Instance.Delay(1f, delegate {
            mMapCallback = aCallback;
            mMapModal.transform.FindChild("Continue").gameObject.SetActive(true);
        });
        Animator highlighter = mMapModal.transform.FindChild("Highlight").GetComponent<Animator>();
        highlighter.enabled = true;
        highlighter.gameObject.SetActive(true);
    }

    public void CloseHighlightMapSection() {
        Animator highlighter = mMapModal.transform.FindChild("Highlight").GetComponent<Animator>();
        highlighter.enabled = false;
        mMapModal.transform.FindChild("Continue").gameObject.SetActive(false);
        OpenBayModal(ModalWindows.None);
        if (mMapCallback != null) {
            mMapCallback();
        }
    }

    /// <summary>
    /// Picks the highlight for the area after the current one: an environment named 1 shows
    /// HighlightSecondArea, any other HighlightThirdArea.
    /// </summary>
    public void HighlightMapSuggestion(Action aCallback = null) {
        string targetEnvironment = (LevelManager.Instance.CurrentEnvironment.Data.name == "1") ? "HighlightSecondArea" : "HighlightThirdArea";
        mMapCallback = aCallback;
        mMapModal.transform.FindChild(targetEnvironment).gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs after ChangeEnvironment, so it tests the new environment: moving from 1 to 2 closes
    /// HighlightSecondArea, and from 2 onward HighlightThirdArea. The callback runs once and is
    /// cleared.
    /// </summary>
    public void CloseHighlightMapSuggestion() {
        string targetEnvironment = (LevelManager.Instance.CurrentEnvironment.Data.name == "2") ? "HighlightSecondArea" : "HighlightThirdArea";
        Animator highlighter = mMapModal.transform.FindChild(targetEnvironment).GetComponent<Animator>();
        highlighter.gameObject.SetActive(false);
        if (mMapCallback != null) {
            mMapCallback();
        }
        mMapCallback = null;
    }
    #endregion
    #region Nate stuff
    public void NateSpeak() {
        Nate.Instance.Interact();
    }
   
    public void NateHappy() {
        Nate.Instance.Happy();
    }

    public void NateSad() {
        Nate.Instance.Sad();
    }
    /// <summary>
    /// Does nothing during the tutorial or when Nate.Instance is missing.
    /// </summary>
    public void NateQuote() {
        if (!Tutorial.Instance.InTutorial && Nate.Instance) {
            mBayPanel.transform.FindChild("NateQuote").GetComponentInChildren<Text>().text = Nate.Instance.GetQuote();
            OpenNateQuote();
        }
    }
    public void OpenNateQuote() {
        mBayPanel.transform.FindChild("NateQuote").GetComponent<Animator>().SetTrigger("Open");
    }

    public void CloseNateQuote() {
        mBayPanel.transform.FindChild("NateQuote").GetComponent<Animator>().SetTrigger("Close");
    }
    #endregion
    #endregion
    #endregion
    #region General
    /// <summary>
    /// The modal backdrop button closes modals only once the tutorial value is 100. The rest runs
    /// when the bay fade-in ends: a current level is chosen if none is set, the bay header and
    /// loadout are refreshed, the run's cargo is cleared, background scrolling is stopped and
    /// reset, and the bay music starts.
    /// </summary>
    public void OpenBay(bool aSmooth = true) {
        mBayPanel.transform.FindChild("Modal BG").GetComponent<Button>().enabled = (PlayerPrefs.GetInt("tutorial_completed") == 100);
        ToggleMenu(Menus.Bay, aSmooth, delegate {
            if(LevelManager.Instance.CurrentLevel == null){
                LevelManager.Instance.CurrentLevel = LevelManager.Instance.GetNextLevel();

            }

            SetupBayCargoData();
            SetupLoadoutItems();

            Player.Instance.PlayerData.CurrentCargo = null;
            if(BGScrolling.Instance != null){
                BGScrolling.Instance.ActiveScrolling = false;
                BGScrolling.Instance.ResetSpeed(1f,true);
            }
            Music.Instance.SwitchMusic(MusicAreas.Bay);
        });
    }

    /// <summary>
    /// Copies the current level's coloured icon and cargo name into the bay header;
    /// LevelManager.CurrentLevel must be set.
    /// </summary>
    public void SetupBayCargoData(){
        mCurrentLevelIcon.overrideSprite = LevelManager.Instance.CurrentLevel.Data.IconColored;
        mCurrentLevelName.text = LevelManager.Instance.CurrentLevel.Data.CargoName;
    }

    // For use with Unity Button component
    public void OpenBayModalHUD(int aModalWindow) {
        // Int entry point for UI buttons, cast to ModalWindows: 0 None, 1 Shop, 2 Cargo, 3 Map, 4
        // Stats. Closing with 0 calls NateSpeak and, once per level, shows the warning for an
        // uncompleted boss level; BossWarned is set only when warning text exists. The selected
        // shop item is cleared afterwards, so the next shop opening starts on the first item.
        if ((ModalWindows)aModalWindow == ModalWindows.None) {
            // Executed when user closes a Modal
            NateSpeak();
            if (!LevelManager.Instance.CurrentLevel.Completed && 
                !LevelManager.Instance.CurrentLevel.BossWarned && 
                LevelManager.Instance.CurrentLevel.Data.BossSpawn != null) {
                if(LevelManager.Instance.CurrentLevel.Data.WarningText.Length == 0)
                    Debug.LogWarning("Warning text not set for level " + LevelManager.Instance.CurrentLevel.Data.name);
                else{
                    ShowInGameDialog("Nate", LevelManager.Instance.CurrentLevel.Data.WarningText, delegate {
                    }, 0f, Nate.Instance.CurrentNate.Icon);
                LevelManager.Instance.CurrentLevel.BossWarned = true;
                }
                
            }
        }
        OpenBayModal((ModalWindows)aModalWindow);
        selectedItem = null;
    }

    /// <summary>
    /// 1 opens shotguns; 2 and 3 share the attachment tab, 2 selecting the first attachment and 3
    /// the first perk; any other value opens trucks. The chosen type needs at least one shop item.
    /// </summary>
    public void OpenShopToTab(int aTab) {
        RearrangeTabs((aTab == 1) ? mShopTab1 : (aTab == 2 || aTab == 3) ? mShopTab2 : mShopTab3);
        if (aTab == 1) {
            SetShopModalItem(Shop.Instance.GetItems(ItemType.Shotgun)[0]);
            selectedItem = Shop.Instance.GetItems(ItemType.Shotgun)[0];
        } else if (aTab == 2) {
            SetShopModalItem(Shop.Instance.GetItems(ItemType.Attachment)[0]);
            selectedItem = Shop.Instance.GetItems(ItemType.Attachment)[0];
        } else if (aTab == 3) {
            SetShopModalItem(Shop.Instance.GetItems(ItemType.Perk)[0]);
            selectedItem = Shop.Instance.GetItems(ItemType.Perk)[0];
        } else {
            SetShopModalItem(Shop.Instance.GetItems(ItemType.Truck)[0]);
            selectedItem = Shop.Instance.GetItems(ItemType.Truck)[0];
        }
        OpenBayModal(ModalWindows.Shop);
    }

    // Use enum to keep things a bit cleaner
    private void OpenBayModal(ModalWindows aModalWindow, bool aSmooth = true) {
        // Closes every open modal and opens the requested one; None also fades out the backdrop.
        // An open cargo modal is rebuilt before it fades, and the stats modal appears at once
        // without a fade, with the backdrop button disabled so tapping outside does not close the
        // results.
        mModalBGButton.enabled = true;
        if (mCargoModal.gameObject.activeSelf) {
            SetupCargoModal();
        }

        float time = (aSmooth) ? 0.15f : 0.001f; // Cannot be zero. Juice doesn't handle zero well
        if (mShopModal.gameObject.activeSelf) {
            Juice.Instance.FadeGroup(mShopModal, time, 0f, false, delegate {
                mShopModal.gameObject.SetActive(false);
            });
        }
        if (mStatsModal.gameObject.activeSelf) {
            Juice.Instance.FadeGroup(mStatsModal, time, 0f, false, delegate {
                mStatsModal.gameObject.SetActive(false);
            });
        }
        if (mCargoModal.gameObject.activeSelf) {
            Juice.Instance.FadeGroup(mCargoModal, time, 0f, false, delegate {
                mCargoModal.gameObject.SetActive(false);
            });
        }
        if (mMapModal.gameObject.activeSelf) {
            Juice.Instance.FadeGroup(mMapModal, time, 0f, false, delegate {
                mMapModal.gameObject.SetActive(false);
            });
        }
        if (aModalWindow == ModalWindows.None) {
            Juice.Instance.FadeGroup(mModalBGOverlay, time, 0f, false, delegate {
                mModalBGOverlay.gameObject.SetActive(false);
            });
            SFX.Instance.PlaySound(SFXTypes.ModalClose);
        } else {
            mModalBGOverlay.gameObject.SetActive(true);
            Juice.Instance.FadeGroup(mModalBGOverlay, time, 1f);
        }
        if (aModalWindow != ModalWindows.None) {
            SFX.Instance.PlaySound(SFXTypes.ModalOpen);
        }
        switch (aModalWindow) {
            case ModalWindows.None:
                break;
            case ModalWindows.Cargo:
                mCargoModal.gameObject.SetActive(true);
                // Inspecting the current level also makes it the selected one for the cargo
                // buttons.
                SetCurrentCargoInspect(LevelManager.Instance.CurrentLevel);
                Juice.Instance.FadeGroup(mCargoModal, time, 1f);
                break;
            case ModalWindows.Shop:
                mShopModal.gameObject.SetActive(true);
                SetupShopModal();
                Juice.Instance.FadeGroup(mShopModal, time, 1f);
                break;
            case ModalWindows.Stats:
                mModalBGButton.enabled = false;
                mStatsModal.gameObject.SetActive(true);
                mStatsModal.alpha = 1;
                break;
            case ModalWindows.Map:
                SetupMapModal();
                mMapModal.gameObject.SetActive(true);
                Juice.Instance.FadeGroup(mMapModal, time, 1f);
                break;
            default:
                Debug.LogWarning("Can't handle ModalWindow type " + aModalWindow);
                break;
        }
    }

    /// <summary>
    /// Restores normal time before loading, since the pause menu leaves timeScale at 0.
    /// </summary>
    public void MainMenu() {
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }
    #endregion

    #region Gameplay
    /// <summary>
    /// Cast from ints by OpenBayModalHUD, so this order fixes the numbers UI buttons send.
    /// </summary>
    public enum ModalWindows {
        None, Shop, Cargo, Map, Stats
    }

    /// <summary>
    /// Game clears the low-health overlay, hides the boss bar, shows the level's cargo icon, fills
    /// the cargo bar and sets the state to InGame at once; only when the bay is open is it faded
    /// out, the callback run and the bay disabled. Bay enables and fades the bay in, runs the
    /// callback and then sets the state to Bay.
    /// </summary>
    private void ToggleMenu(Menus aMenu, bool aSmooth = true, Action aCallback = null) {
        float time = (aSmooth) ? 0.3f : 0f;
        switch (aMenu) {
            case Menus.Game:
                mLowHealthOverlay.alpha = 0f;
                BossHealthToggle(false);
                CargoIcon = LevelManager.Instance.CurrentLevel.Data.IconColored;
                mCargoFill.value = 100f;
                if (mBayPanel.gameObject.activeSelf) {
                    GameManager.Instance.State = State.InGame;
                    Juice.Instance.FadeGroup(mBayPanel, time, 0f, false, delegate {
                        if (aCallback != null) {
                            aCallback();
                        }
                        mBayPanel.gameObject.SetActive(false);
                    });
                    mPausedPanel.gameObject.SetActive(false);
                } else {
                    GameManager.Instance.State = State.InGame;
                }
                break;
            case Menus.Bay:
                // Enable Bay
                mBayPanel.gameObject.SetActive(true);
                Juice.Instance.FadeGroup(mBayPanel, time, 1f, false, delegate {
                    if (aCallback != null) {
                        aCallback();
                    }
                    GameManager.Instance.State = State.Bay;
                });
                break;
        }
    }

    /// <summary>
    /// Ignored while already in game. Resets the run's collected coins, respawns the player, sets
    /// the item button and re-allows pausing before switching the HUD to the game view.
    /// </summary>
    public void StartLevel(bool aIntroGame = true) {
        if (GameManager.Instance.State == State.InGame) {
            // We're already in the game
            return;
        }

        Player.Instance.PlayerData.CurrentMoney = 0;
        Player.Instance.PlayerMovement.Respawn();
        SetInGameItems();
        CanPause = true;
        ToggleMenu(Menus.Game, true, delegate {
        });
    }

    /// <summary>
    /// OpenBay only starts its fade, so the results are built and paid out at once; the stats modal
    /// is then reset to hidden so OpenBayModal shows it fresh.
    /// </summary>
    public void CompleteLevel(bool aSuccess) {
        OpenBay();
        SetupStatsModal(aSuccess);
        CloseNateQuote();

        // Open a modal with your score and stuff
        mStatsModal.alpha = 0f;
        mStatsModal.gameObject.SetActive(false);
        OpenBayModal(ModalWindows.Stats);
    }

    /// <summary>
    /// Fills the cargo modal's info panel for aLevel and lights one star per rating point; with
    /// aSwitchCurrentLevel it makes the level current and selected before redrawing the level
    /// buttons.
    /// </summary>
    private void SetCurrentCargoInspect(Level aLevel, bool aSwitchCurrentLevel = true) {
        Transform modalInfo = mCargoModal.transform.FindChild("Frame/Info");
        modalInfo.FindChild("Icon").GetComponent<Image>().overrideSprite = (aLevel.Completed) ? aLevel.Data.IconColored : aLevel.Data.Icon;
        modalInfo.FindChild("TitleBG_Brown/TitleBG/Title").GetComponent<Text>().text = aLevel.Data.CargoName;
        modalInfo.FindChild("Description").GetComponent<Text>().text = aLevel.Data.Description;
        modalInfo.FindChild("Difficulty").GetComponent<Text>().text = aLevel.Data.Difficulty.ToString();
        modalInfo.FindChild("Length").GetComponent<Text>().text = aLevel.Data.Length.ToString();
        Transform starsParent = modalInfo.FindChild("TitleBG_Brown/TitleBG/Stars");
        starsParent.GetChild(0).GetChild(0).GetComponent<Image>().enabled = (aLevel.BestStarRating > 0) ? true : false;
        starsParent.GetChild(1).GetChild(0).GetComponent<Image>().enabled = (aLevel.BestStarRating > 1) ? true : false;
        starsParent.GetChild(2).GetChild(0).GetComponent<Image>().enabled = (aLevel.BestStarRating > 2) ? true : false;
        if (aSwitchCurrentLevel) {
            mCargoSelectedLevel = aLevel;
            LevelManager.Instance.CurrentLevel = aLevel;
            SetupBayCargoData();
        }
        SetupCargoModal();
    }

    public void LoadMainMenu() {
        SceneManager.LoadScene("Main Menu");
    }

    public void UpdateMoney(int aAmount) {
        mBayMoney.text = aAmount.ToString();
        mBayShopModalMoney.text = aAmount.ToString();
    }

    /// <summary>
    /// aPercent is 0..1 and the label rounds up, so 0.421 reads 43%.
    /// </summary>
    public void GameCompletion(float aPercent) {
        mCompletion.FindChild("ProgressFill").GetComponent<Image>().fillAmount = aPercent;
        mCompletion.FindChild("Text").GetComponent<Text>().text = "Game Completion: " + Mathf.CeilToInt(aPercent * 100f) + "%";
    }
    #endregion

    #region Other
    /// <summary>
    /// True while the bay panel is active, including during its fades in and out.
    /// </summary>
    public bool InBay {
        get { return mBayPanel.gameObject.activeSelf; }
    }

    public void DropdownHUD(LayoutElement aElement) {
        Dropdown(aElement);
    }

    /// <summary>
    /// Toggles a header-plus-dropdown element: a minHeight more than 5 above the header height
    /// counts as open and collapses to the header, otherwise it expands to header plus dropdown
    /// height; aCollapse forces collapse. Header 40, dropdown 100 and minHeight 40 expand to 140.
    /// </summary>
    private void Dropdown(LayoutElement aElement, bool aCollapse = false) {
        float headerHeight = aElement.transform.FindChild("Header").GetComponent<RectTransform>().sizeDelta[1];
        float maxHeight = headerHeight + aElement.transform.FindChild("Dropdown").GetComponent<RectTransform>().sizeDelta[1];
        float targetSize = (aElement.minHeight > headerHeight + 5f) ? headerHeight : maxHeight;
        if (aCollapse) {
            targetSize = headerHeight;
        }
        Juice.Instance.ResizeLayoutElement(aElement, targetSize, 0.4f, Juice.Instance.Exponential);
    }

    /// <summary>
    /// Refreshed from the health_warning option in SetSliders and UnPauseGame; the Cargo setter
    /// plays beeps only while it is true.
    /// </summary>
    private bool mHealthBeepEnabled = true;
    /// <summary>
    /// Checked by PauseGame; StartLevel sets it true again for each run.
    /// </summary>
    private bool mCanPause = true;
    /// <summary>
    /// Shows the text upper-cased at full alpha at once and arms HideMessage.
    /// </summary>
    public void ShowMessage(string aMessage, bool aLongMessage = false) {
     
        
        mMessageBox.gameObject.SetActive(true);
        mMessageBoxText.text = aMessage.ToUpper();
        mMessageBox.alpha = 1;        
        mMessageBoxReadyToClose = true;
    }

    /// <summary>
    /// Closes the box only when armed, then disarms it so repeated calls do nothing.
    /// </summary>
    public void HideMessage()
    {
        if (mMessageBoxReadyToClose)
        {
            mMessageBox.alpha = 0;
            mMessageBox.gameObject.SetActive(false);
            mMessageBoxReadyToClose = false;
            
        }
    }
    #endregion

    private bool mMessageBoxReadyToClose;
    private bool mIsShake;
    /// <summary>
    /// Ignored while a shake is running; the magnitude is clamped to 0.05..1.
    /// </summary>
    public void Shake(float aDuration = 0.2f, float aMagnitude = 0.2f) {
        if (mIsShake) {
            return;
        }
        mIsShake = true;
        StartCoroutine(CoShake(aDuration, Mathf.Clamp(aMagnitude, 0.05f, 1f)));
    }

    /// <summary>
    /// Offsets the camera randomly around the position it had at the start, keeping its z. Each
    /// frame the offset is up to aMagnitude per axis, scaled by timeScale and by a damper that
    /// stays 1 for the first 75% of the time, then falls linearly to 0, so at 87.5% it is 0.5.
    /// Elapsed uses Time.deltaTime, so at timeScale 0 the loop does not advance.
    /// </summary>
    private IEnumerator CoShake(float aDuration, float aMagnitude) {        
        float elapsed = 0.0f;
        Vector3 originalCamPos = Camera.main.transform.position;
        while (elapsed < aDuration) {
            elapsed += Time.deltaTime;
            
            float percentComplete = elapsed / aDuration;
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            float x = (UnityEngine.Random.value * 2.0f - 1.0f) * Time.timeScale;
            float y = (UnityEngine.Random.value * 2.0f - 1.0f) * Time.timeScale;
            x *= aMagnitude * damper;
            y *= aMagnitude * damper;
            x += originalCamPos.x;
            y += originalCamPos.y;

            Camera.main.transform.position = new Vector3(x, y, Camera.main.transform.position.z);
            
            yield return null;
        }
        mIsShake = false;
    }

    /// <summary>
    /// Only tints the button's Image; a colour equal to the default Color struct counts as not
    /// given, giving white when interactable and grey otherwise.
    /// </summary>
    public void ToggleButton(Button aButton, bool aInteractable, Color aColor = new Color()) {
        if (aInteractable) {
            aButton.GetComponent<Image>().color = (aColor != new Color()) ? aColor : Color.white;
        } else {
            aButton.GetComponent<Image>().color = (aColor != new Color()) ? aColor : Color.grey;
        }
    }

    #region Bezel Cargo Handling
    // Are we open or not?
    private bool mDebugOpen;
    private bool mSliding;
    /// <summary>
    /// Slides the debug panel and flips its arrow; while a 0.6 s slide is running further toggles
    /// are dropped, so mDebugOpen changes only once per slide. The panel tweens toward x 220 when
    /// opening and -220 when closing.
    /// </summary>
    public void ToggleDebug() {
        if (mSliding) {
            return;
        }
        mSliding = true;
        mDebugOpen = !mDebugOpen;

        Juice.Instance.Scale(mBayPanel.transform.FindChild("Debug/Arrow"), new Vector3(mDebugOpen ? -2 : 2, 0f, 0f), 0.2f);
        Juice.Instance.Tween(mBayPanel.transform.FindChild("Debug").GetComponent<RectTransform>(), 0.6f, new Vector2((mDebugOpen) ? 220 : -220, 0f), Juice.Instance.Exponential, delegate {
            mSliding = false;
        });
    }

    /// <summary>
    /// Adds 100000 coins and saves at once.
    /// </summary>
    public void TestMoney() {
        Player.Instance.PlayerData.Money += 100000;
        Player.Instance.PlayerData.SaveGame();
    }

    public void TestLoad() {
        Player.Instance.PlayerData.LoadGame();
    }

    public void TestSave() {
        Player.Instance.PlayerData.SaveGame();
    }

    public void ResetGame() {
        Player.Instance.PlayerData.ResetSaveData(false);
        SceneManager.LoadScene(1);
    }

    public void Reload() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so each level gets 1, 2 or 3 stars;
    /// each level is counted once more as completed and added to CompletedLevels without
    /// duplicates.
    /// </summary>
    public void TestCompleteAllCargo() {
        foreach (Level currentLevel in LevelManager.Instance.CurrentLevels) {
            currentLevel.BestStarRating = UnityEngine.Random.Range(1,4);
            
            currentLevel.TimesCompleted++;
            if (!Player.Instance.PlayerData.CompletedLevels.Contains(currentLevel.Data))
                Player.Instance.PlayerData.CompletedLevels.Add(currentLevel.Data);
        }
        HUD.Instance.GameCompletion(Player.Instance.PlayerData.PercentComplete);
        SetupCargoModal();
        Player.Instance.PlayerData.SaveGame();
    }

    /// <summary>
    /// The completed level is the one being left; it is added to CompletedLevels, then the next
    /// one becomes current.
    /// </summary>
    public void TestCompleteNextCargo() {
        LevelManager.Instance.CurrentLevel.BestStarRating = UnityEngine.Random.Range(1, 4);
      
        LevelManager.Instance.CurrentLevel.TimesCompleted++;
        if (!Player.Instance.PlayerData.CompletedLevels.Contains(LevelManager.Instance.CurrentLevel.Data))
            Player.Instance.PlayerData.CompletedLevels.Add(LevelManager.Instance.CurrentLevel.Data);
        LevelManager.Instance.CurrentLevel = LevelManager.Instance.GetNextLevel();
        SetCurrentCargoInspect(LevelManager.Instance.CurrentLevel);
        HUD.Instance.GameCompletion(Player.Instance.PlayerData.PercentComplete);
        Player.Instance.PlayerData.SaveGame();
    }

    /// <summary>
    /// Alpha above 0.5 counts as shown: it fades out over 0.2 s and is then disabled; otherwise it
    /// is enabled and faded in.
    /// </summary>
    public void ToggleSpawnContainer() {
        CanvasGroup spawns = transform.FindChild("InGamePanel/SpawnContainer/Spawns").GetComponent<CanvasGroup>();
        float startingAlpha = spawns.alpha;
        spawns.gameObject.SetActive(true);
        Juice.Instance.FadeGroup(spawns, 0.2f, (startingAlpha > 0.5f) ? 0f : 1f, true, delegate {
            spawns.gameObject.SetActive((startingAlpha > 0.5f) ? false : true);
        });
    }

    /// <summary>
    /// Same show/hide toggle as ToggleSpawnContainer, for the quality picker.
    /// </summary>
    public void ToggleQualityContainer() {
        CanvasGroup qualities = transform.FindChild("InGamePanel/QualityContainer/Qualities").GetComponent<CanvasGroup>();
        float startingAlpha = qualities.alpha;
        qualities.gameObject.SetActive(true);
        Juice.Instance.FadeGroup(qualities, 0.2f, (startingAlpha > 0.5f) ? 0f : 1f, true, delegate {
            qualities.gameObject.SetActive((startingAlpha > 0.5f) ? false : true);
        });
    }
    #endregion
}
