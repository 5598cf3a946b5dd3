using MKGlowSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
// Inside GameScene the name Build means the Build() method, so the helper class goes by Builder.
using Builder = Build;

/// <summary>
/// The Game scene: the bay, the HUD, the player and the managers; the objects and values its scene
/// file holds. Objects are made in the order their Awake and Start calls lean on each other: the
/// background and the HUD start before the GameManager, whose Start loads the save and opens the
/// bay or the tutorial.
/// </summary>
public static class GameScene {

	public static void Build() {
		Camera tCamera = Builder.Camera();
		tCamera.gameObject.AddComponent<MKGlow>();
		Builder.Obj("EventSystem").AddComponent<EventSystem>();
		Builder.Obj("Juice").AddComponent<Juice>();
		BuildAudio();
		Builder.Obj("ObjectManager").AddComponent<ObjectManager>();
		BuildBackground();
		HUD tHud = HudBuilder.Build();
		BuildPlayer();
		BuildNate();
		BuildDock();
		BuildTutorial(tHud);
		BuildEffects();
		BuildGameManager(tHud);
	}

	/// <summary>
	/// Music needs at least one in-game clip (SwitchMusic picks one at random); art and sound are
	/// blank placeholders.
	/// </summary>
	static void BuildAudio() {
		GameObject tMusic = Builder.Obj("Music");
		tMusic.AddComponent<AudioSource>();
		Builder.Add<Music>(tMusic, "mainMenuMusic", Clip("Main Menu Music"), "creditsMusic", Clip("Credits Music"),
			"bayMenuMusic", Clip("Bay Music"), "inGameMusic", new[] { Clip("In Game Music 1") },
			"mTutorialMusic", Clip("Tutorial Music"), "mBossMusic", Clip("Boss Music"), "mRustyMusic", Clip("Rusty Music"));
		GameObject tSFX = Builder.Obj("SFX");
		tSFX.AddComponent<AudioSource>();
		tSFX.AddComponent<SFX>();
	}

	/// <summary>
	/// BGController makes its BGLayer children itself in Start; it must start before the
	/// GameManager switches it off for the bay.
	/// </summary>
	static void BuildBackground() {
		Builder.Add<BGController>(Builder.Obj("BGController"), "mVParalaxSpeed", 0.3f, "mHParalaxSpeed", 0.3f,
			"mMaxPlanets", 1, "mJunkSpeed", 0.002f, "mStarSpeed", 0.001f, "mGasSpeed", 0.0015f, "mPlanetSpeed", 0.0005f);
	}

	/// <summary>
	/// The ship: a kinematic body on the Player layer, tagged "Player", with the children
	/// PlayerVisuals and PlayerCombat look up. "Ship" holds the default truck, whose mounts take the
	/// items a save equips before its truck; SwapTruck replaces it.
	/// </summary>
	static void BuildPlayer() {
		GameObject tPlayer = Builder.Obj("Player");
		tPlayer.tag = "Player";
		tPlayer.layer = LayerMask.NameToLayer("Player");
		Rigidbody2D tBody = tPlayer.AddComponent<Rigidbody2D>();
		tBody.isKinematic = true;
		tBody.gravityScale = 0;
		tPlayer.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
		tPlayer.AddComponent<AudioSource>();
		tPlayer.AddComponent<PVAudioSource>();

		Transform t = tPlayer.transform;
		GameObject tShip = Builder.Obj("Ship", t);
		tShip.AddComponent<AudioSource>().loop = true;
		Object.Instantiate(EngineHost.GetPrefab("Prefabs/Trucks/Truck"), tShip.transform).name = "Truck";
		Builder.Obj("BlobMount", t).AddComponent<Rigidbody2D>().isKinematic = true;
		Builder.Obj("Health", t).AddComponent<ParticleSystem>();
		Builder.UI("Image", Builder.UI("CooldownBar", t).transform).AddComponent<Image>();
		Builder.Obj("Shield", t).AddComponent<SpriteRenderer>();

		tPlayer.AddComponent<Player>();
		tPlayer.AddComponent<PlayerData>();
		Builder.Add<PlayerCombat>(tPlayer, "ForceNotDamagable", false);
		tPlayer.AddComponent<PlayerInput>();
		Builder.Add<PlayerMovement>(tPlayer, "mSpeed", 15);
		Builder.Add<PlayerVisuals>(tPlayer, "mSmokePrefab", EngineHost.GetPrefab("Prefabs/Effects/EngineSmoke"),
			"deathPrefab", EngineHost.GetPrefab("Prefabs/Effects/PlayerDeath"), "crashPrefab", EngineHost.GetPrefab("Prefabs/Effects/PlayerCrash"),
			"mOnHitSpawns", new[] { EngineHost.GetPrefab("Prefabs/Effects/SparkHit") }, "mFalling", Clip("Falling"));
	}

	/// <summary>
	/// Nate stands in the bay UI: SwapNate puts the chosen NateData prefab (a UI object) under it.
	/// </summary>
	static void BuildNate() {
		GameObject tNate = Builder.UI("Nate");
		tNate.AddComponent<Canvas>();
		tNate.AddComponent<AudioSource>();
		tNate.AddComponent<PVAudioSource>();
		Builder.Add<Nate>(tNate, "mDefaultNate", Resources.Load<NateData>("Data/Nates/Nate"));
	}

	/// <summary>
	/// The dock the truck launches from; its animator opens and closes the hatch.
	/// </summary>
	static void BuildDock() {
		GameObject tDock = Builder.Obj("Dock");
		tDock.AddComponent<AudioSource>();
		tDock.AddComponent<PVAudioSource>();
		Animator tAnim = tDock.AddComponent<Animator>();
		tAnim.AddParameter("Open");
		tAnim.AddParameter("Closed");
		Builder.Add<Dock>(tDock, "mAnim", tAnim);
	}

	/// <summary>
	/// The first flight: spawners for the asteroid waves and Rusty, the black overlay and the
	/// missile button from the HUD, and the crash parent whose animation ends the tutorial. That
	/// animation starts when Tutorial rebinds the crash animator, so its events are entry events.
	/// </summary>
	static void BuildTutorial(HUD aHud) {
		GameObject tTutorial = Builder.Obj("Tutorial");
		tTutorial.AddComponent<AudioSource>();
		tTutorial.AddComponent<PVAudioSource>();
		Transform t = tTutorial.transform;
		SpawnItemData tAsteroid = Resources.Load<SpawnItemData>("Data/Spawns/SpawnItems/Asteroid");
		TestSpawner tLarge = Spawner(t, "LargeAsteroidSpawn", tAsteroid, new Vector3(8, 0, 0), 1f);
		TestSpawner[] tSmall = {
			Spawner(t, "SmallAsteroidSpawn1", tAsteroid, new Vector3(8, 2.5f, 0), 1f),
			Spawner(t, "SmallAsteroidSpawn2", tAsteroid, new Vector3(9, 0, 0), 1f),
			Spawner(t, "SmallAsteroidSpawn3", tAsteroid, new Vector3(8, -2.5f, 0), 1f)
		};
		TestSpawner tRusty = Spawner(t, "RustySpawn", Resources.Load<SpawnItemData>("Data/Spawns/SpawnItems/RustyHubble1"), new Vector3(9, 0, 0), 1f);

		GameObject tCrash = Builder.Obj("TutorialCrash");
		tCrash.AddComponent<TutorialCrash>();
		Animator tAnim = tCrash.AddComponent<Animator>();
		tAnim.enabled = false;
		tAnim.AddClipEvent("", 1.5f, "TriggerCrashAnimation");
		tAnim.AddClipEvent("", 3f, "TriggerDeathAnimation");
		tAnim.AddClipEvent("", 5f, "FadeOut");
		tCrash.SetActive(false);

		Builder.Add<Tutorial>(tTutorial, "mLargeAsteroidSpawn", tLarge, "mSmallAsteroidSpawns", tSmall, "mRustySpawn", tRusty,
			"mBGSpawn", EngineHost.GetPrefab("Prefabs/Backgrounds/Junk"), "mBlackOverlay", aHud.transform.Find("BlackOverlay").GetComponent<CanvasGroup>(),
			"mMissiles", aHud.transform.Find("InGamePanel/Button 1/Button/Item Icon").GetComponent<HUDUseItem>(),
			"mHornSound", Clip("Horn"), "mCrashSound", Clip("Crash"), "mImpactSound", Clip("Impact"), "mFallingSound", Clip("Falling"),
			"mCrashParent", tCrash.transform, "rustyIntro", Clip("Rusty Intro"), "rustyIdle", Clip("Rusty Idle"), "rustyOutro", Clip("Rusty Outro"),
			"triforce", EngineHost.GetPrefab("Prefabs/Effects/DaleTriforce"));
	}

	static TestSpawner Spawner(Transform aParent, string aName, SpawnItemData aData, Vector3 aPos, float aInterval) {
		GameObject tObj = Builder.Obj(aName, aParent);
		tObj.transform.position = aPos;
		return Builder.Add<TestSpawner>(tObj, "spawnItemData", aData, "spawnDifficulty", Difficulty.Easy, "mSpawnInterval", aInterval);
	}

	/// <summary>
	/// Damage numbers, the FPS sampler, the dematerialize effect and the quality switch.
	/// </summary>
	static void BuildEffects() {
		Builder.Obj("FPS").AddComponent<FPS>();

		GameObject tDamage = Builder.UI("DamageSpawner");
		tDamage.AddComponent<Canvas>();
		Builder.Add<DamageSpawner>(tDamage, "text", EngineHost.GetPrefab("Prefabs/UI/DamageText"), "healthBarPrefab", EngineHost.GetPrefab("Prefabs/UI/HealthBar"));

		// The effect's own camera draws the Player layer while the truck is dematerialized.
		GameObject tAlpha = Builder.Obj("TruckAlphaRenderer");
		MeshRenderer tRenderer = tAlpha.AddComponent<MeshRenderer>();
		tRenderer.enabled = false;
		tRenderer.sharedMaterial = new Material { name = "TruckAlpha" };
		tRenderer.sharedMaterial.SetFloat("_WaveSizeX", 1f);
		Camera tPlayerCamera = Builder.Obj("PlayerCamera", tAlpha.transform).AddComponent<Camera>();
		tPlayerCamera.enabled = false;
		Builder.Add<TruckAlphaRenderer>(tAlpha, "playerCamera", tPlayerCamera);

		Builder.Obj("QualityChanger").AddComponent<QualityChanger>();
	}

	/// <summary>
	/// GameManager with Shop and LevelManager beside it. The debug fields keep their shipped values.
	/// The ending crash and the credits wait inactive until the last boss falls; their animation
	/// events are entry events, as GameManager rebinds the crash animator and shows the credits.
	/// </summary>
	static void BuildGameManager(HUD aHud) {
		GameObject tCrash = Builder.Obj("EndingCrash");
		Transform tEffects = Builder.Obj("Effects", tCrash.transform).transform;
		Builder.Obj("Crash", tEffects);
		GameObject tTriforce = Builder.Obj("Triforce", tEffects);
		tTriforce.AddComponent<AudioSource>();
		tTriforce.AddComponent<PVAudioSource>();
		// The crash has its own camera while GameManager switches the main one off.
		GameObject tCrashCamera = Builder.Obj("Camera", tCrash.transform);
		tCrashCamera.tag = "MainCamera";
		tCrashCamera.transform.position = new Vector3(0, 0, -10);
		tCrashCamera.AddComponent<Camera>().orthographic = true;
		tCrash.AddComponent<EndingCrash>();
		Animator tCrashAnim = tCrash.AddComponent<Animator>();
		tCrashAnim.AddClipEvent("", 2f, "TriggerCrash");
		tCrashAnim.AddClipEvent("", 6f, "TriggerTriforce");
		tCrash.SetActive(false);

		GameObject tCredits = Builder.Obj("EndCredits");
		tCredits.AddComponent<EndCredits>();
		tCredits.AddComponent<Animator>().AddClipEvent("", 30f, "End");
		tCredits.SetActive(false);

		GameObject tManager = Builder.Obj("GameManager");
		tManager.AddComponent<AudioSource>().loop = true;
		tManager.AddComponent<Shop>();
		tManager.AddComponent<LevelManager>();
		Builder.Add<GameManager>(tManager, "mEndingCrash", tCrash, "mEndingCredits", tCredits,
			"mCripplingOverlay", aHud.transform.Find("BayPanel/CripplingOverlay").GetComponent<CanvasGroup>(),
			"startInBay", true, "requireCargo", true, "resetSaveData", false, "resetTutorial", false, "skipTutorial", false,
			"mEndLevelChest", EngineHost.GetPrefab("Prefabs/EndLevelChest"), "mCoinPrefab", EngineHost.GetPrefab("Prefabs/Coin"));
	}

	static AudioClip Clip(string aName) {
		return new AudioClip { name = aName };
	}
}
