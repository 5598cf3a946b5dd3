/*
 * Wraps a set of spawn items built from data and spawns them all together, each at a position from
 * GameManager, at most once every three seconds and never while AlreadySpawned is set. ResetGroup
 * destroys their objects and clears that flag.
 */
using UnityEngine;

public class SpawnGroup
{
    SpawnItem[] mSpawnItems;

    float mLastSpawnTime;

    bool mSpawned;

    public SpawnGroup(SpawnItemData[] aSpawnGroupDatas)
    {
        mSpawnItems = new SpawnItem[aSpawnGroupDatas.Length];
        for (int i = 0; i < aSpawnGroupDatas.Length; ++i)
        {
            mSpawnItems[i] = new SpawnItem(aSpawnGroupDatas[i]);
        }
    }

    public bool SpawnItems()
    {
        // SpawnItems never sets AlreadySpawned itself, so callers set it to stop further waves;
        // with LastSpawnTime at 0, the first call waits until Time.time reaches 3.
        if (AlreadySpawned || Time.time - LastSpawnTime < 3f)
        {
            return false;
        }
        else
        {
            foreach (SpawnItem spawnItem in mSpawnItems)
            {
                spawnItem.Spawn(GameManager.Instance.FindEnemySpawnPos(), spawnItem.Data.Difficulty);
            }
            LastSpawnTime = Time.time;
            return true;
        }
    }

    public float LastSpawnTime
    {
        get { return mLastSpawnTime; }
        set { mLastSpawnTime = value; }
    }

    public bool AlreadySpawned
    {
        get { return mSpawned; }
        set { mSpawned = value; }
    }

    public void ResetGroup()
    {
        foreach (SpawnItem spawnItem in mSpawnItems)
        {
            spawnItem.Despawn();
        }
        AlreadySpawned = false;
    }

    public void PauseGroup(bool aPaused)
    {
        foreach (SpawnItem spawnItem in mSpawnItems)
        {
            spawnItem.Pause(aPaused);
        }
    }
}
