/*
 * Launches mNumFireworks random firework prefabs from this object's position, each after its own
 * random delay of 0.2–2 s. Update moves every spawned firework along its random direction at
 * mFireSpeed per second.
 */
using UnityEngine;

public class FireworkShooter : MonoBehaviour 
{
    [SerializeField]
    GameObject[] mFireworks;
    GameObject[] mShotFireworks;
    Vector3[] mRandDirections;
    [SerializeField]
    float mFireSpeed;
    [SerializeField]
    int mNumFireworks;

    GameObject mFirework;
    Vector3 mDirection;

	// Use this for initialization
	void Start () 
    {
        mShotFireworks = new GameObject[mNumFireworks];
        mRandDirections = new Vector3[mNumFireworks];
	    for(int i = 0; i < mNumFireworks; ++i)
        {
            // Each closure needs its own copy of i; capturing the loop variable directly would
            // make them share one value.
            int numLaunch = i;
            Juice.Instance.Delay(Random.Range(0.2f, 2.0f), () =>
            {
                mShotFireworks[numLaunch] = Instantiate(mFireworks[Random.Range(0, mFireworks.Length)]);
                mShotFireworks[numLaunch].transform.position = transform.position;
                // x lies in -1..1 and y in 0.5..1, so fireworks always drift upward.
                mRandDirections[numLaunch] = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.5f, 1.0f), 0);
            });
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	    for(int i = 0; i < mShotFireworks.Length; ++i)
        {
            // A slot is null until its delayed spawn runs. It compares equal to null again after
            // the firework destroys itself.
            if(mShotFireworks[i] == null) continue;
            ShootFirework(mShotFireworks[i], mRandDirections[i]);
        }
	}

    void ShootFirework(GameObject firework, Vector3 randDirection)
    {
        // The direction is not normalized, so speed varies; for example, (1, 1, 0) moves about
        // 1.41 × mFireSpeed per second.
        firework.transform.position += randDirection * mFireSpeed * Time.deltaTime;
    }
}
