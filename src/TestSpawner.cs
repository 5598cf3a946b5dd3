/*
 * Spawns instances of spawnItemData's prefab. CoSpawn, started in Start, checks every
 * mSpawnInterval seconds and creates one only when the last instance is gone, the game is in the
 * InGame state and active is true. SpawnItem and Spawn create one immediately without those
 * checks. Both paths set the difficulty, hand the data to any Enemy, flatten z, register with
 * ObjectManager, pass isActiveOnSpawn to any ITestable and, for a boss, hide it for 2.5 seconds.
 */
using UnityEngine;
using System.Collections;



public class TestSpawner : MonoBehaviour
{

    [SerializeField]
    SpawnItemData spawnItemData;

    [SerializeField]
    Difficulty spawnDifficulty;

    [SerializeField]
    bool isActiveOnSpawn;

    [SerializeField]
    float mSpawnInterval;

    /// <summary>
    /// Only the newest instance is tracked. A manual SpawnItem overwrites this field, which also
    /// holds CoSpawn back until that instance is destroyed.
    /// </summary>
    public GameObject spawnItemInstance;

    [SerializeField]
    bool active;

    [SerializeField]
    bool randomSpawnLocation;

    /// <summary>
    /// Lets other code pause or resume CoSpawn without stopping the coroutine.
    /// </summary>
    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
        }
    }

    void Start ()
    {
        StartCoroutine(CoSpawn());
    }

    public GameObject SpawnItem()
    {
        spawnItemInstance = Instantiate(spawnItemData.Prefab, transform.position, Quaternion.identity) as GameObject;
        if (randomSpawnLocation)
        {
            // Overrides the spawner's own position when randomSpawnLocation is set.
            spawnItemInstance.transform.position = GameManager.Instance.FindEnemySpawnPos();
        }
        Enemy e = spawnItemInstance.GetComponent<Enemy>();
        spawnItemData.Difficulty = spawnDifficulty;
        if (e != null)
        {
            e.Data = spawnItemData;
        }
        var tempVector = spawnItemInstance.transform.position;
        // Forces z to 0, so the spawn lies on the 2D plane whatever z the spawner or
        // FindEnemySpawnPos gave.
        spawnItemInstance.transform.position = new Vector3(tempVector.x, tempVector.y, 0);
        ObjectManager.Instance.RegisterSpawnItem(spawnItemInstance);
        ITestable testObj = spawnItemInstance.GetComponent(typeof(ITestable)) as ITestable;
        if (testObj != null)
        {
            testObj.Activate(isActiveOnSpawn);
        }
        if (spawnItemData.IsBoss)
        {
            // The reveal holds this boss, not whichever one the field points at by then.
            GameObject tBoss = spawnItemInstance;
            tBoss.SetActive(false);
            Juice.Instance.Delay(2.5f, () => { tBoss.SetActive(true); });
        }
        return spawnItemInstance;
    }
    
    IEnumerator CoSpawn()
    {
        while (true)
        {
            // Unity's overloaded null check also treats a destroyed instance as null, which is
            // what lets a new one spawn after the old one dies.
            if (spawnItemInstance == null && GameManager.Instance.State == State.InGame && active)
            {
                spawnItemInstance = Instantiate(spawnItemData.Prefab, transform.position, Quaternion.identity) as GameObject;
                if (randomSpawnLocation)
                {
                    spawnItemInstance.transform.position = GameManager.Instance.FindEnemySpawnPos();
                }
                Enemy enemy = spawnItemInstance.GetComponent<Enemy>();
                spawnItemData.Difficulty = spawnDifficulty;
                if(enemy != null)
                {
                    enemy.Data = spawnItemData;
                }
                var tempVector = spawnItemInstance.transform.position;
                spawnItemInstance.transform.position = new Vector3(tempVector.x, tempVector.y, 0);
                ObjectManager.Instance.RegisterSpawnItem(spawnItemInstance);
                ITestable testObj = spawnItemInstance.GetComponent(typeof(ITestable)) as ITestable;
                if (testObj != null)
                {
                    testObj.Activate(isActiveOnSpawn);
                }
                if(spawnItemData.IsBoss)
                {
                    GameObject tBoss = spawnItemInstance;
                    // Here the hide waits 0.01 seconds before the 2.5-second delay starts, whereas
                    // SpawnItem hides the boss at once.
                    Juice.Instance.Delay(0.01f, () =>
                    { 
                        tBoss.SetActive(false);
                        Juice.Instance.Delay(2.5f, () => { tBoss.SetActive(true); });
                    });
                }
                

            }
            // A destroyed instance is replaced up to one interval later.
            yield return new WaitForSeconds(mSpawnInterval);
        }
    }

    /// <summary>
    /// Same as SpawnItem without a return value.
    /// </summary>
    public void Spawn()
    {
        this.SpawnItem();
    }
}
