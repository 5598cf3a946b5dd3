/*
 * Aims and fires a turret at the nearest enemy. Each frame it picks or keeps a target, then
 * RotateTurret turns the rotating piece toward it, fires on a timer at a randomly offset point and
 * draws a laser to it. Without a valid target, the laser is hidden and the piece eases back to
 * zero rotation. Fire builds each bullet and scales its damage and speed by this turret's
 * modifiers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoTurret : MonoBehaviour
{
	
	private LineRenderer mLaserLine;
	private Animator mAnim;
	private enum TurretFireType
	{
		Single,
		Burst,
		Wave,
	}

	[SerializeField]
	private TurretFireType mFireType;

	private List<GameObject> mEnemies;
	protected GameObject mClosestTarget;
	protected Enemy mClosestTargetEnemy;
	protected bool mTargetLocked;
	private float mShootTimer;

	[SerializeField]
	protected GameObject mBulletPrefab;

	[SerializeField]
	private GameObject mMuzzleFlare;

	[SerializeField]
	protected GameObject mRotatePiece;

	[SerializeField]
	private Transform bulletSpawnPos;

	[SerializeField]
	private Transform mLaserStartPos;

	[SerializeField]
	[Range(0.0f, 1.0f)]
	protected float mTurnSpeed;

	[SerializeField]
	[Range(0.0f, 5.0f)]
	protected float mFireRate = 1.0f;

	[SerializeField]
	[Range(0.0f, 1.0f)]
	protected float mAccuracy = 1.0f;
	protected Faction mFaction;

	[SerializeField]
	[Range(0.0f, 10.0f)]
	protected float mAccuracyFudge = 1.0f;

	[SerializeField]
	[Range(0.0f, 5.0f)]
	private float mDamageModifer;

	[SerializeField]
	[Range(0.0f, 5.0f)]
	private float mSpeedModifer = 1.0f;

	protected bool mSpread;

	protected int mBulletCount = 1;

	protected bool mActive = true;

	public Faction Faction {
		
		get {
			return mFaction;
		}
		set {
			mFaction = value;
		}
	}

	protected virtual void Start()
	{
		mAnim = GetComponent<Animator>();
		mTargetLocked = false;
		SetupLaser();
		mClosestTarget = null;
		mClosestTargetEnemy = null;
		mShootTimer = 0;

		// Burst and Wave both fire three bullets per volley; Single keeps one.
		if(mFireType != TurretFireType.Single)
		{
			mBulletCount = 3;
		}
	}

	protected virtual void Update()
	{
		FindClosestTarget();
		RotateTurret();
	}

	protected virtual void RotateTurret()
	{
		Vector2 direction;
		// Shoots only when there is a target that is not a player-faction Enemy, and a
		// player-faction turret also waits while the player's combat blocks shooting.
		if(mClosestTarget != null && (mClosestTargetEnemy == null || mClosestTargetEnemy.Faction != Faction.Player) && (this.Faction != Faction.Player || !Player.Instance.PlayerCombat.BlockShoot))
		{
			direction = new Vector2(this.transform.position.x - mClosestTarget.transform.position.x, this.transform.position.y - mClosestTarget.transform.position.y);

			// 57.29578 converts radians to degrees; a target straight to the right gives direction
			// (-d, 0), angle -90 and rotation 90 - 90 = 0. Lerp by mTurnSpeed closes that fraction
			// of the gap each frame.
			float angle = Mathf.Atan2(direction.x, direction.y) * 57.29578f;
			mRotatePiece.transform.rotation = Quaternion.Lerp(mRotatePiece.transform.rotation, Quaternion.Euler(0, 0, -angle - 90), mTurnSpeed);

			// Each axis gets a random offset in plus or minus mAccuracyFudge scaled by mAccuracy,
			// so mAccuracy 0 aims exactly at the target.
			Vector3 accuracyOffset = new Vector3(Random.Range(-mAccuracyFudge, mAccuracyFudge) * mAccuracy, Random.Range(-mAccuracyFudge, mAccuracyFudge) * mAccuracy, 0);
			Fire(mFireRate, mClosestTarget.transform.position - accuracyOffset);
			DrawLaser();
		} else {
			DisableLaser();
			direction = Vector2.zero;
			float angle = Mathf.Atan2(direction.x, direction.y) * 57.29578f;
			mRotatePiece.transform.rotation = Quaternion.Lerp(mRotatePiece.transform.rotation, Quaternion.Euler(0, 0, -angle), mTurnSpeed);
		}
	}

	protected virtual void SetupLaser()
	{
		mLaserLine = GetComponentInChildren<LineRenderer>();
		mLaserLine.SetWidth(0, 0);
		mLaserLine.SetPosition(0, mLaserStartPos.transform.position );
		mLaserLine.SetPosition(1, mLaserLine.transform.position );
	}

	protected virtual void FindClosestTarget()
	{
		if(!mActive)
		{
			mTargetLocked = false;
			mClosestTarget = null;
			mClosestTargetEnemy = null;
			return;
		}

		// Searches only when no target is held or the held one is gone, so a nearer enemy does not
		// replace a locked target.
		if(!mTargetLocked || mClosestTarget == null)
		{
			mClosestTarget = ObjectManager.Instance.GetClosestEnemy(this.transform);

			if(mClosestTarget != null)
			{
				mTargetLocked = true;
				mClosestTargetEnemy = mClosestTarget.GetComponent<Enemy>();
			}
		}
	}

	protected virtual bool Fire(float aFireRate, Vector3 aPos)
	{
		mShootTimer += Time.deltaTime;
		if(mShootTimer >= aFireRate)
		{
			for(int i = 0; i < mBulletCount; i++)
			{
				// Volley bullets are queued with delay i * 0.1, so three bullets go out at 0, 0.1
				// and 0.2; aFireRate is the seconds between volleys.
				Juice.Instance.Delay(i * 0.1f, delegate() {
					mAnim.SetTrigger("Fire");

					GameObject newMuzzle = ObjectManager.Instantiate(mMuzzleFlare, bulletSpawnPos.position, Quaternion.identity);
					newMuzzle.SetActive(true);

					int spreadType = -1;
					// Runs spreadType -1 only, or -1, 0 and 1 with spread, offsetting the aim
					// point by -0.2, 0 and +0.2 on both axes.
					while(spreadType < (mSpread == true ? 2 : 0))
					{
						Vector3 newPos = new Vector3(aPos.x, aPos.y, aPos.z);
						if(mSpread)
						{
							newPos.x += spreadType * 0.2f;
							newPos.y += spreadType * 0.2f;
						}
						GameObject newBullet = ObjectManager.Instantiate (mBulletPrefab, bulletSpawnPos.position, Quaternion.identity);
						Vector3 dir = newBullet.transform.position - new Vector3(newPos.x, newPos.y, 0);

						float angle = Mathf.Atan2(dir.y, dir.x) * 57.29578f; // 180 / PI = 57.29578f
						newBullet.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

						Bullet bullet = newBullet.GetComponent<Bullet>();
						bullet.OnFire(newPos, mFaction);
						// The Damage setter rerolls the bullet's final damage; with the default
						// modifiers damage stays the same and speed doubles, e.g. 5 becomes 10.
						bullet.Damage = bullet.Damage + bullet.Damage * mDamageModifer;
						bullet.Speed = bullet.Speed + bullet.Speed * mSpeedModifer;
						if(mSpread)
						{
							bullet.Damage = bullet.Damage * 0.33f;
						}
						spreadType++;
					}
				}, this.gameObject);
				mShootTimer = 0f;
			}
			return true;
		}
		return false;
	}

	protected virtual void DrawLaser()
	{
		Vector3 point, hit = mClosestTarget.transform.position;
		// Lerp with t = 1 returns the target position, so the laser ends on the target; the random
		// width makes it flicker.
		point = Vector3.Lerp(hit, mClosestTarget.transform.position, 1f);
		mLaserLine.SetWidth(Random.Range(0.01f, 0.1f) , Random.Range(0.01f, 0.1f));
		mLaserLine.SetPosition(0, mLaserStartPos.transform.position );
		mLaserLine.SetPosition(1, point );
	}

	protected virtual void DisableLaser()
	{
		mLaserLine.SetWidth(0, 0);
	}
}
