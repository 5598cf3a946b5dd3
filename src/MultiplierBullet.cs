/*
 * A bullet that, on hitting something, splits into four copies spread evenly on a circle around
 * itself. Each copy is fired at its circle point at depth 2 and set to ignore the object it split
 * from. Depth 2 equals bulletDepthMax, so copies never split again, and OnRestart resets depth to
 * 1.
 */
using UnityEngine;

public class MultiplierBullet : DirectionalBullet
{

    GameObject mPreviousHitObject;
    bool mReady;

    int bulletDepth = 1;
    int bulletDepthMax = 2;
    int bulletsToCreate = 4;


    protected override void OnRestart()
    {
        mReady = true;
        Depth = 1;
        base.OnRestart();
    }

    protected override void OnTriggerEnter2D(Collider2D aCollider)
    {
        //****returns true is hit object is same as original
        if (aCollider.gameObject == mPreviousHitObject || !mReady)
        {
            return;
        }
        base.OnTriggerEnter2D(aCollider);
    }

    public int Depth
    {
        get { return bulletDepth; }
        set
        {
            bulletDepth = value;
        }
    }

    public GameObject PreviousHitObject
    {
        get { return mPreviousHitObject; }
        set { mPreviousHitObject = value; }
    }

    public override void OnHit(GameObject aObject)
    {
        if (bulletDepth < bulletDepthMax && aObject != PreviousHitObject)
        {
            Multiply(aObject);
        }

        // The bullet removes itself whether or not it split.
        ObjectManager.Destroy(gameObject, 0);

        base.OnHit(aObject);

        
    }

    void Multiply(GameObject aSourceObject)
    {
        // One random offset for the whole burst keeps the copies evenly spaced while the ring's
        // orientation varies.
        float rand = Random.Range(1.0f, 360.0f);

        for (int i = 0; i < bulletsToCreate; i++)
        {
            var tC = ObjectManager.Instantiate(gameObject, transform.position, Quaternion.identity);

            Vector2 tV = EvenCircle(transform.position, 2f, i + 1, bulletsToCreate, rand);
            
            tC.GetComponent<MultiplierBullet>().OnFire(tV, faction);
            // Assigns 2 both to the copy's Depth and to this bullet's own depth.
            tC.GetComponent<MultiplierBullet>().Depth = bulletDepth = 2;
            tC.GetComponent<MultiplierBullet>().PreviousHitObject = aSourceObject;
        }
    }

    Vector3 RandomCircle(Vector3 center, float radius)
    {
        float ang = Random.value * 360.0f;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;

        return pos;
    }

    Vector3 EvenCircle(Vector3 center, float radius, float aThis, float aTotal, float aRotOffset)
    {
        // Angles run clockwise from +y: with four bullets and offset 0, aThis 1..4 gives 90, 180,
        // 270 and 360 degrees, that is right, down, left and up at radius 2.
        float ang = (aThis / aTotal) * 360.0f;
        ang += aRotOffset;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;

        return pos;
    }
}
