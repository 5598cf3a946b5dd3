using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
// Inside HudBuilder the name Build means the Build() method, so the helper class goes by Builder.
using Builder = Build;

/// <summary>
/// The Game scene's HUD canvas: the HUD component and every child it looks up by path, the
/// templates its Setup code clones, and the buttons the scene wires to its methods. Panels that
/// HUD.Awake searches with GetComponentInChildren are left active (the pause panel at alpha 0);
/// those that HUD.Start hides (dialog, message box, boss warning, modal background) are active for
/// it to hide; the rest wait inactive at alpha 0 for the code that shows them.
/// </summary>
public static class HudBuilder {

	public static HUD Build() {
		GameObject tRoot = Builder.UI("HUD");
		tRoot.AddComponent<Canvas>();
		HUD tHud = tRoot.AddComponent<HUD>();
		Transform t = tRoot.transform;

		InGamePanel(t, tHud);
		BayPanel(t, tHud);
		Dialog(t);
		MessageBox(t, tHud);
		Hidden(t, "BlackOverlay");

		// The rolling credits stand as a label, so `look` shows them.
		GameObject tCredits = Builder.UI("CreditsUI");
		Builder.Text(tCredits.transform, "Label", "CREDITS");
		tCredits.SetActive(false);
		Builder.Set(tHud, "CreditsUI", tCredits.AddComponent<Canvas>());
		Builder.Set(tHud, "mCoin", CoinPrefab());
		Builder.Set(tHud, "mSlowBeep", new AudioClip { name = "Slow Beep" });
		Builder.Set(tHud, "mFastBeep", new AudioClip { name = "Fast Beep" });
		Builder.Set(tHud, "mDeathSound", new AudioClip { name = "Death" });
		return tHud;
	}

	#region In game

	/// <summary>
	/// The flight HUD: progress and cargo bars, coins, boss bar and warning, item button, intro
	/// countdown, tutorial hints, low-health overlay (it beeps), pause, and the debug toggles.
	/// </summary>
	static void InGamePanel(Transform aRoot, HUD aHud) {
		Transform t = Builder.UI("InGamePanel", aRoot).transform;

		Slider tProgress = SliderOnly(Path(t, "Progress"), "Fill");
		tProgress.gameObject.AddComponent<CanvasGroup>();
		Img(Path(tProgress.transform, "Handle Slide Area"), "Handle");
		Hidden(t, "ProgressOverlay");
		Builder.Text(Path(t, "Coins"), "Text", "0");
		SliderOnly(Path(t, "Cargo"), "Fill").value = 1f;
		SliderOnly(Hidden(t, "BossHealth").transform, "Fill");

		Builder.UI("Right", Path(t, "Frame"));
		Builder.UI("Right_Smol", Path(t, "Frame")).SetActive(false);
		ItemButton(t);

		Builder.Text(Hidden(t, "Intro").transform, "Text", "");
		Builder.Panel(t, "BossWarning");
		GameObject tWarning = Builder.UI("BossWarning_Anim", t);
		tWarning.AddComponent<Animator>();
		Builder.Text(Path(tWarning.transform, "TopMask"), "Warning", "");
		Builder.Text(Path(tWarning.transform, "BottomMask"), "Info", "");
		tWarning.SetActive(false);

		// The tutorial's hint pictures (thumb, asteroid, item button) stand as labels, so `look` shows them.
		Transform tTutorial = Path(t, "Tutorial");
		Builder.Text(Hidden(tTutorial, "TutorialTap").transform, "Label", "TOUCH TO MOVE");
		Builder.Text(Hidden(tTutorial, "TutorialShoot").transform, "Label", "SHOOT THE ASTEROID");
		Builder.Text(Hidden(tTutorial, "TutorialPress").transform, "Label", "PRESS THE ITEM BUTTON (Button 1)");

		CanvasGroup tLowHealth = Builder.Panel(t, "LowHealth");
		tLowHealth.alpha = 0f;
		tLowHealth.gameObject.AddComponent<AudioSource>();
		tLowHealth.gameObject.AddComponent<PVAudioSource>();

		Builder.Button(t, "Pause", aHud.PauseGame, "PAUSE");
		PausePanel(t, aHud);

		Transform tSpawns = Path(t, "SpawnContainer");
		Builder.Button(tSpawns, "Toggle", aHud.ToggleSpawnContainer, "SPAWNS");
		Spawns(Hidden(tSpawns, "Spawns").transform);
		Transform tQualities = Path(t, "QualityContainer");
		Builder.Button(tQualities, "Toggle", aHud.ToggleQualityContainer, "QUALITY");
		Transform tQualityList = Hidden(tQualities, "Qualities").transform;
		foreach (Quality tQuality in new[] { Quality.Low, Quality.Medium, Quality.High }) {
			Builder.Button(tQualityList, tQuality.ToString(), () => GameManager.Instance.SetQuality((int)tQuality), tQuality.ToString().ToUpper());
		}
	}

	/// <summary>
	/// The HUDSpawner's buttons, one per enemy kind with spawn data (pirates and UFOs have none, so
	/// their fields stay empty); each carries an idle TestSpawner that its tap spawns from.
	/// </summary>
	static void Spawns(Transform aSpawns) {
		Builder.Add<HUDSpawner>(aSpawns.gameObject, "asteroidSpawnerSmall", SpawnButton(aSpawns, "AsteroidSmall", "Asteroid", "SMALL ASTEROID"),
			"asteroidSpawnerMedium", SpawnButton(aSpawns, "AsteroidMedium", "Asteroid", "MEDIUM ASTEROID"),
			"asteroidSpawnerLarge", SpawnButton(aSpawns, "AsteroidLarge", "Asteroid", "LARGE ASTEROID"),
			"bikerSpawner", SpawnButton(aSpawns, "Biker", "Biker", "BIKER"), "clamSpawnwer", SpawnButton(aSpawns, "Clam", "Clam", "CLAM"),
			"jetpackSpawner", SpawnButton(aSpawns, "Jetpack", "Jetpacker", "JETPACK"), "wormSpawner", SpawnButton(aSpawns, "Worm", "Worm", "WORM"));
	}

	static TestSpawner SpawnButton(Transform aSpawns, string aName, string aData, string aLabel) {
		Button tButton = Builder.Button(aSpawns, aName, null, aLabel);
		TestSpawner tSpawner = Builder.Add<TestSpawner>(tButton.gameObject,
			"spawnItemData", Resources.Load<SpawnItemData>("Data/Spawns/SpawnItems/" + aData), "randomSpawnLocation", true);
		tButton.onClick.AddPersistentListener(tSpawner.Spawn);
		return tSpawner;
	}

	/// <summary>
	/// Button 1 uses the equipped attachment: its icon carries the HUDUseItem (cooldown LED,
	/// countdown, highlight, target marker) that the button's click activates.
	/// </summary>
	static void ItemButton(Transform aPanel) {
		Button tButton = Builder.Button(aPanel, "Button 1", null);
		Transform tInner = Builder.UI("Button", tButton.transform).transform;
		GameObject tIcon = Img(tInner, "Item Icon").gameObject;
		GameObject tTarget = Builder.UI("Target", tInner);
		Image tLED = Img(tInner, "LED");
		CanvasGroup tLEDGroup = tLED.gameObject.AddComponent<CanvasGroup>();
		Text tCountdown = Builder.Text(tInner, "Countdown", "");
		CanvasGroup tHighlight = Builder.Panel(tInner, "Highlight");
		HUDUseItem tUse = Builder.Add<HUDUseItem>(tIcon, "mTarget", tTarget, "mType", HUDItemUseType.Attachment,
			"mLED", tLED, "mLEDGroup", tLEDGroup, "mCountdown", tCountdown, "mHighlight", tHighlight);
		tButton.onClick.AddPersistentListener(tUse.Activate);
	}

	/// <summary>
	/// Active at alpha 0, as HUD.Awake takes the option controls from it; PauseGame shows Main,
	/// Options swaps to the settings.
	/// </summary>
	static void PausePanel(Transform aPanel, HUD aHud) {
		CanvasGroup tPause = Builder.Panel(aPanel, "PausePanel");
		tPause.alpha = 0f;
		Transform tMain = Builder.Panel(tPause.transform, "Main").transform;
		Builder.Button(tMain, "Resume", aHud.UnPauseGame, "RESUME");
		Builder.Button(tMain, "Options", aHud.ShowOptions, "OPTIONS");
		Builder.Button(tMain, "EscapeFail", aHud.ReturnToBay, "RETURN TO BAY").gameObject.AddComponent<CanvasGroup>();
		Builder.Button(tMain, "EscapeWin", aHud.ReturnToBayAndWin, "FINISH MISSION");
		Builder.Button(tMain, "MainMenu", aHud.MainMenu, "MAIN MENU");

		Transform tOptions = Builder.Panel(tPause.transform, "Options").transform;
		Transform tSliders = Path(tOptions, "Sliders");
		Builder.Slider(tSliders, "Music", aHud.SetMusicVol);
		Builder.Slider(tSliders, "SFX", aHud.setSFXVol);
		Builder.Slider(tSliders, "Parallax", aHud.setParallax);
		// Starts at the default quality 2, as the glow and background do, so a stored lower quality
		// moves it when the HUD sets its sliders and reaches GameManager.SetQuality.
		Builder.Set(Builder.Slider(tSliders, "Quality", aHud.setQuality, 2, true), "m_Value", 2f);
		Builder.Toggle(tOptions, "Thumb", aHud.ToggleThumb);
		Builder.Toggle(tOptions, "Health", aHud.ToggleHealth);
		Builder.Button(tOptions, "Back", aHud.HideOptions, "BACK");
	}

	#endregion

	#region Bay

	/// <summary>
	/// The bay: news board, loadout (each slot opens the shop at its tab), the modal buttons, Nate
	/// and his quote, the four modals, the tutorial highlights and the debug drawer.
	/// </summary>
	static void BayPanel(Transform aRoot, HUD aHud) {
		Transform t = Builder.Panel(aRoot, "BayPanel").transform;

		Transform tNews = Path(t, "NewsBG/News");
		Builder.Text(Path(tNews, "Coins"), "CoinText", "0");
		Img(Path(tNews, "ProgressBG"), "ProgressFill").type = Image.Type.Filled;
		Builder.Text(Path(tNews, "ProgressBG"), "Text", "");
		Img(Path(tNews, "CargoIcon"), "Icon");
		Builder.Text(tNews, "CargoName", "");

		Transform tIcons = Path(t, "Cargo Select/Icons");
		string[] tSlots = { "Shotgun", "Attachment", "Perk", "Truck" };
		for (int i = 0; i < tSlots.Length; i++) {
			int tTab = i + 1;
			Img(Builder.Button(tIcons, tSlots[i], () => aHud.OpenShopToTab(tTab)).transform, "Icon");
		}

		Transform tButtons = Path(t, "Buttons");
		Builder.Button(tButtons, "Shop", () => aHud.OpenBayModalHUD((int)HUD.ModalWindows.Shop), "SHOP");
		Builder.Button(tButtons, "Cargo", () => aHud.OpenBayModalHUD((int)HUD.ModalWindows.Cargo), "CARGO");
		Builder.Button(tButtons, "Map", () => aHud.OpenBayModalHUD((int)HUD.ModalWindows.Map), "MAP");
		Builder.Button(tButtons, "MainMenu", aHud.LoadMainMenu, "MAIN MENU");

		Builder.Button(t, "Nate", aHud.NateSpeak);
		GameObject tQuote = Builder.Button(t, "NateQuote", aHud.CloseNateQuote).gameObject;
		// The bubble's Open and Close clips fade it in and out.
		CanvasGroup tQuoteGroup = tQuote.AddComponent<CanvasGroup>();
		tQuoteGroup.alpha = 0f;
		Animator tQuoteAnim = tQuote.AddComponent<Animator>();
		tQuoteAnim.AddClipEvent("Open", 0f, () => tQuoteGroup.alpha = 1f);
		tQuoteAnim.AddClipEvent("Close", 0f, () => tQuoteGroup.alpha = 0f);
		Builder.Text(tQuote.transform, "Text", "");

		GameObject tCrippling = Builder.UI("CripplingOverlay", t);
		tCrippling.AddComponent<Button>();
		tCrippling.AddComponent<CanvasGroup>();
		tCrippling.SetActive(false);
		Button tModalBG = Builder.Panel(t, "Modal BG").gameObject.AddComponent<Button>();
		tModalBG.onClick.AddPersistentListener(() => aHud.OpenBayModalHUD((int)HUD.ModalWindows.None));

		ShopModal(t, aHud);
		StatsModal(t, aHud);
		MapModal(t, aHud);
		CargoModal(t, aHud);

		Highlight(t, "CargoHighlight", aHud.CloseHighlightCargo);
		Highlight(t, "ItemHighlight", aHud.CloseHighlightItems);
		Highlight(t, "MapHighlight", aHud.CloseHighlightMapOverlay);
		DebugDrawer(t, aHud);
	}

	/// <summary>
	/// Three tabs (tab button with an overlay, body with the item grids, line), the selected
	/// item's info with its three upgrade slots and buy button, and the upgrade modal.
	/// </summary>
	static void ShopModal(Transform aBay, HUD aHud) {
		CanvasGroup tModal = Hidden(aBay, "Shop Modal");
		Transform tFrame = Path(tModal.transform, "Frame");
		Builder.Text(Path(tFrame, "HeaderBg"), "CoinText", "0");

		Transform tItems = Path(tFrame, "Items Container");
		ShopTab(tItems, "Shotguns", "ItemGrid");
		ShopTab(tItems, "Attachments", "Slot 1", "Slot 2");
		ShopTab(tItems, "Trucks", "ItemGrid");

		Transform tInfo = Path(tFrame, "Info");
		Transform tName = Path(tInfo, "NameBG_Brown/NameBG");
		Builder.Text(tName, "Name", "");
		Transform tUpgrades = Path(tName, "Upgrades");
		for (int i = 1; i <= 3; i++) {
			// Slot child 1 is the upgrade's button; its child 0 is the lock shown until bought.
			Transform tSlot = Path(tUpgrades, "Upgrade " + i);
			Builder.UI("BG", tSlot);
			Button tIcon = Builder.Button(tSlot, "Icon", null);
			tIcon.gameObject.AddComponent<Image>();
			Builder.UI("Lock", tIcon.transform);
		}
		Builder.Text(tInfo, "Description", "");
		Builder.Text(tInfo, "Cost", "");
		Img(tInfo, "Icon");
		Builder.Text(Builder.Button(Path(tInfo, "ButtonBG"), "Button", null).transform, "Text", "");

		Transform tUpgradeModal = Builder.UI("Upgrade Modal", tFrame).transform;
		Transform tWindow = Path(tUpgradeModal, "WindowBG/Window");
		Builder.Text(tWindow, "Title", "");
		Builder.Text(tWindow, "Description", "");
		Img(Path(tWindow, "IconBG"), "Icon");
		Button tBuy = Builder.Button(Path(tWindow, "BuyBG"), "Buy", null);
		tBuy.gameObject.AddComponent<Image>();
		Builder.Text(tBuy.transform, "Text", "");
		Builder.Button(tUpgradeModal, "Close", aHud.CloseShopModalItemUpgradeModal, "CLOSE");
		tUpgradeModal.gameObject.SetActive(false);
		Builder.Button(tFrame, "UpgradeHighlight", aHud.CloseHighlightItemUpgrades).gameObject.SetActive(false);

		ExitButton(tModal.transform, aHud);
	}

	/// <summary>
	/// One shop tab: Tab (button, Overlay), Body/Inside/GRID/Items holding the hidden item
	/// template that SetupShopModal clones, and Line.
	/// </summary>
	static void ShopTab(Transform aContainer, string aName, params string[] aGrids) {
		Transform tGroup = Builder.UI(aName, aContainer).transform;
		Builder.UI("Overlay", Builder.Button(tGroup, "Tab", null).transform);
		foreach (string tGrid in aGrids) {
			ShopItemTemplate(Path(tGroup, "Body/Inside/" + tGrid + "/Items"));
		}
		Builder.UI("Line", tGroup);
	}

	/// <summary>
	/// Child 0 the icon (faded through its group), child 1 the equipped mark, then the lock.
	/// </summary>
	static void ShopItemTemplate(Transform aItems) {
		Button tItem = Builder.Button(aItems, "Item", null);
		tItem.gameObject.AddComponent<Image>();
		Img(tItem.transform, "Icon").gameObject.AddComponent<CanvasGroup>();
		// The equipped mark stands as a label, so `look` shows which tile is equipped.
		Builder.Text(Builder.UI("Equiped", tItem.transform).transform, "Label", "EQUIPPED");
		Builder.UI("Locked", tItem.transform);
		tItem.gameObject.SetActive(false);
	}

	/// <summary>
	/// The end-of-mission summary: header, stars, delivery cards (tapping one cheers or consoles
	/// Nate), payout with the bonus row template, total, the new-item tiles and Continue.
	/// </summary>
	static void StatsModal(Transform aBay, HUD aHud) {
		Transform t = Hidden(aBay, "Stats Modal").transform;
		Builder.Text(Path(t, "HeaderContainer/HeaderBG/HeaderBevel/Header"), "Text", "");
		Transform tStars = Path(t, "HeaderContainer/StarsContainer/Stars");
		for (int i = 1; i <= 3; i++) {
			Builder.Panel(tStars, "Star " + i);
		}

		Transform tDelivery = Builder.Button(Path(t, "DeliveryShadow"), "Delivery", aHud.NateHappy).transform;
		Builder.Text(tDelivery, "Cargo", "");
		Img(tDelivery, "Icon");
		Img(Builder.Button(Path(t, "DeliveryShadow"), "DeliveryFail", aHud.NateSad).transform, "Icon");

		Transform tPayout = Path(t, "PayoutShadow/Payout");
		Transform tBonusShadow = Path(tPayout, "PayoutBonusShadow");
		Transform tBonus = Path(tBonusShadow, "Bonuses/Bonus");
		Img(tBonus, "Icon");
		Builder.Text(tBonus, "Text", "");
		tBonus.gameObject.SetActive(false);
		Builder.UI("NoBonuses", tBonusShadow);
		Builder.UI("BonusTitle", tBonusShadow);
		Builder.Text(tPayout, "BonusesTextValue", "0");
		Builder.Text(tPayout, "CollectedTextValue", "0");
		Builder.Text(tPayout, "CompletedTextValue", "0");
		Builder.Text(Path(t, "MessageBGShadow"), "Text", "");
		Builder.Text(Path(t, "TotalPayoutShadow/Payout/Cargo Delivered"), "Value", "0");

		Transform tNewItems = Path(t, "Bottom_Right_Shadow/Bottom_Right_Container/Bottom_Right");
		Builder.UI("AlertBG", tNewItems);
		Builder.Text(tNewItems, "Text", "");
		Button tTile = Builder.Button(Path(tNewItems, "ItemsContainer"), "Item", null);
		Img(tTile.transform, "Item Icon");
		tTile.gameObject.SetActive(false);

		Builder.Button(Path(t, "Continue_BG_Shadow/Continue_BG"), "Continue", null, "CONTINUE");
	}

	/// <summary>
	/// Map children 0-2 are the environments' buttons, then the you-are-here arrow. The tutorial's
	/// highlights wait hidden: the section's is closed by Continue, an area's by tapping that
	/// environment (the HUD's own listener calls CloseHighlightMapSuggestion).
	/// </summary>
	static void MapModal(Transform aBay, HUD aHud) {
		Transform t = Hidden(aBay, "Map Modal").transform;
		Transform tMap = Path(t, "Map");
		// Each environment's art stands as a label with its name, so `look` shows the map.
		EnvironmentData[] tEnvironments = Resources.LoadAll<EnvironmentData>("Data/Environments");
		for (int i = 1; i <= 3; i++) {
			string tName = i <= tEnvironments.Length ? tEnvironments[i - 1].EnvironmentName : null;
			Builder.Button(tMap, "Environment " + i, null, tName).gameObject.AddComponent<Image>();
		}
		Builder.UI("YouAreHereArrow", tMap).AddComponent<Animator>();
		Img(t, "Dots_Left").color = Color.grey;
		Img(t, "Dots_Right").color = Color.grey;

		GameObject tHighlight = Builder.UI("Highlight", t);
		tHighlight.AddComponent<Animator>().enabled = false;
		tHighlight.SetActive(false);
		Builder.Button(t, "Continue", aHud.CloseHighlightMapSection, "CONTINUE").gameObject.SetActive(false);
		foreach (string tArea in new[] { "HighlightSecondArea", "HighlightThirdArea" }) {
			GameObject tHighlightArea = Builder.UI(tArea, t);
			tHighlightArea.AddComponent<Animator>();
			tHighlightArea.SetActive(false);
		}
		ExitButton(t, aHud);
	}

	/// <summary>
	/// One cargo button per level of an environment (child i is level i), the inspected level's
	/// info with its three stars, Launch (with the blinking lines the tutorial shows) and Exit.
	/// </summary>
	static void CargoModal(Transform aBay, HUD aHud) {
		Transform t = Hidden(aBay, "Cargo Modal").transform;
		Transform tFrame = Path(t, "Frame");
		Transform tCargo = Path(tFrame, "Cargo");
		for (int i = 1; i <= CargoSlots(); i++) {
			Transform tSlot = Img(tCargo, "Cargo " + i).transform;
			Button tFill = Builder.Button(tSlot, "Fill", null);
			tFill.gameObject.AddComponent<Image>();
			Img(tFill.transform, "Icon");
		}

		Transform tInfo = Path(tFrame, "Info");
		Img(tInfo, "Icon");
		Transform tTitle = Path(tInfo, "TitleBG_Brown/TitleBG");
		Builder.Text(tTitle, "Title", "");
		for (int i = 1; i <= 3; i++) {
			Img(Path(tTitle, "Stars/Star " + i), "Fill");
		}
		Builder.Text(tInfo, "Description", "");
		Builder.Text(tInfo, "Difficulty", "");
		Builder.Text(tInfo, "Length", "");

		Button tLaunch = Builder.Button(tFrame, "Launch", () => aHud.StartLevel(true), "LAUNCH");
		GameObject tLines = Builder.UI("Lines", tLaunch.transform);
		tLines.AddComponent<Animator>();
		tLines.SetActive(false);
		ExitButton(t, aHud);
	}

	/// <summary>
	/// The most levels any environment has: the cargo modal's button count.
	/// </summary>
	static int CargoSlots() {
		int tCount = 0;
		foreach (EnvironmentData tEnvironment in Resources.LoadAll<EnvironmentData>("Data/Environments")) {
			tCount = Mathf.Max(tCount, tEnvironment.Levels.Length);
		}
		return tCount;
	}

	static void ExitButton(Transform aModal, HUD aHud) {
		Builder.Button(aModal, "Exit", () => aHud.OpenBayModalHUD((int)HUD.ModalWindows.None), "EXIT");
	}

	/// <summary>
	/// A tutorial highlight: hidden at alpha 0; its Tap appears after the fade in and closes it.
	/// </summary>
	static void Highlight(Transform aBay, string aName, UnityAction aClose) {
		CanvasGroup tHighlight = Hidden(aBay, aName);
		Builder.Button(tHighlight.transform, "Tap", aClose, "TAP").gameObject.SetActive(false);
	}

	/// <summary>
	/// The debug drawer slides in on its Arrow; its test buttons sit in a dropdown (a layout
	/// element with a Header and a Dropdown) that its header opens and closes.
	/// </summary>
	static void DebugDrawer(Transform aBay, HUD aHud) {
		Transform t = Builder.UI("Debug", aBay).transform;
		Builder.Button(t, "Arrow", aHud.ToggleDebug, "DEBUG");
		GameObject tTests = Builder.UI("Tests", t);
		LayoutElement tLayout = tTests.AddComponent<LayoutElement>();
		Button tHeader = Builder.Button(tTests.transform, "Header", () => aHud.DropdownHUD(tLayout), "TESTS");
		tHeader.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 40);
		Transform tDropdown = Builder.UI("Dropdown", tTests.transform).transform;
		tDropdown.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 280);
		tLayout.minHeight = 40;
		Builder.Button(tDropdown, "Money", aHud.TestMoney, "+100000");
		Builder.Button(tDropdown, "Load", aHud.TestLoad, "LOAD");
		Builder.Button(tDropdown, "Save", aHud.TestSave, "SAVE");
		Builder.Button(tDropdown, "ResetGame", aHud.ResetGame, "RESET GAME");
		Builder.Button(tDropdown, "Reload", aHud.Reload, "RELOAD");
		Builder.Button(tDropdown, "CompleteAllCargo", aHud.TestCompleteAllCargo, "COMPLETE ALL");
		Builder.Button(tDropdown, "CompleteNextCargo", aHud.TestCompleteNextCargo, "COMPLETE NEXT");
	}

	#endregion

	#region Dialog and message box

	/// <summary>
	/// Tapped through (the HUD adds its listeners); the line's Text comes before Speaker, as the HUD
	/// takes the first Text inside. HUD.Start hides it.
	/// </summary>
	static void Dialog(Transform aRoot) {
		CanvasGroup tDialog = Builder.Panel(aRoot, "DialogContainer");
		tDialog.gameObject.AddComponent<Button>();
		Transform tInner = Path(tDialog.transform, "Inner");
		Img(tInner, "Avatar");
		Builder.Text(tInner, "Text", "");
		Builder.Text(tInner, "Speaker", "");
		Builder.Panel(tDialog.transform, "Prompt").alpha = 0f;
	}

	/// <summary>
	/// The message pop-up, closed by a tap; HUD.Start hides it.
	/// </summary>
	static void MessageBox(Transform aRoot, HUD aHud) {
		CanvasGroup tModal = Builder.Panel(aRoot, "Modal");
		tModal.gameObject.AddComponent<Button>().onClick.AddPersistentListener(aHud.HideMessage);
		Builder.Text(Path(tModal.transform, "Window"), "Text", "");
	}

	#endregion

	/// <summary>
	/// The "+N" coin pop-up that AddMoneyAnim pools and puts under InGamePanel/Coins; its child 0
	/// is the text.
	/// </summary>
	static GameObject CoinPrefab() {
		const string kPath = "Prefabs/UI/CoinUI";
		EngineHost.RegisterPrefab(kPath, () => {
			GameObject tCoin = Builder.UI("CoinUI");
			tCoin.AddComponent<CanvasGroup>();
			Builder.Text(tCoin.transform, "Text", "");
			tCoin.AddComponent<CoinUI>();
			return tCoin;
		});
		return EngineHost.GetPrefab(kPath);
	}

	#region Helpers

	/// <summary>
	/// The UI object at a slash path under the parent, made where missing.
	/// </summary>
	static Transform Path(Transform aParent, string aPath) {
		Transform t = aParent;
		foreach (string tName in aPath.Split('/')) {
			Transform tChild = t.Find(tName);
			t = tChild != null ? tChild : Builder.UI(tName, t).transform;
		}
		return t;
	}

	static Image Img(Transform aParent, string aName) {
		return Builder.UI(aName, aParent).AddComponent<Image>();
	}

	/// <summary>
	/// A slider that only code moves.
	/// </summary>
	static Slider SliderOnly(Transform aParent, string aName) {
		return Builder.UI(aName, aParent).AddComponent<Slider>();
	}

	/// <summary>
	/// A panel that waits inactive at alpha 0 for the code that fades it in.
	/// </summary>
	static CanvasGroup Hidden(Transform aParent, string aName) {
		CanvasGroup tGroup = Builder.Panel(aParent, aName);
		tGroup.alpha = 0f;
		tGroup.gameObject.SetActive(false);
		return tGroup;
	}

	#endregion
}
