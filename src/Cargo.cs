/*
 * Holds the cargo amount, clamped to 0 through 100 and starting full.
 */
using UnityEngine;

public class Cargo  {

	float mCurrentCargoRemaining = 100f;

	public float CurrentCargoRemaining
	{
		get { return mCurrentCargoRemaining; }
		set {
			mCurrentCargoRemaining = Mathf.Clamp(value, 0, 100);
		}
	}

}
