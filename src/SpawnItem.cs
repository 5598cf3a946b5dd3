/*
 * Instantiates one enemy or object from its data, hands the data to any Enemy component and
 * registers the object with ObjectManager. Only the latest spawned object is kept, which Despawn
 * destroys and Pause forwards to when it implements IPauseable.
 */
using UnityEngine;

public class SpawnItem
{
    SpawnItemData mData;

    GameObject mSpawnedObject;

    public SpawnItem(SpawnItemData aData)
    {
        mData = aData;
    }

    public SpawnItemData Data
    {
        get { return mData; }
    }

    public GameObject SpawnedObject
    {
        get { return mSpawnedObject;}
        set { mSpawnedObject = value; }
    }

    public GameObject Spawn(Vector3 aSpawnPos, Difficulty aDifficulty)
    {
        mData.Difficulty = aDifficulty;

        // Object.Instantiate is used directly, so these objects are not taken from ObjectManager's
        // pools.
        SpawnedObject = Object.Instantiate(mData.Prefab, aSpawnPos, Quaternion.identity) as GameObject;

        Enemy spawnedObjectEnemy = SpawnedObject.GetComponent<Enemy>();
        if (spawnedObjectEnemy != null)
        {
            spawnedObjectEnemy.Data = mData;
        }

        ObjectManager.Instance.RegisterSpawnItem(SpawnedObject);

        if (mData.IsBoss)
        {
            // Bosses are hidden just after spawning and shown again 2.5 seconds later; the
            // callbacks read the SpawnedObject property when they fire, not at spawn time.
            Juice.Instance.Delay(0.01f, new System.Action(() => {
                SpawnedObject.SetActive(false);
                Juice.Instance.Delay(2.5f, new System.Action(() => {
                    SpawnedObject.SetActive(true);
                }));
            }));
        }

        return SpawnedObject;
    }

    public void Despawn()
    {
        if (SpawnedObject != null)
        {
            Object.Destroy(SpawnedObject);
        }
    }

    public void Pause(bool aPaused)
    {
        if (SpawnedObject != null && SpawnedObject.GetComponent<IPauseable>() != null)
        {
            SpawnedObject.GetComponent<IPauseable>().Pause(aPaused);
        }
    }
}
