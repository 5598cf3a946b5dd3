/*
 * Tracks spawned objects, pools recyclable prefabs and despawns anything that leaves the play
 * area. Spawners register objects in mSpawnedItems; Update prunes that list each frame and counts
 * enemies that escape on the current level, while queries such as GetClosestEnemy and KillAll scan
 * it. The static Instantiate and Destroy route prefabs with recyclable components through
 * per-prefab ObjectRecycler pools, restarting reused objects, and otherwise fall back to ordinary
 * instantiation and destruction.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectManager : MonoBehaviour
{
    public static ObjectManager Instance;

    public List<GameObject> mSpawnedItems;

    /// <summary>
    /// Static and keyed by prefab; Awake resets it to null and Instantiate recreates it on first
    /// use.
    /// </summary>
    private static Dictionary<GameObject, ObjectRecycler> mObjectPools;

    BlackHoleSpawn mBlackHoleSpawn;

    /// <summary>
    /// Subset of spawned items; DeregisterSpawnItem removes an item from both lists.
    /// </summary>
    List<GameObject> mMindControlledTargets;

    void Awake()
    {
        Instance = this;
        mSpawnedItems = new List<GameObject>();
        mObjectPools = null;
        mMindControlledTargets = new List<GameObject>();
    }

	void Update () {
        CheckForDespawn();
    }

    public void RegisterSpawnItem(GameObject aItem)
    {
        mSpawnedItems.Add(aItem);
    }

    public void DeregisterSpawnItem(GameObject aItem)
    {
        mSpawnedItems.Remove(aItem);
        if (mMindControlledTargets.Contains(aItem))
        {
            mMindControlledTargets.Remove(aItem);
        }
    }

    /// <summary>
    /// Preset sizes map to 5, 10 or 15; Custom and any other value return aCustomAmount.
    /// </summary>
    public int GetDamageAmount(DamageAmount aAmount, int aCustomAmount)
    {
        switch (aAmount)
        {
            case DamageAmount.Small:
                return 5;
            case DamageAmount.Medium:
                return 10;
            case DamageAmount.Large:
                return 15;
            case DamageAmount.Custom:
            default:
                return aCustomAmount;
        }
    }

    public BlackHoleSpawn BlackHoleSpawn
    {
        get { return mBlackHoleSpawn; }
        set { mBlackHoleSpawn = value; }
    }

    public List<GameObject> MindControlledTargets
    {
        get { return mMindControlledTargets; }
    }

    /// <summary>
    /// Linear scan for the nearest registered object carrying an Enemy component, skipping null
    /// entries and aTransform itself; returns null when none qualifies or all lie 99999 units or
    /// more away.
    /// </summary>
    public GameObject GetClosestEnemy(Transform aTransform)
    {
        float distance = 99999;
        GameObject closestEnemy = null;

        for (int i = 0; i < mSpawnedItems.Count; ++i)
        {
            if (mSpawnedItems[i] == null || mSpawnedItems[i].transform == null)
            {
                continue;
            }

            Enemy enemy = mSpawnedItems[i].GetComponent<Enemy>();
            if (enemy == null)
            {
                continue;
            }
            if (mSpawnedItems[i].transform == aTransform)
            {
                continue;
            }
            // Skips player-faction units, so only the other factions are returned as targets.
            if (enemy.Faction == Faction.Player)
            {
                continue;
            }
            float dist = Mathf.Abs(Vector2.Distance(aTransform.position, mSpawnedItems[i].transform.position));

            if(dist < distance)
            {
                distance = dist;
                closestEnemy = mSpawnedItems[i];
            }
        }

        return closestEnemy;
    }

    public static GameObject Instantiate(GameObject aPrefab)
    {
        BaseRecyclable[] objectRecyclers = aPrefab.GetComponents<BaseRecyclable>();
        // Pooling applies when the prefab has recyclable components, unless its only one is a
        // PVAudioSource; a prefab with just a PVAudioSource is instantiated normally.
        bool hasRecyclers = (objectRecyclers != null) && (objectRecyclers.Length > 0) && ((objectRecyclers.Length != 1) || objectRecyclers[0].GetType() != typeof(PVAudioSource));

        GameObject obj = null;
        if (hasRecyclers)
        {
            if (null == mObjectPools)
            {
                mObjectPools = new Dictionary<GameObject, ObjectRecycler>();
            }

            if (mObjectPools.ContainsKey(aPrefab))
            {
                obj = mObjectPools[aPrefab].NextFree;
            }
            else
            {
                // A pool is created with a size argument of 8 the first time a prefab is
                // requested.
                ObjectRecycler recycler = new ObjectRecycler(aPrefab, 8);
                mObjectPools.Add(aPrefab, recycler);
                obj = recycler.NextFree;
            }

            // When NextFree yields nothing, the pool's CleanUp result is returned as is, skipping
            // the Restart calls below.
            if (obj == null)
            {
                return mObjectPools[aPrefab].CleanUp();
            }

            // Every recyclable component on the reused object is restarted before it is handed
            // out.
            objectRecyclers = obj.GetComponents<BaseRecyclable>();
            if (null != objectRecyclers)
            {
                foreach (BaseRecyclable recycler in objectRecyclers)
                {
                    recycler.Restart();
                }
            }
        }
        else
        {
            // Non-pooled objects spawn at the origin; the overload below repositions them.
            obj = Object.Instantiate(aPrefab, Vector2.zero, Quaternion.identity) as GameObject;
        }
        return obj;
    }

    public static GameObject Instantiate(GameObject aPrefab, Vector3 aPosition, Quaternion aRotation)
    {
        GameObject obj = Instantiate(aPrefab);
        obj.transform.position = aPosition;
        obj.transform.rotation = aRotation;
        return obj;
    }

    /// <summary>
    /// Applies the same rule as Instantiate: pooled objects recycle themselves after aTime instead
    /// of being destroyed, while others, including ones whose only recyclable is a PVAudioSource,
    /// go to Object.Destroy.
    /// </summary>
    public static void Destroy(GameObject aGameObject, float aTime = 0)
    {
        BaseRecyclable[] objectRecyclers = aGameObject.GetComponents<BaseRecyclable>();

        if (null != objectRecyclers && objectRecyclers.Length > 0)
        {
            if ((objectRecyclers.Length != 1) || objectRecyclers[0].GetType() != typeof(PVAudioSource))
            {
                foreach (BaseRecyclable recycler in objectRecyclers)
                {
                    recycler.RecycleSelf(aTime);
                }
                return;
            }
        }
        Object.Destroy(aGameObject, aTime);
    }

    /// <summary>
    /// Width is height times the screen aspect: orthographicSize 5 on a 1920 by 1080 screen gives
    /// height 10 and width about 17.78, centred on the camera, with zero depth.
    /// </summary>
    public static Bounds OrthographicBounds(Camera camera)
    {
        float screenAspect = (float)Screen.width / (float)Screen.height;

        float cameraHeight = camera.orthographicSize * 2;
        Bounds bounds = new Bounds(
            camera.transform.position,
            new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
        return bounds;
    }

    /// <summary>
    /// Drops null or inactive entries, and destroys objects outside an asymmetric area: with an x
    /// extent of 10, the limits are -11.5 on the left and 55 on the right, and 1.5 extents
    /// vertically. Active enemies leaving that area are counted on the current level as passed
    /// asteroids or other things.
    /// </summary>
    void CheckForDespawn()
    {
        for(int i = 0; i < mSpawnedItems.Count; ++i)
        {
            if(mSpawnedItems[i] == null || !mSpawnedItems[i].activeSelf)
            {
                DeregisterSpawnItem(mSpawnedItems[i]);
            }
            else if (mSpawnedItems[i].transform.position.x < -(GameManager.Instance.ScreenExtents.x * 1.15f)
                || mSpawnedItems[i].transform.position.x > GameManager.Instance.ScreenExtents.x * 5.5f
                || Mathf.Abs(mSpawnedItems[i].transform.position.y) > GameManager.Instance.ScreenExtents.y * 1.5f)
            {
                Enemy enemy = mSpawnedItems[i].GetComponent<Enemy>();
                if (enemy != null && enemy.Active && LevelManager.Instance.CurrentLevel != null)
                {
                    if (enemy.GetComponent<Asteroid>() != null)
                    {
                        LevelManager.Instance.CurrentLevel.NumAstPassed += 1;
                    }
                    else
                        {
                        LevelManager.Instance.CurrentLevel.NumThingsPassed += 1;
                    }
                }
                
                Destroy(mSpawnedItems[i]);
                DeregisterSpawnItem(mSpawnedItems[i]);
            }
        }
    }

    /// <summary>
    /// Calls Die(false) on every registered enemy except bosses.
    /// </summary>
    public void KillAll()
    {
        for(int i = 0; i < mSpawnedItems.Count; ++i)
        {
            Enemy enemy = mSpawnedItems[i].GetComponent<Enemy>();

            if (enemy != null && enemy.GetComponent<BossEnemy>() == null)
            {
                enemy.Die(false);
            }
        }
    }

    /// <summary>
    /// Destroys live objects but removes only null entries from the list; the others stay listed
    /// until CheckForDespawn finds them null or inactive.
    /// </summary>
    public void ClearAll()
    {
        List<GameObject> invalidItems = new List<GameObject>();

        foreach (GameObject obj in mSpawnedItems)
        {
            if (obj == null)
            {
                invalidItems.Add(obj);
            }
            else
            {
                Destroy(obj);
            }
        }
        foreach (GameObject obj in invalidItems)
        {
            mSpawnedItems.Remove(obj);
        }
    }

    public void DeregisterAndDestroyAll()
    {
        // Iterates backwards so removing the current entry does not shift the ones still to visit.
        for (int i = mSpawnedItems.Count - 1; i >= 0; --i)
        {
            Destroy(mSpawnedItems[i]);
            DeregisterSpawnItem(mSpawnedItems[i]);
        }
    }

}
