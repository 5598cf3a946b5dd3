/*
 * Coordinates one play session. On startup it reads tutorial progress and debug flags from
 * PlayerPrefs, loads the save, and then either opens the bay or launches a test level straight
 * away. Setting State to Bay or InGame switches the music, background, camera and object cleanup
 * between the two modes. Levels end through EndLevel, which runs CoStop and leaves
 * mIsStoppingLevel set until SendToBay returns everything to the bay and records completion. Other
 * code reads the cached screen extents and calls the spawn-position and coin helpers here, which
 * all measure from the camera's orthographic bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using MKGlowSystem;



/// <summary>
/// Singleton that other scripts reach through Instance. Awake assigns it, so another script's Awake
/// can run before it is set.
/// </summary>
[RequireComponent(typeof(Shop))][RequireComponent(typeof(LevelManager))] //THe main class that manages everything.
public class GameManager : MonoBehaviour {

	/// <summary>
	/// Globals
	/// </summary>
	public static GameManager Instance;

	/// <summary>
	/// Backing field for State. Assign through the property so its mode-switch side effects run.
	/// </summary>
	private State mState;
	[SerializeField] private GameObject mEndingCrash;
	[SerializeField] private GameObject mEndingCredits;

	[SerializeField]
	private CanvasGroup mCripplingOverlay;

	[Header("Debug Variables")]
	[SerializeField] private bool startInBay = true;
	[SerializeField] private bool requireCargo = true;
	[SerializeField] public LevelData mTestLevel;
	[SerializeField] private Difficulty testLevel;
	/// <summary>
	/// In Start, if resetTutorial is also set and progress is exactly 100, only the tutorial key is
	/// deleted and the save is kept. Otherwise the whole save is reset.
	/// </summary>
	[SerializeField, Header("WARNING: To use this, check it, play, stop play, and uncheck.")] bool resetSaveData;
	[SerializeField, Header("ONLY resets tutorial if 100% completed")] bool resetTutorial;
	[SerializeField] bool skipTutorial;
	/// <summary>
	/// Written into tutorial_completed when skipTutorial is set. Start then branches on this value:
	/// 50 and 75 land in the matching tutorial steps, and any value below 75 triggers
	/// ResetSaveData(true).
	/// </summary>
	[SerializeField] int tutorialSkipNumber = 50;

	[SerializeField] private GameObject mEndLevelChest;

	private AudioSource mAudio;
	AudioClip mBayMusic;
	AudioClip mGameMusic;

	[SerializeField]
	Vector2 mScreenExtents;
	float mLeftSideX;
	/// <summary>
	/// Camera position captured in Awake. Entering InGame moves the main camera back here.
	/// </summary>
	Vector3 mCameraSpawnPos;

	GameObject newChest;
	/// <summary>
	/// Set by EndLevel and cleared at the end of SendToBay, so a second EndLevel call during the
	/// end sequence is ignored.
	/// </summary>
	bool mIsStoppingLevel = false;
	/// <summary>
	/// Outcome handed from CoStop to SendToBay, which runs later and can also force it to true.
	/// </summary>
	bool mSuccess = false;

	public State State {
		get {
			return mState;
		}
		// The value is stored first, then side effects run only for Bay and InGame. Assigning the
		// same value again repeats them.
		set {
			mState = value;
			switch (value) {
			// Bay plays the bay music, deregisters the player from Juice, hides the background and
			// destroys every spawned object.
			case State.Bay:
				//Set screen sleep timeout back to default
				Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;

				mAudio.clip = mBayMusic;
				mAudio.Play();

				//Juice
				Juice.Instance.DeregisterObject(Player.Instance.transform, null);

				//Background Controller
				BGController.Instance.gameObject.SetActive(false);

				//Object Manager
				ObjectManager.Instance.DeregisterAndDestroyAll();
				ObjectManager.Instance.ClearAll();

				break;
			case State.InGame:
				//Keep the screen awake while playing
				Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

				//dock
				if (Dock.Instance != null) {
					Dock.Instance.gameObject.SetActive(true);
					Dock.Instance.Show();
				}

				// This component's own clip starts here, and the Music singleton also switches its
				// track a few lines later.
				mAudio.clip = mGameMusic;
				mAudio.Play();

				
				//Camera Position
				Camera.main.transform.position = mCameraSpawnPos;
				

				//Background Controller
				BGController.Instance.gameObject.SetActive(true);
				BGController.Instance.ReloadBG();
				BGController.Instance.ResetParallaxStrength();

				//Music
				Music.Instance.SwitchMusic(MusicAreas.InGame);


				//Item Tutorial
				if (PlayerPrefs.GetInt("tutorial_completed") == 50) {
					
					//Start level (Enemies, items, objects, all that)
					HUD.Instance.ShowInGameDialog("Nate", "Oh... I forgot to mention: This is an extremely dangerous area... If anything comes your way, just shoot it and you'll probably survive.", delegate {
						// This two-step dialog plays only at tutorial progress 50. Spawning and
						// progress stay off until the second dialog closes.
						HUD.Instance.ShowProgressTutorialOverlay();
						HUD.Instance.ShowInGameDialog("Nate","Finally, this bar tracks how close you are to the current item. Now go get it!", delegate {
							HUD.Instance.HideProgressTutorialOverlay();
							//Start Spawning, progressing, and "Start" the level for real.
							Player.Instance.PrepareForLevelStart();
							LevelManager.Instance.SpawningActive = true;
							LevelManager.Instance.CanProgress = true;
						}, 0, Nate.Instance.CurrentNate.Icon);
					}, 0, Nate.Instance.CurrentNate.Icon);

				}
				else {
					// Outside that tutorial step the level starts at once, with the player
					// prepared before spawning is enabled.
					Player.Instance.PrepareForLevelStart();
					//Start Spawning, Progressing, and "Start" the level for real.
					LevelManager.Instance.SpawningActive = true;
					LevelManager.Instance.CanProgress = true;
				}

				break;
			default:
				break;
			}
		}
	}
	public bool StartInBay {
		get {
			return startInBay;
		}
	}

	public Quality Quality {
		get {
			// Falls back to High when no value is stored. Start also writes High on the first run.
			return (Quality)PlayerPrefs.GetInt("quality", (int)Quality.High);
		}
	}

	public void SetQuality (int aQuality) {
		// Only 0, 1 and 2 are accepted. Anything else returns without saving.
		if (aQuality < 0 || aQuality > 2) {
			return;
		}

		PlayerPrefs.SetInt("quality", aQuality);

		// The glow effect runs only above level 0.
		Camera.main.gameObject.GetComponent<MKGlow>().enabled = (aQuality > 0);

		BGController.Instance.ReloadBG();

		// FindObjectsOfType returns only active objects, so inactive QualityChanger objects are
		// not updated here.
		QualityChanger[] c = FindObjectsOfType(typeof(QualityChanger)) as QualityChanger[];
		for (int i = 0; i < c.Length; i++) {
			c[i].UpdateQuality();
		}
	}

	void Awake() {
		//Lock fps to 30
		QualitySettings.vSyncCount = 0;
		// vSync is switched off because Unity ignores targetFrameRate while vSync is on.
		Application.targetFrameRate = 30;

		Instance = this;


		//Other (Could be changed)
		mAudio = GetComponent<AudioSource>();
		// Extents are cached once here. FindEnemySpawnPositions, FindEnemySpawnPos and
		// ScreenExtents use this copy, while FindSpawnPos re-measures on each call.
		mScreenExtents = ObjectManager.OrthographicBounds(Camera.main).extents;
		mCameraSpawnPos = Camera.main.transform.position;
		mCripplingOverlay.gameObject.SetActive(false);
	}

	void Start () {

		#region Setting up debug

		// The debug block runs before the progress checks below, so the value written by
		// skipTutorial decides which tutorial branch is taken.
		if (resetSaveData && resetTutorial && PlayerPrefs.GetInt("tutorial_completed") == 100) {
			PlayerPrefs.DeleteKey("tutorial_completed");
		}
		else if (resetSaveData) {
			Player.Instance.PlayerData.ResetSaveData();
		}
		if (skipTutorial) {
			PlayerPrefs.SetInt("tutorial_completed", tutorialSkipNumber);
		}
		if (!PlayerPrefs.HasKey("quality")) {
			PlayerPrefs.SetInt("quality", (int)Quality.High);
		}

		#endregion

		// Any progress below 75, including 0 when the key is absent, resets save data with the
		// true flag before loading.
		if (PlayerPrefs.GetInt("tutorial_completed") < 75) {
			Player.Instance.PlayerData.ResetSaveData(true);
		}

		// Load the game
		Player.Instance.PlayerData.LoadGame();

		#region Set up music

		mBayMusic = Resources.Load<AudioClip>("Sound/Music/Bay Music");
		mGameMusic = Resources.Load<AudioClip>("Sound/Music/In Game Music 1");
		#endregion

		//Do tutorial stuff
		if (PlayerPrefs.GetInt("tutorial_completed") < 50) {
			// Before step 50 the tutorial takes over and Start returns, so State is not set to Bay
			// and the test-level code is skipped.
			Tutorial.Instance.StartTutorial();
			return;
		} else if (PlayerPrefs.GetInt("tutorial_completed") == 50) {
			HUD.Instance.OpenBay(true);

			Nate.Instance.DefaultNate();
			// The overlay is shown during dialogs and hidden while the player is pointed at the
			// map and cargo. Each step chains to the next through its completion callback.
			mCripplingOverlay.gameObject.SetActive(true);
			HUD.Instance.ShowInGameDialog("Nate", "You had quite a crash there, didn't you! It also looks like Rusty Hubble stole your cargo.", delegate {
				HUD.Instance.ShowInGameDialog("Nate","Luckily... I know where he hangs out.", delegate {
					HUD.Instance.HighlightMapOverlay(delegate {
						HUD.Instance.OpenBayModalHUD((int)HUD.ModalWindows.Map);
						// The overlay is hidden one second after the map window opens. The
						// map-section highlight waits for its own callback.
						Juice.Instance.Delay(1, delegate {
							mCripplingOverlay.gameObject.SetActive(false);
						}, null);
						HUD.Instance.HighlightMapSection(delegate {
							mCripplingOverlay.gameObject.SetActive(true);
							HUD.Instance.ShowInGameDialog("Nate", "We've got some old broken portals that will get you out there if you repair them.", delegate {
								HUD.Instance.ShowInGameDialog("Nate", "I'll build you a repair kit if you collect all the items on this list.", delegate {

									HUD.Instance.HighlightCargo(delegate {
										mCripplingOverlay.gameObject.SetActive(false);
										HUD.Instance.ShowInGameDialog("Nate", "Press Launch when you're ready to go retrieve the first repair kit item.", delegate {
											HUD.Instance.HighlightCargoLaunch();
										}, 0, Nate.Instance.CurrentNate.Icon);
									});
								}, 0, Nate.Instance.CurrentNate.Icon);

							}, 0, Nate.Instance.CurrentNate.Icon);

						});
					});
				}, 0, Nate.Instance.CurrentNate.Icon);
			}, 0, Nate.Instance.CurrentNate.Icon);
		} else if (PlayerPrefs.GetInt("tutorial_completed") == 75) {
			Nate.Instance.DefaultNate();
			HUD.Instance.RunItemTutorial();
		}
		{
			//Start in the bay
			State = State.Bay;

			// This bare block runs on every path that did not return above.
			if (!StartInBay)
				requireCargo = false;

			// Without cargo, the level at index 7 of CurrentLevels is picked directly.
			if (!requireCargo)
				LevelManager.Instance.CurrentLevel = LevelManager.Instance.CurrentLevels[7];
		}

		if (StartInBay) {
			HUD.Instance.OpenBay(false);
		}
		else {
			int levelData = 0;
			// Difficulty picks a CurrentLevels index: Easy 0, Medium 6, Hard 14. Any other value
			// stays at 0.
			switch (testLevel) {
				case Difficulty.Easy:
					levelData = 0;
					break;
				case Difficulty.Medium:
					levelData = 6;
					break;
				case Difficulty.Hard:
					levelData = 14;
					break;
				default:
					break;
			}

			Shop.Instance.ForceBuyShotgun();

			LevelManager.Instance.CurrentLevel = LevelManager.Instance.CurrentLevels[levelData];

			// A level asset set in the inspector overrides the difficulty pick.
			if (mTestLevel != null)
				LevelManager.Instance.SetLevelByData(mTestLevel);

			HUD.Instance.StartLevel(true);
		}
	}

	public Vector3 FindSpawnPos(float aXVarMin = 0, float aXVarMax = 0, 
	                            float aYVarMin = 0, float aYVarMax = 0) {

		float aRandX, aRandY;

		// Each factor multiplies the camera's half-size, so with all factors at 0 the result is
		// (0, 0, 0).
		Vector2 orthographicExtents = ObjectManager.OrthographicBounds(Camera.main).extents;
		aRandX = Random.Range(orthographicExtents.x * aXVarMin, orthographicExtents.x * aXVarMax);
		aRandY = Random.Range(orthographicExtents.y * aYVarMin, orthographicExtents.y * aYVarMax);

		return new Vector3(aRandX, aRandY, 0f);
	}

	/// <summary>
	/// Returns aNumSpawns points for one enemy wave. They start from a base point just beyond the
	/// right edge and are spread out according to the pattern.
	/// </summary>
	public Vector2[] FindEnemySpawnPositions(EnemySpawnPattern aPattern, int aNumSpawns) {
		Vector2[] positions = new Vector2[aNumSpawns];
		// The base point sits 20 percent past the right half-width, at y = -1.
		Vector2 respawnPos = new Vector2(mScreenExtents.x + mScreenExtents.x*0.2f,-1);
		// Horizontal spread is a quarter of the half-width. Vertical spread grows by half a unit
		// per enemy.
		Vector2 variationToSpawnPos = new Vector2(mScreenExtents.x*0.25f, aNumSpawns*0.5f);
		// One shared random height is used by both uniform patterns, so each of those rows sits at
		// a single y.
		float yRandPos = Random.Range(-mScreenExtents.y*0.6f,mScreenExtents.y-1);

		for(int i = 0; i < aNumSpawns; i++) {
			switch(aPattern) {
				case EnemySpawnPattern.LeftRight:


					// -1 marks the lower half, +1 the upper half, and 0 the single middle enemy of
					// an odd count.
					int mNumberBasedOnPos = 0;

					if (i+1 != Mathf.CeilToInt(aNumSpawns / 2f)) {
						if ( i+1 > Mathf.CeilToInt(aNumSpawns / 2f)) {
							mNumberBasedOnPos = 1;
						} else {
							mNumberBasedOnPos = -1;
						}
					} else {
						if ( aNumSpawns % 2 == 0) {
							mNumberBasedOnPos = -1;
						} else {
							mNumberBasedOnPos = 0;
						}
					}

					float numberOfSpawns = Mathf.CeilToInt(aNumSpawns / 2f);

					// The distance from the middle divides the spread, so enemies nearer the
					// middle are pushed further right and further up or down. With 3 enemies, i=0
					// gets (0.25x, -1.5), i=1 gets no offset, and i=2 gets (0.25x, +1.5). With 4
					// enemies, the y offsets are -1, -2, +2, +1, and the outer two get half the x
					// offset.
					float unitFromCenter = Mathf.Abs(((aNumSpawns % 2 == 0) ?
					                                (mNumberBasedOnPos == -1) ?
					                                 i : i + 1 :
					                                 i+1) - numberOfSpawns);

					//Error check if the results equals to 0.
					unitFromCenter = (aNumSpawns % 2 == 0 && unitFromCenter == 0) ? Mathf.Abs(i - numberOfSpawns) : unitFromCenter;

					Vector2 variationSpawn = (mNumberBasedOnPos == 0) ? Vector2.zero : new Vector2((variationToSpawnPos.x/unitFromCenter), mNumberBasedOnPos * ( variationToSpawnPos.y / unitFromCenter));

					positions[i] = respawnPos + variationSpawn;
					break;
				case EnemySpawnPattern.LeftRight2:
					//Unused
					break;
				case EnemySpawnPattern.LeftRightUniform:
					// Rows run right from the base, 2 units apart here and 0.5 units in the next
					// pattern. Each sits at yRandPos added to the base's -1.
					positions[i] = respawnPos + new Vector2(i*2, yRandPos);

					break;
				case EnemySpawnPattern.LeftRightUniform2:
					positions[i] = respawnPos + new Vector2(i*0.5f, yRandPos);
					break;
				case EnemySpawnPattern.UpDown:
					// A column at the base x, stepping down from near the top edge by a share of
					// the height per index.
					positions[i] = new Vector2(respawnPos.x, mScreenExtents.y - 1.25f - ((mScreenExtents.y - 1f)*2/aNumSpawns*i+1));
					break;
				case EnemySpawnPattern.ScatteredFromPosition:
					// Scattered up to 3 units right of the base, at a random height covering most
					// of the screen.
					positions[i] = new Vector2(respawnPos.x+ Random.Range(0f,3f), Random.Range(-mScreenExtents.y*0.9f,mScreenExtents.y - 1f));
					break;

				default:
					break;
			}
		}

		// Any point left of the right screen edge is pushed one unit past it. Patterns that set
		// nothing, such as LeftRight2, end up at (edge + 1, 0).
		for(int i = 0; i < positions.Length; i++) {
			if(positions[i].x < ScreenExtents.x) {
				positions[i].x = ScreenExtents.x+1;
			}

		}


		return positions;
	}

	public Vector3 FindEnemySpawnPos () {
		float aRandX;

		aRandX = Instance.ScreenExtents.x;
		// The first assignment is overwritten. x lands 1.2 to 1.5 half-widths right of the origin,
		// and y within 80 percent of the half-height.
		aRandX = Random.Range(Instance.ScreenExtents.x * 1.2f, Instance.ScreenExtents.x * 1.5f);


		float aRandY;
		aRandY = Random.Range(Instance.ScreenExtents.y * -0.8f, Instance.ScreenExtents.y * 0.8f);

		return new Vector3(aRandX, aRandY, 0f);
	}

	public void EndLevel (bool aSuccess) {
		// Ignored while a stop is already running or while in the bay.
		if (mIsStoppingLevel || State == State.Bay) {
			return;
		}

		mIsStoppingLevel = true;
		// On failure, spawning stops and the player's death plays at once.
		if (!aSuccess) {
			LevelManager.Instance.SpawningActive = false;
			Player.Instance.PlayerVisuals.Death();
			StartCoroutine(CoStop(3, aSuccess));
		}
		else {
			//Finally, Stop the level
			StartCoroutine(CoStop(5, aSuccess));
		}
	}

	/// <summary>
	/// Contains no waits, so it runs to completion when started. The wait time matters only on the
	/// failure path, where Juice.Delay uses it (3 seconds from EndLevel).
	/// </summary>
	IEnumerator CoStop (int aWaitTimeInSeconds, bool aSuccess) {
		mSuccess = aSuccess;
		if (aSuccess) {

			if (PlayerPrefs.GetInt("tutorial_completed") == 50) {
				HUD.Instance.ShowInGameDialog("Nate", "There it is! Open it up and head back back to the shop so I can store it safely.", () => { }, 0, Nate.Instance.CurrentNate.Icon);
			}


			// The chest appears two units past the right edge and slides to (2, -1) over two
			// seconds. Its EndLevelChest script is enabled only when it arrives.
			newChest = Instantiate(mEndLevelChest, new Vector3(ScreenExtents.x + 2f, 0, 0), Quaternion.identity) as GameObject;

			Juice.Instance.MoveTo(newChest.transform, 2, new Vector3(2,-1,0), false, Juice.Instance.Exponential, delegate  {
				newChest.GetComponent<EndLevelChest>().enabled = true;
			});


			// The player glides to (-2, 0) over one second, and parallax stops on arrival.
			// Movement and input are turned off immediately.
			Player.Instance.PlayerMovement.MoveTo((Vector3.zero - new Vector3(2,0,0)), 1, delegate  {
				BGController.Instance.StopParallax();
			});

			Player.Instance.PlayerMovement.CanMove = false;
			Player.Instance.PlayerInput.Activated = false;
		}
		else {
			Juice.Instance.Delay(aWaitTimeInSeconds, delegate  {
				Instance.SendToBay(false);
			}, null);
		}
		yield break;
	}

	public void SendToBay (bool aForceSuccess = false) {
		// Returns without changes if already in the bay, or if the cargo or current level is
		// missing.
		if(State == State.Bay || Player.Instance.PlayerData.CurrentCargo == null || LevelManager.Instance.CurrentLevel == null)
			return;

		if (aForceSuccess)
			mSuccess = true;

		LevelManager.Instance.StopLevel(mSuccess);


		// Level data is added only on success, and only once.
		if (mSuccess && !Player.Instance.PlayerData.CompletedLevels.Contains(LevelManager.Instance.CurrentLevel.Data)) {
			Player.Instance.PlayerData.CompletedLevels.Add(LevelManager.Instance.CurrentLevel.Data);
		}

		HUD.Instance.GameCompletion(Player.Instance.PlayerData.PercentComplete);
		HUD.Instance.CompleteLevel(mSuccess);
		Player.Instance.Reset();


		// The chest is destroyed one second later rather than at once.
		if (newChest != null) {
			Juice.Instance.Delay(1, delegate  {
				Destroy(newChest);
			}, null);
		}
		// Cleared last so EndLevel works again for the next level.
		mIsStoppingLevel = false;

	}
		
	public Vector2 ScreenExtents {
		get {
			return mScreenExtents;
		}
	}

	#region Coin spawning
	public void SpawnCoins(int aNumCoins, Vector2 aPos, bool aBoss = false) {
		// Booster coins are appended. With aNumCoins 5 and MoneyBooster 2, seven coins spawn and
		// the last two (i = 5 and 6) get Value 1.
		aNumCoins += Player.Instance.PlayerData.MoneyBooster;
		StartCoroutine(CoSpawnCoins(aNumCoins, aPos, aBoss));
	}

	[SerializeField]
	GameObject mCoinPrefab;
	/// <summary>
	/// Non-boss coins all spawn in one frame. Boss coins are released 0.05 seconds apart.
	/// </summary>
	IEnumerator CoSpawnCoins(int aNumCoins, Vector2 aPos, bool aBoss = false) {
		for (int i = 0; i < aNumCoins; i++) {
			// Spawn a coin
			GameObject newCoin = ObjectManager.Instantiate(mCoinPrefab, aPos, Quaternion.identity);
			// Boss coins are not registered with ObjectManager's spawn list.
			if(!aBoss)
				ObjectManager.Instance.RegisterSpawnItem(newCoin);
			Coin newCoinCoin = newCoin.GetComponent<Coin>();
			newCoinCoin.IsBoss = aBoss;
			
			if (i >= aNumCoins - Player.Instance.PlayerData.MoneyBooster) {
				newCoinCoin.Value = 1;
			}
			
			// Each coin is pushed toward a random point on a circle around aPos. The radius is
			// 0.5, or 0.25 to 0.5 for boss coins.
			Vector2 randEdge = RandomCircle(aPos, aBoss == true ? Random.Range(0.25f, 0.5f) : 0.5f);

			Juice.Instance.ApplyForce(newCoin.transform, 0.7f, randEdge);

			// Wait a bit
			if(aBoss)
				yield return new WaitForSeconds(0.05f);
		}
		yield break;
	}

	public Vector2 RandomCircle(Vector2 aCenter, float aRadius, float aAngle = -1) {
		// -1 means a random angle from 0 to 360 degrees, so an angle of exactly -1 cannot be
		// requested.
		float ang = aAngle == -1 ? Random.value * 360 : aAngle;
		Vector2 pos;
		// Sine on x and cosine on y put angle 0 straight up and 90 to the right. For example,
		// radius 1 at 90 degrees gives aCenter + (1, 0).
		pos.x = aCenter.x + aRadius * Mathf.Sin(ang * (Mathf.PI/180));
		pos.y = aCenter.y + aRadius * Mathf.Cos(ang * (Mathf.PI/180));
		return pos;
	}
	#endregion

	#region Ending crash
	public Transform EndingCrashParent {
		get {
			return mEndingCrash.transform;
		}
	}

	public GameObject EndingCreditsObject {
		get {
			return mEndingCredits;
		}
	}

	GameObject mMainCamera;
	/// <summary>
	/// Turns the main camera off and the crash parent on. After 10 seconds the credits roll, and
	/// 2.5 seconds later the camera is restored and the passed object dies.
	/// </summary>
	public void StartEndingCrash (RustyHubble aHubble) {
		BGController.Instance.mParallaxStrength = -1;
		mMainCamera = Camera.main.gameObject;
		mMainCamera.SetActive(false);
		EndingCrashParent.gameObject.SetActive(true);
		// Animator bindings are resolved by object names in the hierarchy, and the Rebind below
		// runs after this rename.
		aHubble.gameObject.name = "Rusty_Hubble_Form1";
		aHubble.enabled = false;
		Juice.Instance.Delay(0.01f, delegate {
			EndingCrashParent.GetComponent<Animator>().Rebind();
		}, null);
		Juice.Instance.Delay(10, delegate {

			HUD.Instance.RollCredits();
			Juice.Instance.Delay(2.5f, delegate {
				mEndingCredits.gameObject.SetActive(true);
				// Detached while keeping its world position, before the crash parent is switched
				// off.
				Player.Instance.transform.SetParent(null, true);
				EndingCrashParent.gameObject.SetActive(false);
				BGController.Instance.gameObject.SetActive(false);
				mMainCamera.SetActive(true);
				LevelManager.Instance.CanProgress = false;
				aHubble.enabled = true;
				aHubble.Die(false);
			}, null);
		}, null);
	}


	public void StartEndingCredits () {

	}
	#endregion
}
