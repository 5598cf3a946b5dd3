/*
 * Sets up a drone from the current environment ID, choosing one of three child visuals with its
 * animator, gun tip and gun data before the base class spawns the gun. Above Easy difficulty it
 * switches to Kamikaze movement when the player is within 3.5 units and back to Sin beyond 5.5,
 * and the gap between the two keeps it from toggling at a single distance. Its Shoot skips the
 * base mCanShoot, mForceStopFire and animation-link checks.
 */
using UnityEngine;

public class Drone : CombatEnemy {

	[SerializeField]
	private Animator mRocketDrone;
	[SerializeField]
	private Animator mLaserDrone;
	[SerializeField]
	private Animator mTurretDrone;
	[SerializeField]
	private ShotgunData mRocketDroneShotgun;
	[SerializeField]
	private ShotgunData mLaserDroneShotgun;
	[SerializeField]
	private ShotgunData mTurretDroneShotgun;

	[SerializeField]
	private Transform mTurretGunTip;
	[SerializeField]
	private Transform mLasertGunTip;
	[SerializeField]
	private Transform mRocketGunTip;

	private Animator mMasterAnimator;

	private bool mFollowMode = false;

	protected override void Awake() {
		// Must precede base Awake, since SwapShotgun reads the spawn point and gun data set here.
		SetDroneType(LevelManager.Instance.CurrentEnvironment.Data.EnvironmentID);
		base.Awake();
	}

	protected override void Start() {
		// The chosen visual's animator is used for the rest of the enemy's behaviour.
		mAnimator = mMasterAnimator;

		base.Start();

		if (Data.Difficulty != global::Difficulty.Easy) {
			mShootAtPlayer = true;
		}
	}

	/// <summary>
	/// 1 selects the rocket drone, 2 the laser drone and any other ID the turret; all three visuals
	/// are hidden first so only the chosen one shows.
	/// </summary>
	public void SetDroneType(int aType) {
		mTurretDrone.gameObject.SetActive(false);
		mLaserDrone.gameObject.SetActive(false);
		mRocketDrone.gameObject.SetActive(false);

		switch (aType) {
			case 1:
				mShotgunSpawn = mRocketGunTip;
				mRocketDrone.gameObject.SetActive(true);
				mMasterAnimator = mRocketDrone;
				mShotgunData = mRocketDroneShotgun;
				mShootAtPlayer = true;
				break;
			case 2:
				mShotgunSpawn = mLasertGunTip;
				mShootAtPlayer = false;
				mLaserDrone.gameObject.SetActive(true);
				mMasterAnimator = mLaserDrone;
				mShotgunData = mLaserDroneShotgun;
				mShootAtPlayer = true;
				break;
			default:
				mShotgunSpawn = mTurretGunTip;
				mTurretDrone.gameObject.SetActive(true);
				mMasterAnimator = mTurretDrone;
				mShotgunData = mTurretDroneShotgun;
				mShootAtPlayer = true;
				break;
		}
	}

	void Update() {
		if (Data.Difficulty != global::Difficulty.Easy && !mFollowMode && Vector2.Distance(transform.position, Player.Instance.transform.position) < 3.5f) {
			mFollowMode = true;
			mMovementType = MovementType.Kamikaze;
		}

		// Any Kamikaze drone more than 5.5 units from the player returns to Sin movement, whatever
		// set the mode.
		if (mMovementType == MovementType.Kamikaze && Vector2.Distance(transform.position, Player.Instance.transform.position) > 5.5f) {
			mFollowMode = false;
			mMovementType = MovementType.Sin;
		}
	}

	public override void Shoot(Vector2 aPos, bool aDontAnim = false) {
		float randX = Random.Range(-2f + Accuracy, 2f - Accuracy);
		float randY = Random.Range(-2f + Accuracy, 2f - Accuracy);
		randX = 0f;
		randY = 0f;

		Vector2 aAdjustedPos = new Vector2(aPos.x + randX, aPos.y + randY);

		// The shoot animation plays only when the gun reports a shot; 0.75 is passed as Fire's
		// second argument.
		if (mCurrentShotgun.Fire(aAdjustedPos, 0.75f)) {
			mAnimator.SetTrigger("EnemyShoot");
		}
	}
}
