/*
 * Spawns a random batch of sparks here on each OnRestart call.
 */
using UnityEngine;

public class SparkHit_ThrowerController : MonoBehaviour 
{
	[SerializeField]
	private GameObject mSparks;

	[SerializeField, Range(3, 6)]
	private int mMaxSparks = 3;
	
	public void OnRestart () 
    {
        ShootSparks();
	}

	private void ShootSparks()
	{
		// The loop runs while i < t, so the spark count is t rounded up; with mMaxSparks 3, t =
		// 2.4 spawns 3.
		float t = Random.Range(2f, (float)mMaxSparks);
		
		for (int i = 0; i < t; i++)
		{
            ObjectManager.Instantiate(mSparks, transform.position, Quaternion.identity);
		}
	}
}
