/*
 * Runs one level as a wave spawner driven by a node graph loaded from Resources. Start loads the
 * pattern and arms a delayed activation, LevelManager calls Update each frame, and Stop despawns
 * what was spawned and awards bonuses. Each wave comes from the current SpawnWaveNode and is
 * spawned at positions from GameManager. The node pointer then follows that node's first output.
 * Progress is the count of waves spawned divided by the graph's node count; once it reaches 1 and
 * no enemy is found, the end-of-level sequence runs after a delay. LevelManager's CanProgress and
 * SpawningActive flags pause the timer and spawning, and every Level instance shares the static
 * mAllSpawns list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using NodeEditorFramework;
using NodeEditorFramework.Standard;

public class Level
{
    private bool mActive;
    private bool mEndingLevel = false;
    private List<BonusData> mBonuses;
    public bool BossWarned = false;
    private bool available;
    private int timesCompleted;
    private int bestStarRating = 0;
    private EnvironmentData mEnvironment;

    /// <summary>
    /// Static, so one list is shared by all Level instances; each Start replaces it and Stop
    /// despawns what it holds.
    /// </summary>
    private static List<SpawnItem> mAllSpawns;
    private static List<SpawnItem> mDebrisSpawnGroup;
    private static List<SpawnItem> mBossSpawnGroup;
    private static Dictionary<EnvironmentData, List<SpawnItem>[]> mEnvironmentSpawnItems;

    private LevelData mLevelData;
    /// <summary>
    /// Number of waves spawned this run, divided by the pattern's node count to give progress; e.g.
    /// 3 of 12 nodes gives 0.25.
    /// </summary>
    private int mCurrentNodeIndex;
    private SpawnWaveNode mCurrentNode;
    /// <summary>
    /// The node whose wave was spawned last; its PaddingTime and progression type govern the wait
    /// before the next wave.
    /// </summary>
    private SpawnWaveNode mPreviousNode;
    private float mLastSpawnTime;
    private float mSpawnInterval = 3;
    /// <summary>
    /// Total seconds spent blocked, accumulated by ResetLastSpawnTime and subtracted from play
    /// time.
    /// </summary>
    private float mPauseTime;
    private float mLevelStartTime;
    private float timePlayed;
    private bool mHasAnythingSpawnedYet;
    /// <summary>
    /// The objects of the most recent wave, checked each frame to see whether that wave is still on
    /// the field.
    /// </summary>
    private GameObject[] lastItemsSpawned;
    private NodeCanvas mSpawnPattern;
    private int mNumThingsPassed = 0;
    private int mNumAstPassed = 0;
    private bool mLevelStarted = false;

    public float SpawnInterval
    {
        get
        {
            return mSpawnInterval;
        }
        set
        {
            mSpawnInterval = value;
        }
    }

    public bool Active
    {
        get
        {
            return mActive;
        }

        set
        {
            mActive = value;
        }
    }

    public bool Available
    {
        get
        {
            return available;
        }

        set
        {
            available = value;
        }
    }

    /// <summary>
    /// Times this level has been completed.
    /// </summary>
    public int TimesCompleted
    {
        get
        {
            return timesCompleted;
        }

        set
        {
            timesCompleted = value;
            // Every assignment of a positive value, not just the first, notifies LevelManager,
            // which may mark the environment complete and makes the next level available.
            if (value > 0)
            {
                LevelManager.Instance.OnLevelComplete();
            }
        }
    }

    /// <summary>
    /// Best performance of the level. 3 is best, 1 is worst
    /// </summary>
    public int BestStarRating
    {
        get
        {
            return bestStarRating;
        }

        set
        {
            // Out-of-range ratings are pulled in, e.g. 5 is stored as 3 and -1 as 0.
            bestStarRating = Mathf.Clamp(value, 0, 3);
        }
    }

    public bool Completed
    {
        get
        {
            return TimesCompleted > 0;
        }
    }

    /// <summary>
    /// What bonuses were gotten on the last level run.
    /// </summary>
    public List<BonusData> Bonuses
    {
        get
        {
            return mBonuses;
        }

        set
        {
            mBonuses = value;
        }
    }

    public void ForceCompleteLevel()
    {
        // Pushes the start time far into the past so the elapsed play time becomes huge on the
        // next Update, and marks every node used, so the level ends once the field is clear.
        mLevelStartTime = -1e10f;
        mCurrentNodeIndex = mSpawnPattern.nodes.Count;
    }

    public void Update()
    {
        if (mEndingLevel)
        {
            return;
        }

        if (!Active)
        {
            return;
        }
        // Until the first wave spawns, the start time follows the current frame, so play time is
        // measured from the first spawn.
        if(mHasAnythingSpawnedYet)
        {
            // Play time excludes paused time and is then scaled by 1 plus LevelSpeedMod; e.g. 30 s
            // elapsed, 5 s paused and a mod of 0.2 give 25 + 5 = 30.
            timePlayed = Time.time - mLevelStartTime - mPauseTime;
            timePlayed += LevelManager.Instance.LevelSpeedMod * timePlayed;
        }
        else
        {
            mLevelStartTime = Time.time;
            timePlayed = 0;
        }

        // Check if we should do end of level stuff
        float tProgress = (float)mCurrentNodeIndex / (float)mSpawnPattern.nodes.Count;
        // tNextProgress is what the HUD shows as soon as a wave spawns, one node ahead of
        // tProgress.
        float tNextProgress = (float)(mCurrentNodeIndex + 1) / (float)mSpawnPattern.nodes.Count;


        if (LevelManager.Instance.CanProgress)
        {
            // The level ends only after every node has been used and GetClosestEnemy finds
            // nothing; mEndingLevel makes the delayed call fire once and stops all later Updates.
            if (tProgress >= 1 && ObjectManager.Instance.GetClosestEnemy(Player.Instance.transform) == null)
            {
                if (!mEndingLevel)
                {
                    mEndingLevel = true;
                    HUD.Instance.Progress = tProgress;
                    // The wait is 2.75 s instead of 1 s while any Coin object exists in the scene.
                    Juice.Instance.Delay(Object.FindObjectOfType<Coin>() == null ? 1 : 2.75f, () =>
                    {
                        BeginEndOfLevelSequence();
                    });
                }
            }
        }
        else
        {
            // While progress is blocked and spawning is off, each frame restarts the spawn timer
            // and adds the frame to the paused time.
            if (!LevelManager.Instance.SpawningActive)
            {
                ResetLastSpawnTime();
            }
        }

        #region Spawning
        bool tSpawnedThisUpdate = false;
        // The last wave counts as present while any of its objects exists with a faction other
        // than Player; once none does, the array is dropped.
        if (lastItemsSpawned != null)
        {
            for (int i = 0; i < lastItemsSpawned.Length; i++)
            {
                if (lastItemsSpawned[i] != null && lastItemsSpawned[i].GetComponent <Enemy>().Faction != Faction.Player)
                {
                    tSpawnedThisUpdate = true;
                    break;
                }
            }
            if (!tSpawnedThisUpdate)
            {
                lastItemsSpawned = null;
            } else if (tSpawnedThisUpdate && mPreviousNode.progression == SpawnWaveNode.ProgressionType.PATH_CLEAR) 
            {
                return;
            }
        }
        if(mCurrentNode == null || !LevelManager.Instance.SpawningActive)
        {
            return;
        }
        // Before the first wave the wait is 5 s; after that it is the previous node's PaddingTime,
        // or SpawnInterval when that is 0, clamped to 0 to 20. E.g. PaddingTime 0 with
        // SpawnInterval 3 waits 3 s, and PaddingTime 25 waits 20 s.
        if (Time.time - mLastSpawnTime > (mHasAnythingSpawnedYet ? Mathf.Clamp(mPreviousNode.PaddingTime == 0 ? SpawnInterval : mPreviousNode.PaddingTime, 0, 20) : 5))
        {
            // Update our progress bar thingy
            HUD.Instance.Progress = tNextProgress;

            // Stops spawning once every node has been used.
            if (tProgress >= 1) { return; } // don't go past the end :(

            // Get our spawn items and their positions
            List<SpawnItem> tSpawnItems = new List<SpawnItem>();
            // The eight item slots are read in order and empty slots are skipped, so a wave has
            // between zero and eight items, each wrapped in a new SpawnItem.
            if (mCurrentNode.SpawnItem1 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem1));
            }

            if (mCurrentNode.SpawnItem2 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem2));
            }

            if (mCurrentNode.SpawnItem3 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem3));
            }

            if(mCurrentNode.SpawnItem4 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem4));
            }

            if(mCurrentNode.SpawnItem5 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem5));
            }

            if (mCurrentNode.SpawnItem6 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem6));
            }

            if (mCurrentNode.SpawnItem7 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem7));
            }

            if (mCurrentNode.SpawnItem8 != null)
            {
                tSpawnItems.Add(new SpawnItem(mCurrentNode.SpawnItem8));
            }

            // Recorded so Stop can despawn everything spawned in this run.
            mAllSpawns.AddRange(tSpawnItems);

            // Spawn it
            lastItemsSpawned = new GameObject[tSpawnItems.Count];
            // One position is requested per item, and item i is spawned at position i with the
            // level's difficulty.
            Vector2[] tSpawnPositions = GameManager.Instance.FindEnemySpawnPositions(mCurrentNode.SpawnPattern, tSpawnItems.Count);
            for (int i = 0; i < tSpawnItems.Count; i++)
            {
                lastItemsSpawned[i] = tSpawnItems[i].Spawn(tSpawnPositions[i], Data.Difficulty);
            }

            //Add powerups, if any.
            if(mCurrentNode.PowerupDrop != null)
            {
                // One random member of the wave carries the node's powerup; Random.Range with ints
                // excludes the upper bound, so any index of the array can be picked.
                Enemy randomEnemy = lastItemsSpawned[UnityEngine.Random.Range(0, lastItemsSpawned.Length)].GetComponent<Enemy>();
                if(randomEnemy != null) randomEnemy.PowerupDrop = mCurrentNode.PowerupDrop;
            }

            // Go to the next node in our spawn pattern
            mCurrentNodeIndex++;
            mPreviousNode = mCurrentNode;
            // The graph is followed through the first output only; a node without outputs stays
            // current and is spawned again at the next interval, until the index reaches the node
            // count.
            if (mCurrentNode.Outputs.Count > 0)
            {
                mCurrentNode = (SpawnWaveNode)mCurrentNode.Outputs[0].GetNodeAcrossConnection();
            }
            mHasAnythingSpawnedYet = true;
            // Set only here, so the interval checked above is measured from the last actual spawn.
            mLastSpawnTime = Time.time;
            
      
        }
        #endregion
    }

    /// <summary>
    /// Called every frame while blocked; moving mLastSpawnTime forward keeps the wave timer from
    /// running, and mPauseTime keeps the blocked time out of play time.
    /// </summary>
    public void ResetLastSpawnTime()
    {

        mLastSpawnTime = Time.time;
        mPauseTime += Time.deltaTime;
    }

    public bool LevelStarted
    {
        get
        {
            return mLevelStarted;
        }
    }

    /// <summary>
    /// Num of stuff that hit us :(
    /// </summary>
    public int NumThingsPassed
    {
        get
        {
            return mNumThingsPassed;
        }
        set
        {
            mNumThingsPassed = value;
        }
    }

    public int NumAstPassed
    {
        get
        {
            return mNumAstPassed;
        }
        set
        {
            mNumAstPassed = value;
        }
    }

    public Level(LevelData aLevelData, EnvironmentData aEnvironment)
    {
        mLevelData = aLevelData;
        mEnvironment = aEnvironment;
        mCurrentNodeIndex = 0;
    }

    public void Start(bool aResetTime = false)
    {
        mNumThingsPassed = 0;
        NumAstPassed = 0;
        mAllSpawns = new List<SpawnItem>();
        // Load our spawn pattern thingy
        string tResourcePath = "Data/Spawns/SpawnPatterns/" + (mEnvironment.EnvironmentID + 1) + "/" + Data.name;
        // The pattern is read from a folder numbered EnvironmentID + 1, e.g. ID 0 reads
        // SpawnPatterns/1/, with a file named after the level data asset.
        mSpawnPattern = Resources.Load<NodeCanvas>(tResourcePath);
        if (mSpawnPattern == null)
        {
            Debug.LogError("Error loading " + tResourcePath);
        }
        // The pattern's pad time becomes the fallback gap used whenever a node's PaddingTime is 0.
        SpawnInterval = mSpawnPattern.PatternPadTime;

        // Get a start node
        mCurrentNode = (SpawnWaveNode)mSpawnPattern.StartNode;
        if (mCurrentNode == null)
        {
            Debug.LogError("There isn't a start node in this spawn pattern! " + LevelManager.Instance.CurrentLevel.Data.CargoName);
        }
        // Giving mPreviousNode the start node means code that reads it has a node before the first
        // wave spawns.
        mPreviousNode = mCurrentNode;

        // Prep for first update
        mEndingLevel = false;
        mPauseTime = 0;
        mHasAnythingSpawnedYet = false;
        // With mLastSpawnTime at 0, the first wave spawns once Update runs active and 5 s of game
        // time have passed since startup, unless aResetTime moves it to the activation time so the
        // 5 s count from there.
        mLastSpawnTime = 0;
        mCurrentNodeIndex = 0;
        
        // Activation waits 2.5 s; mLevelStarted is true at once, but Update does nothing until
        // Active is set here.
        Juice.Instance.Delay(2.5f, () =>
        {
            if(aResetTime)
            {
                mLastSpawnTime = Time.time;
                
            }
            Active = true;
            mLevelStartTime = Time.time;
            HUD.Instance.Progress = 0;
        });

        mLevelStarted = true;
    }

    public void Stop(bool aSuccess)
    {
        mLevelStarted = false;

        var tLogData = new Dictionary<string, object>();
        tLogData.Add("Environment", LevelManager.Instance.CurrentEnvironment.Data.name);
        tLogData.Add("Coins This Level", Player.Instance.PlayerData.CurrentMoney);
        tLogData.Add("Coins Total", Player.Instance.PlayerData.Money);
        tLogData.Add("Progress", (HUD.Instance.Progress * 100f).ToString() + "%");
        

        // Despawn all the spawns
        foreach(SpawnItem tSpawn in mAllSpawns)
        {
            if (tSpawn != null)
            {
                tSpawn.Despawn();
            }
        }

        Active = false;
        HUD.Instance.Progress = 0;
        // Bonuses are rebuilt on every Stop. Each BonusData asset is copied with Instantiate, and
        // the copy is kept only if its named condition holds; names not checked here never award.
        mBonuses = new List<BonusData>();
        foreach (BonusData tBonusData in LevelManager.Instance.Bonuses)
        {
            BonusData tAdd = GameObject.Instantiate(tBonusData) as BonusData;

            if(tBonusData.name == "Untouched")
            {
                // Untouched needs cargo of at least 100, and 80Cargo takes the range just below
                // it: e.g. 85 qualifies, but 79 and 100 do not.
                if(Player.Instance.PlayerData.CurrentCargo.CurrentCargoRemaining >= 100)
                {
                    mBonuses.Add(tAdd);
                }
            }
            else if(tBonusData.name == "80Cargo")
            {
                if(Player.Instance.PlayerData.CurrentCargo.CurrentCargoRemaining < 100 && Player.Instance.PlayerData.CurrentCargo.CurrentCargoRemaining >= 80)
                {
                    mBonuses.Add(tAdd);
                }
            }
            else if(tBonusData.name == "Asteroids")
            {
                // Awarded only in levels with no BossSpawn, when things got past but none of them
                // were asteroids.
                if(mLevelData.BossSpawn == null && mNumAstPassed == 0 && mNumThingsPassed > 0)
                {
                    mBonuses.Add(tAdd);
                }
            }
            else if(tBonusData.name == "Defender")
            {
                // Awarded when nothing got past at all.
                if(mNumThingsPassed == 0)
                {
                    mBonuses.Add(tAdd);
                }
            }
        }

        if (aSuccess)
        {
            // The increment goes through the TimesCompleted setter, so it also notifies
            // LevelManager.
            TimesCompleted++;
        }
    }

    public int LevelLength
    {
        get
        {
            // The debug flag overrides the length; an unknown Length logs an error and falls back
            // to the short value.
            if (LevelManager.Instance.DebugForever) return 99999;
            switch (mLevelData.Length)
            {
                case Length.Short:
                    return 45;
                case Length.Medium:
                    return 75;
                case Length.Long:
                    return 135;
            }

            Debug.LogError("Level length can't be " + mLevelData.Length.ToString());

            return 45;
        }
    }
        
    public void BeginEndOfLevelSequence()
    {
        // Locks the player's movement and damage before handing off to GameManager to end the
        // level as a success.
        Player.Instance.PlayerMovement.CanMove = false;
        Player.Instance.PlayerCombat.Damageable = false;
        GameManager.Instance.EndLevel(true);
    }

    public bool EndingLevel
    {
        get { return mEndingLevel; }
    }

    public LevelData Data
    {
        get { return mLevelData; }
    }
}
