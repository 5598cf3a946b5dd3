/*
 * Owns the environments and their levels, loaded from Resources in Awake, and exposes itself
 * through the static Instance set there. Each frame during the InGame state it forwards Update to
 * the current Level, which reads CanProgress, SpawningActive and LevelSpeedMod back from here.
 * Level completions call OnLevelComplete. When an environment's last level is done, it marks that
 * environment complete and rechecks environment unlocks against their dependencies, then makes the
 * next level available. Serialized debug flags can run a level forever, turn spawning off or end a
 * level right after it starts.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LevelManager : MonoBehaviour
{
    [Header("Debug Variables")]
    [SerializeField]
    bool playForever;
    [SerializeField]
    bool turnOffSpawning;
    [SerializeField]
    private bool autoCompleteLevel;

    /// <summary>
    /// Set in Awake; Level reads it throughout, so it holds this component only once Awake has run.
    /// </summary>
    public static LevelManager Instance;

    private Level mCurrentLevel;
    private List<GameObject> mObjectsHaltingProgression;
    private List<GameObject> mObjectsHaltingSpawning;
    private List<ZALBEVIO.Environment> mEnvironments;
    private ZALBEVIO.Environment mCurrentEnvironment;
    public List<Enemy> mBossEnemies;
    private BonusData[] mBonusDatas;
    private float mLevelSpeedMod;
    private bool spawnStuff = true;
    private bool mCanProgress = true;

    void Awake()
    {
        Instance = this;

        LoadEnvironments();

        // All BonusData assets are loaded once; Level.Stop copies from this array when awarding
        // bonuses.
        mBonusDatas = Resources.LoadAll<BonusData>("Data/Bonuses/");
    }

    void Start()
    {
    }

    void Update()
    {
        if (mCurrentLevel != null && GameManager.Instance.State == State.InGame)
        {
            mCurrentLevel.Update();
        }
    }

    public void ChangeEnvironment(ZALBEVIO.Environment aNewEnvironment)
    {
        mCurrentEnvironment = aNewEnvironment;

        // Every environment change saves the player's data.
        Player.Instance.PlayerData.SaveGame();
    }

    public void LoadEnvironments()
    {
        mEnvironments = new List<ZALBEVIO.Environment>();
        
        EnvironmentData[] tAllEnvData = Resources.LoadAll<EnvironmentData>("Data/Environments/");
        for (int i = 0; i < tAllEnvData.Length; i++)
        {
            // One Environment wrapper per EnvironmentData asset, in the order Resources returns
            // them; positions in this list are what SeralizeLevels takes as aEnvID.
            mEnvironments.Add(new ZALBEVIO.Environment(tAllEnvData[i]));
        }
    }

    public void LoadSaveLevelStatuses()
    {
        // Only the first loaded environment is unlocked here, so at least one must have been
        // loaded.
        mEnvironments[0].Unlocked = true;
    }

    public object[] SeralizeLevels(int aEnvID)
    {
        List<Level> tLevels = Environments[aEnvID].Levels;
        object[] tLevelSeralizedValues = new object[tLevels.Count];
        for(int i = 0; i < tLevels.Count; i++)
        {
            // Each level's best star rating, boxed, in level order; e.g. ratings 3, 1, 0 give { 3,
            // 1, 0 }.
            tLevelSeralizedValues[i] = tLevels[i].BestStarRating;
        }
        return tLevelSeralizedValues;
    }

    public Level CurrentLevel
    {
        set
        {
            mCurrentLevel = value;
            if(mCurrentLevel != null)
            {
                mCurrentLevel.Available = true;
            }
        }
        get
        {
            return mCurrentLevel;
            
        }
    }
    public List<Enemy> BossEnemies
    {
        get
        {
            // Created on first read, so the getter never returns null.
            if(mBossEnemies == null)
            {
                mBossEnemies = new List<Enemy>();
            }
            return mBossEnemies;
        }

        set
        {
            mBossEnemies = value;
            // Assigning a list recomputes CanProgress, which also changes the background speed; an
            // empty list allows progress.
            CanProgress = mBossEnemies.Count == 0;
        }
    }

    public float LevelSpeedMod
    {
        get
        {
            return mLevelSpeedMod;
        }

        set
        {
            // Gah, I don't want to let it get negative, but I don't want to cap the positive either. This is the only way I can do it.
            mLevelSpeedMod = Mathf.Clamp(value, 0, value);
        }
    }

    public BonusData[] Bonuses
    {
        get
        {
            return mBonusDatas;
        }
    }

    public Level[] CurrentLevels
    {
        get
        {
            // Copies the current environment's levels into a new array on every read.
            return mCurrentEnvironment.Levels.ToArray();
        }
    }

    public void SetLevelByData(LevelData mLevelData)
    {
        for (int i = 0; i < mEnvironments.Count; i++)
        {
            for (int j = 0; j < mEnvironments[i].Levels.Count; j++)
            {
                // Data is matched by reference. The loop does not stop at a match, so the last
                // matching level wins, and with no match nothing changes.
                if (mEnvironments[i].Levels[j].Data == mLevelData)
                {
                    ChangeEnvironment(mEnvironments[i]);
                    CurrentLevel = mEnvironments[i].Levels[j];
                }
            }
        }
    }

    public Level GetNextLevel()
    {
        // First level of the current environment not yet completed, or the last level when all
        // are.
        for (int i = 0; i < mCurrentEnvironment.Levels.Count; i++)
        {
            if (!mCurrentEnvironment.Levels[i].Completed)
            {
                return mCurrentEnvironment.Levels[i];
            }
        }

        return mCurrentEnvironment.Levels[mCurrentEnvironment.Levels.Count - 1];
    }

    public bool ReadyForBoss
    {
        get
        {
            bool tIsReady = true;
            // Every level except the last must be completed, so an environment with one level is
            // always ready.
            for(int i = 0; i < CurrentLevels.Length - 1; i++)
            {
                if(!CurrentLevels[i].Completed)
                {
                    tIsReady = false;
                }
            }
            return tIsReady;
        }
    }
    
    public void OnLevelComplete()
    {
        // Only the last level of the current environment decides completion; GetNextLevel then
        // picks the first incomplete level, or the last one if all are done.
        if (CurrentLevels[CurrentLevels.Length - 1].Completed)
        {
            mCurrentEnvironment.Complete = true;
            CheckEnvUnlocks();
        }
        GetNextLevel().Available = true;
    }

    public void CheckEnvUnlocks()
    {
        foreach (ZALBEVIO.Environment tEnv in mEnvironments)
        {
            if (!tEnv.Unlocked)
            {
                bool tCanUnlock = true;
                // Unpurchased DLC environments stay locked no matter what they depend on.
                if (tEnv.Data.DLC && !tEnv.Purchased) continue;
                // An environment unlocks only when each dependency matches a completed
                // environment; a dependency that matches no loaded environment does not block it.
                foreach (EnvironmentData tDependency in tEnv.Data.Dependencies)
                {
                    if (!tCanUnlock) break;
                    foreach (ZALBEVIO.Environment tCheckEnv in mEnvironments)
                    {
                        if (!tCanUnlock) break;
                        if (tCheckEnv.Data == tDependency && !tCheckEnv.Complete)
                        {
                            tCanUnlock = false;
                        }
                    }
                }

                tEnv.Unlocked = tCanUnlock;
            }
        }
    }

    public ZALBEVIO.Environment CurrentEnvironment
    {
        get
        {
            return mCurrentEnvironment;
        }
    }
    public List<ZALBEVIO.Environment> Environments
    {
        get
        {
            return mEnvironments;
        }
    }

    public int FinalEnvironment
    {
        get
        {
            return 5;
        }
    }

    public void EndGame()
    {
        Debug.Log("You beat the game.");
    }

    public bool DebugForever
    {
        get
        {
            return playForever;
        }
    }

    public bool SpawningActive
    {
        get
        {
            // The debug switch forces spawning off regardless of the runtime value.
            return turnOffSpawning ? false : spawnStuff;
        }

        set
        {
            spawnStuff = value;
        }
    }

    public bool CanProgress
    {
        get
        {
            // A living boss holds progress as well (bosses add themselves to BossEnemies).
            return mCanProgress && BossEnemies.Count == 0;
        }

        set
        {
            mCanProgress = value;
            // Blocking progress slows the background scroll through BGScrolling, and allowing it
            // resets the speed; both are skipped when no BGScrolling instance exists.
            if (!mCanProgress && BGScrolling.Instance != null)
            {
                BGScrolling.Instance.SetSpeed(0.2f, 1, true);
            }
            else if (BGScrolling.Instance != null)
            {
                BGScrolling.Instance.ResetSpeed(1, true);
            }
        }
    }

    [ContextMenu("Start Level")]
    public void StartLevel()
    {
        if (CurrentLevel != null)
        {
            CurrentLevel.Start();

            // Debug option: ends the level as a success 0.05 s after it starts.
            if (autoCompleteLevel)
            {
                Juice.Instance.Delay(0.05f, () =>
                {
                    GameManager.Instance.EndLevel(true);
                });
            }
        }
    }

    [ContextMenu("Stop Level")]
    public void StopLevel(bool aSuccess)
    {
        if (CurrentLevel != null)
        {
            CurrentLevel.Stop(aSuccess);
        }
    }

    [ContextMenu("Force Complete Level")]
    public void ForceCompleteLevel()
    {
        // Clears all objects first, so the level's end check, which needs no enemy to be found,
        // can pass on its next Update.
        ObjectManager.Instance.ClearAll();
        CurrentLevel.ForceCompleteLevel();
    }
}
