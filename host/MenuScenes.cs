/*
 * Builds the Splash, Main Menu and Loading scenes in code, each starting with a camera. The main
 * menu puts a MenuManager on a Menu canvas, binds the buttons, sliders and toggles to its methods,
 * and hands it the panels, controls and music source through Build.Set by field name. The Loading
 * scene gives its Load component a filled image that starts empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Splash, Main Menu and Loading scenes: the objects and values their scene files hold.
/// </summary>
public static class MenuScenes {

	/// <summary>
	/// The splash animation calls LoadNextScene when it ends, about two seconds in.
	/// </summary>
	public static void BuildSplash() {
		Build.Camera();
		GameObject tSplash = Build.Obj("Splash");
		tSplash.AddComponent<Splash>();
		tSplash.AddComponent<Animator>().AddClipEvent("", 2f, "LoadNextScene");
	}

	public static void BuildMainMenu() {
		Build.Camera();
		Build.Obj("EventSystem").AddComponent<EventSystem>();
		Build.Obj("Juice").AddComponent<Juice>();
		AudioSource tMusic = Build.Obj("Music").AddComponent<AudioSource>();
		tMusic.gameObject.AddComponent<Music>();
		Build.Obj("SFX").AddComponent<AudioSource>().gameObject.AddComponent<SFX>();
		GameObject tBG = Build.Obj("MainMenuBG");
		// The background's three star layers are children made by Stars, passed to MainMenuBG as
		// name and value pairs for mStars01 to mStars03.
		Build.Add<MainMenuBG>(tBG, "mStars01", Stars(tBG, "Stars01"), "mStars02", Stars(tBG, "Stars02"), "mStars03", Stars(tBG, "Stars03"));

		Transform tMenu = Build.UI("Menu").transform;
		tMenu.gameObject.AddComponent<Canvas>();
		// The manager is created before any button, because every callback below is one of its
		// methods.
		MenuManager tManager = tMenu.gameObject.AddComponent<MenuManager>();
		Build.Button(tMenu, "Play", tManager.Play, "PLAY");
		Build.Button(tMenu, "Settings", tManager.ToggleSettings, "SETTINGS");
		Build.Button(tMenu, "Credits", tManager.ToggleCredits, "CREDITS");
		Build.Button(tMenu, "Quit", tManager.Quit, "QUIT");

		CanvasGroup tSettings = Build.Panel(tMenu, "SettingsPanel");
		// The settings panel's transform is the parent of every slider, toggle and reset button
		// below.
		Transform s = tSettings.transform;
		CanvasGroup tCredits = Build.Panel(tMenu, "CreditsPanel");
		Build.Text(tCredits.transform, "Text", "CREDITS");
		Build.Button(tCredits.transform, "Close", tManager.ToggleCredits, "BACK");
		CanvasGroup tWarning = Build.Panel(tMenu, "Warning");
		// These strings have to match MenuManager's field names, because Build.Set assigns the
		// value to the field named by the string.
		Build.Set(tManager, "mSettingsPanel", tSettings);
		Build.Set(tManager, "mCreditsPanel", tCredits);
		Build.Set(tManager, "mMusicSlider", Build.Slider(s, "Music", tManager.SetMusicVol));
		Build.Set(tManager, "mSFXSlider", Build.Slider(s, "SFX", tManager.setSFXVol));
		Build.Set(tManager, "mPSlider", Build.Slider(s, "Parallax", tManager.setPSlider));
		Build.Set(tManager, "mQualitySlider", Build.Slider(s, "Quality", tManager.setQuality, 2, true));
		Build.Set(tManager, "mThumbToggle", Build.Toggle(s, "Thumb", () => tManager.setThumb(true)));
		Build.Set(tManager, "mHealthToggle", Build.Toggle(s, "Health", () => tManager.setHealth(true)));
		Build.Button(s, "ResetTutorials", tManager.ResetTutorials, "RESET TUTORIALS");
		Build.Button(s, "ResetSaveData", tManager.ResetSaveData, "RESET SAVE DATA");
		Build.Button(s, "Close", tManager.ToggleSettings, "BACK");
		Build.Set(tManager, "mWarningModal", tWarning);
		// The warning text and the version label start empty.
		Build.Set(tManager, "mWarningText", Build.Text(tWarning.transform, "Text", ""));
		Build.Set(tManager, "mWarningYes", Build.Button(tWarning.transform, "Yes", null, "YES"));
		Build.Button(tWarning.transform, "No", () => tManager.CloseWarning(true), "NO");
		Build.Set(tManager, "mMusic", tMusic);
		Build.Set(tManager, "mVersion", Build.Text(tMenu, "Version", ""));
	}

	/// <summary>
	/// Returns a named child of aParent with a ParticleSystem, so the caller can pass it straight
	/// on as a field value.
	/// </summary>
	static GameObject Stars(GameObject aParent, string aName) {
		GameObject tStars = Build.Obj(aName, aParent.transform);
		tStars.AddComponent<ParticleSystem>();
		return tStars;
	}

	public static void BuildLoading() {
		Build.Camera();
		Build.Obj("Juice").AddComponent<Juice>();
		Transform tCanvas = Build.UI("Canvas").transform;
		tCanvas.gameObject.AddComponent<Canvas>();
		Image tFill = Build.UI("Fill", tCanvas).AddComponent<Image>();
		// A Filled image at fillAmount 0 shows nothing, so the bar starts empty until Load
		// receives it as its fill field.
		tFill.type = Image.Type.Filled;
		tFill.fillAmount = 0;
		Build.Add<Load>(tCanvas.gameObject, "fill", tFill);
	}
}
