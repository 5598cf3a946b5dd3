/*
 * Runs the scripted tutorial level and also holds shared pieces: upgrade data, a recyclable base
 * class and an object pool. StartTutorial prepares a fresh save and a quiet level, plays the
 * opening dialog and fades in. Update then advances a state machine driven by player movement, the
 * first kill and MissilesActivated, which leads to RustyIntro and its staged crash scene. Intro,
 * RustyIntro and several other states act as idle states while delayed callbacks run, so each step
 * is scheduled only once. EndTutorial reloads the active scene after three seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

[RequireComponent(typeof(PVAudioSource))]
public class Tutorial : MonoBehaviour {

    public static Tutorial Instance;

	/// <summary>
	/// The current step; Update reads it every frame and delayed callbacks advance it.
	/// </summary>
	TutorialState mState;

	[SerializeField]
	TestSpawner mLargeAsteroidSpawn;

	[SerializeField]
	TestSpawner[] mSmallAsteroidSpawns;

	[SerializeField]
	TestSpawner mRustySpawn;

    [SerializeField]
    GameObject mBGSpawn;

	[SerializeField]
	CanvasGroup mBlackOverlay;

    [SerializeField]
    HUDUseItem mMissiles;

    [SerializeField]
    AudioClip mHornSound;

    [SerializeField]
    AudioClip mCrashSound;

    [SerializeField]
    AudioClip mImpactSound;

    [SerializeField]
    AudioClip mFallingSound;

    [SerializeField]
    Transform mCrashParent;

    [SerializeField]
    AudioClip rustyIntro;

    [SerializeField]
    AudioClip rustyIdle;

    [SerializeField]
    AudioClip rustyOutro;

    [SerializeField]
    GameObject triforce;

    PVAudioSource mAudio;

    /// <summary>
    /// Position recorded when movement is enabled; Update measures the player's movement from here.
    /// </summary>
    Vector3 mPlayerStartPos;

	/// <summary>
	/// Read by Player and PlayerCombat to pick tutorial behaviour: no delayed movement respawn, a
	/// start move instead of the dock, and a cargo floor of 25.
	/// </summary>
	public bool InTutorial;

	// Use this for initialization
	void Awake () {
		mBlackOverlay.gameObject.SetActive(false);
        if (Instance == null)
        {
            Instance = this;
        }
        mAudio = GetComponent<PVAudioSource>();

	}
	
	// Update is called once per frame
	void Update () {
		switch (mState)
		{
		case TutorialState.WaitingForInput:
			// Distance is measured in the XY plane, so moving more than one unit counts as the
			// first input.
			if (Vector2.Distance(mPlayerStartPos, Player.Instance.transform.position) > 1f)
			{
				HUD.Instance.ShowTutorialIcon("thumb", true);
				// Intro is idle, so this block runs once while the two delays play out: wave one
				// starts after 2 seconds, and shooting unlocks 1 second after that.
				mState = TutorialState.Intro;
				Juice.Instance.Delay(2f, ()=>{
					mState = TutorialState.AsteroidWave1;
					mLargeAsteroidSpawn.Active = true;
					mLargeAsteroidSpawn.Spawn();
                    Juice.Instance.Delay(1f, ()=>{
                    HUD.Instance.ShowTutorialIcon("asteroid", false);
                        Player.Instance.PlayerCombat.BlockShoot = false;
                    });
				});
			}
			break;

		case TutorialState.AsteroidWave1:
			// The first kill ends the wave: shooting is blocked again, the large spawner stops,
			// and any leftover spawned item is destroyed.
			if (Player.Instance.PlayerData.NumEnemiesKilled > 0)
			{
                Player.Instance.PlayerCombat.BlockShoot = true;
				HUD.Instance.ShowTutorialIcon("asteroid", true);
				mLargeAsteroidSpawn.Active = false;
				if (mLargeAsteroidSpawn.spawnItemInstance != null)
				{
					Destroy(mLargeAsteroidSpawn.spawnItemInstance);
				}
				mState = TutorialState.Intro;
				Juice.Instance.Delay(1f, ()=>{
					foreach (TestSpawner spawner in mSmallAsteroidSpawns) {
						spawner.Spawn();
					}
					mMissiles.FlashHighlight();
					Juice.Instance.Delay(1f, ()=>{
						// WaitingForMissiles is set only when the icon call invokes its callback,
						// so MissilesActivated returns false until then.
						HUD.Instance.ShowTutorialIcon("button", false, ()=>{
				            mState = TutorialState.WaitingForMissiles;
						});
					});
				});
			}
			break;
		case TutorialState.WaitingForMissiles:
			break;
        // Switching to RustyIntro right away keeps the 3-second delay from being scheduled again
        // on the next frame.
        case TutorialState.MissilesFired:
            Juice.Instance.Delay(3f, () =>
                {
                    RustyIntro();
                });
            mState = TutorialState.RustyIntro;
			break;
		case TutorialState.RustyIntro:
			break;
		case TutorialState.Crash:
			break;
        case TutorialState.Nates:
            break;
        case TutorialState.NateDialog:
            break;
		default:
			break;
		}
	}

	/// <summary>
	/// Setup runs in order here, and the rest of the intro continues inside the dialog callbacks.
	/// </summary>
	public void StartTutorial()
	{
		Player.Instance.PlayerData.ResetSaveData(true);
        InTutorial = true;
		mState = TutorialState.Intro;
		Shop.Instance.ForceBuyShotgun();
	Shop.Instance.ForceBuyMissiles();
        Player.Instance.PlayerData.ResetSaveData(true);
        LevelManager.Instance.CurrentLevel = LevelManager.Instance.CurrentLevels[0];
        HUD.Instance.StartLevel();
		HUD.Instance.CloseNateQuote();
		LevelManager.Instance.CurrentLevel.Active 	= false;
		LevelManager.Instance.SpawningActive 		= false;
        Player.Instance.PlayerCombat.BlockShoot = true;
        Player.Instance.PlayerData.ResetSaveData(true);
        Music.Instance.SwitchMusic(MusicAreas.Tutorial);
        Music.Instance.SetVolume(0.5f);
		mBlackOverlay.gameObject.SetActive(true);
		mBlackOverlay.alpha = 1f;
		Dock.Instance.enabled = false;
		Dock.Instance.GetComponent<Animator>().enabled = false; 
        GameManager.Instance.SetQuality(2);
		HUD.Instance.ShowInGameDialog("Dale Kepler", "Where am I!?", () =>{
			HUD.Instance.ShowInGameDialog("Dale Kepler", "I've never quite been this far out... I need to be careful with this precious cargo on board.", () =>{
				Dock.Instance.gameObject.SetActive(false);
				Player.Instance.gameObject.SetActive(true);
                // Samples the frame rate with 4 as the argument. Below 20, quality drops to 0;
                // below 30, it drops to 1; otherwise the 2 set earlier stays. For example, 25 fps
                // gives 1.
                FPS.Instance.SampleFPS(4, (float aFPS) =>{
                    if (aFPS < 20)
                    {
                        GameManager.Instance.SetQuality(0);
                    }
                    else if (aFPS < 30)
                    {
                        GameManager.Instance.SetQuality(1);
                    }
                });
				// The overlay fades to 0 over 3.5 seconds. Half a second after that, the start
				// position is taken and movement is enabled before the tutorial waits for input.
				Juice.Instance.FadeGroup(mBlackOverlay, 3.5f, 0, true, ()=>{
					mBlackOverlay.gameObject.SetActive(false);
					HUD.Instance.ShowTutorialIcon("thumb", false);
					Juice.Instance.Delay(0.5f, ()=>{
						mPlayerStartPos = Player.Instance.transform.position;
						Player.Instance.PlayerMovement.CanMove = true;
						mState = TutorialState.WaitingForInput;
					});
				});

			}, 0, HUD.Instance.DaleAvatar);
		}, 0, HUD.Instance.DaleAvatar);
		HUD.Instance.CargoIcon = null;

	}

	/// <summary>
	/// Covers the screen and plays the crash sound. After 3 seconds the save is reset, the
	/// completion value is stored, and the active scene is reloaded, which ends the tutorial.
	/// </summary>
	public void EndTutorial()
	{
        mBlackOverlay.gameObject.SetActive(true);
        if (mCrashSound != null)
        {
            mAudio.SetVolume();
            mAudio.AudioSource.PlayOneShot(mCrashSound);
        }
        Juice.Instance.Delay(3, () =>
            {
                Player.Instance.PlayerData.ResetSaveData(true);
                PlayerPrefs.SetInt("tutorial_completed", 50);
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            });
		mBlackOverlay.gameObject.SetActive(true);
		Juice.Instance.FadeGroup(mBlackOverlay, 1f, 1, true, ()=>{

		});
	}

	/// <summary>
	/// Plays the intro clip and loops the idle clip 3 seconds later. It stops player movement and
	/// shooting and moves the player to a fixed point. One second later the spawned enemy appears
	/// with its Enemy component disabled. After three chained dialogs, the crash scene is built
	/// under mCrashParent.
	/// </summary>
	void RustyIntro()
	{
        if (mHornSound != null)
        {
            mAudio.SetVolume();
        }
        mAudio.AudioSource.PlayOneShot(rustyIntro);
        Juice.Instance.Delay(3, () =>
            {
                mAudio.AudioSource.loop = true;
                mAudio.AudioSource.clip = rustyIdle;
                mAudio.AudioSource.Play();
            });
        Player.Instance.PlayerMovement.CanMove = false;
        Player.Instance.PlayerCombat.BlockShoot = true;
        Player.Instance.PlayerMovement.MoveTo(new Vector2(-5.3f, -0.39f), 2, null);
		Juice.Instance.Delay(1f, ()=>{
			GameObject rusty = mRustySpawn.SpawnItem();
			rusty.gameObject.SetActive(true);
            // Starts 3 units right of its spawn point before moving to the origin.
            rusty.transform.position = new Vector3(rusty.transform.position.x + 3, rusty.transform.position.y, rusty.transform.position.z);
			rusty.GetComponent<Enemy>().enabled = false;
            BGController.Instance.mParallaxStrength = 0;
            Juice.Instance.MoveTo(rusty.transform, 2, new Vector2(0, 0), false, Juice.Instance.Exponential, null);
            Juice.Instance.Delay(0.5f, () =>
                {
                    HUD.Instance.ShowInGameDialog("Rusty Hubble", "Well well well... look who it is, big Dale Kepler himself!", () =>
                    {
                        HUD.Instance.ShowInGameDialog("Rusty Hubble", "You've been stealing my business for far too long, and now you're going to pay the price.", () =>
                            {
                                Juice.Instance.MoveTo(rusty.transform, 2, new Vector3(5, 0, 0), false, Juice.Instance.Exponential, () =>
                                    {

                                    });
                                HUD.Instance.ShowInGameDialog("Rusty Hubble", "Looks like this is going to be your final delivery!", () =>
                                {
                                    BGController.Instance.StopParallax();
                                    mAudio.AudioSource.clip = rustyOutro;
                                    mAudio.AudioSource.Play();
                                    mAudio.AudioSource.loop = false;
                                    Juice.Instance.DeregisterObject(rusty.transform);
                                    if (mHornSound != null)
                                    {
                                        mAudio.SetVolume();
                                        mAudio.AudioSource.PlayOneShot(mHornSound);
                                    }
                                    Juice.Instance.Delay(0.1f, () =>
                                        {
                                            // Destroy takes effect at the end of the frame, so
                                            // childCount stays fixed during the loop and every old
                                            // child is removed.
                                            for (int i = 0; i < mCrashParent.transform.childCount; i++)
                                            {
                                                Destroy(mCrashParent.GetChild(i).gameObject);
                                            }

                                            GameObject triforceInst = Instantiate(triforce, Vector3.zero, Quaternion.identity) as GameObject;
                                            triforceInst.transform.SetParent(mCrashParent);
                                            triforceInst.transform.position = new Vector3(999, 999, 999);
                                            triforceInst.gameObject.SetActive(false);
                                            triforceInst.gameObject.name = "DaleTriforce";

                                            GameObject BGSpawnObj = (GameObject)GameObject.Instantiate(mBGSpawn);
                                            BGSpawnObj.transform.parent = mCrashParent;
                                            BGSpawnObj.transform.position = new Vector3(9.77f, -8.44f, 0);
                                            BGSpawnObj = (GameObject)GameObject.Instantiate(mBGSpawn);
                                            BGSpawnObj.transform.parent = mCrashParent;
                                            BGSpawnObj.transform.position = new Vector3(-3.5f, 0, 0);

                                            // The player, camera, dock and spawned enemy are
                                            // reparented under the crash parent, so animating that
                                            // parent carries them along.
                                            Player.Instance.transform.SetParent(mCrashParent);
                                            Camera.main.transform.SetParent(mCrashParent);
                                            Dock.Instance.transform.SetParent(mCrashParent);
                                            Dock.Instance.gameObject.SetActive(true);
                                            Dock.Instance.gameObject.GetComponent<Animator>().enabled = false;
                                            Dock.Instance.transform.position = new Vector3(100, 100, 100);
                                            rusty.transform.SetParent(mCrashParent);
                                            rusty.gameObject.name = "Rusty_Hubble_Tutorial";
                                            mCrashParent.gameObject.SetActive(true);
                                            mCrashParent.GetComponent<Animator>().enabled = true;
                                            // Rebinding after 0.02 seconds makes the animator
                                            // re-resolve its bindings with the new children in
                                            // place.
                                            Juice.Instance.Delay(0.02f, () =>
                                                {
                                                    mCrashParent.GetComponent<Animator>().Rebind();
                                                });
                                            Dock.Instance.transform.position = new Vector3(9.01f, -26.74f, -10);
                                            rusty.GetComponent<Enemy>().enabled = false;
                                            ObjectManager.Instance.DeregisterSpawnItem(rusty);
                                        });
                                }, 0, HUD.Instance.RustyAvatar);
                            }, 0, HUD.Instance.RustyAvatar);
                    }, 0, HUD.Instance.RustyAvatar);
                });
		});
	}

	/// <summary>
	/// Only in WaitingForMissiles does it advance to MissilesFired, update the button icon and
	/// return true; any other state returns false.
	/// </summary>
	public bool MissilesActivated()
	{
		if (mState != TutorialState.WaitingForMissiles)
		{
			return false;
		}
		mState = TutorialState.MissilesFired;
		HUD.Instance.ShowTutorialIcon("button", true);
		return true;
	}

	/// <summary>
	/// Clearing InTutorial switches Player and PlayerCombat back to their normal behaviour.
	/// </summary>
	void FinishTutorial()
	{

		InTutorial = false;
	}
}

/// <summary>
/// Serialized upgrade data with read-only access; SwapGun, SwapAttachment and SwapPerk apply each
/// unlocked entry through ApplyUpgrade.
/// </summary>
[System.Serializable]
public class UpgradeValues {

    [SerializeField]
	protected string name;
	public int UpgradeID;
    [SerializeField]
	protected int cost;
    [SerializeField]
	protected UpgradeType type;
    [SerializeField]
	protected float modifierValue;
    [SerializeField]
	protected Sprite icon;
    [Tooltip("Upgrade description"), SerializeField]
	protected string desc;

	public string Name
	{
		get{ return name; }
	}
	public int Cost
	{
		get{ return cost; }
	}
	public UpgradeType Type
	{
		get{ return type; }
	}
	public float ModifierValue
	{
		get{ return modifierValue; }
	}
	public Sprite Icon
	{
		get{ return icon; }
	}
	public string Description
	{
		get{ return desc; }
	}
}

/// <summary>
/// Base class for pooled objects. RecycleSelf parks the object, inactive, under ObjectManager after
/// a delay, and Restart brings it back. Subclasses hook into OnRecycleSelf and OnRestart.
/// </summary>
public abstract class BaseRecyclable : MonoBehaviour
{
	protected float startTime;

	protected virtual void OnRestart() { }
	protected virtual void OnRecycleSelf() { }
	public virtual void RecycleSelf(float aTime=0)
	{
		// Nothing is scheduled when RegisterObject returns false. The registration check after the
		// delay lets a Restart in between, which deregisters, cancel the pending recycle.
		if (Juice.Instance.RegisterObject(this))
		{
			Juice.Instance.Delay(aTime, ()=>{
				if (Juice.Instance.ObjectRegistered(this))
				{
					OnRecycleSelf();
					transform.SetParent(ObjectManager.Instance.transform);
					gameObject.SetActive(false);
				}
			});
		}
	}
		
	public virtual void Restart()
	{
		Juice.Instance.DeregisterObject(this);
		gameObject.SetActive(true);
		// Unparenting moves the object out from under ObjectManager, where recycling placed it.
		transform.SetParent(null);
		OnRestart();
	}

	void OnDestroy()
	{
	}
}

/// <summary>
/// Pool of instances of one prefab, where an inactive object counts as free.
/// </summary>
public class ObjectRecycler {

	List<GameObject> mObjects;

	GameObject mPrefab;
	
	/// <summary>
	/// Prewarms aPoolSize instances, each inactive under ObjectManager.
	/// </summary>
	public ObjectRecycler(GameObject aPrefab, int aPoolSize)
	{
		mObjects = new List<GameObject>(aPoolSize);
		mPrefab = aPrefab;
		for (int i = 0; i < aPoolSize; i ++)
		{
			GameObject newObj = GameObject.Instantiate(aPrefab) as GameObject;
			newObj.transform.SetParent(ObjectManager.Instance.transform);
			newObj.SetActive(false);
			mObjects.Add(newObj);
		}
	}

	public GameObject CleanUp()
	{
		// Drops entries that Unity reports as destroyed; stepping i back keeps the element shifted
		// into slot i from being skipped.
		for (int i = 0; i < mObjects.Count; i ++)
		{
			if (mObjects[i] == null)
			{
				Debug.LogWarning("Had to clean up the " + mPrefab.name + " recycler! This is not a good thing... Stop force-deleting objects");
				mObjects.RemoveAt(i);
				i--;
			}
		}
		return NextFree;
	}

	public GameObject NextFree { get
	{
		
		// Returns the first inactive object. Because it stays inactive until the caller activates
		// it, two calls in a row return the same one. When all 3 objects of a 3-object pool are
		// active, a fourth is created and added, neither parented under ObjectManager nor
		// deactivated.
		GameObject freeObj = mObjects.Where(item => !item.activeSelf).FirstOrDefault();
		if (freeObj == null)
		{
			freeObj = GameObject.Instantiate(mPrefab);
			mObjects.Add(freeObj);
		}
		return freeObj;
	}}


}
