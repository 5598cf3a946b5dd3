/*
 * A boss whose behaviour follows a stage field that health triggers 85, 40 and 25 change. At 85 it
 * stops firing and raises a ring of six linked shield nodes, sending biker waves while they last.
 * At 40 it raises a second ring and swaps to the secondary shotgun, and at 25 it returns to the
 * primary one. Update runs the shield check in either shield stage, and once every node is
 * destroyed the boss resumes firing with the secondary shotgun in the Swing stage.
 */
using UnityEngine;

public class BikerBoss : BossEnemy
{
	private enum BikerBossStage
	{
		Intro,
		Shields,
		ShieldsWait,
		Shields2,
		Swing,
		Pause
	}

	[SerializeField] private BikerBossStage mStage;
	[SerializeField] private ShotgunData mSecondaryShotgun;
	private ShotgunData mPrimaryShotgun;

	[SerializeField] private SpawnItemData mBikerGangMemberData;
	[SerializeField] private GameObject mShieldNode;
	[SerializeField] private GameObject mBeacon;
	private float mSpawnInterval = 10;
	private float mLastSpawnTime;
	private ShieldNode[] mShieldNodes;

	protected override void Start()
	{
		base.Start();

		mPrimaryShotgun = (ShotgunData)mShotgunData;

		mHealthTriggers.Add(new Tuple<int, bool>(85, false));
		mHealthTriggers.Add(new Tuple<int, bool>(40, false));
		mHealthTriggers.Add(new Tuple<int, bool>(25, false));

		// It starts just off the right edge under AI movement and hands over to scrollbar movement
		// after 3.1 s.
		mMovementType = MovementType.AI;
		mMountPosOverride = new Vector2(GameManager.Instance.ScreenExtents.x - Random.Range(3f, 4f), 0);

		transform.position = new Vector2(GameManager.Instance.ScreenExtents.x + 4f, 0);
		Juice.Instance.Delay(3.1f,
			() =>
			{
				mMovementType = MovementType.Scrollbar;
			});

		mBossState = BossState.Offensive;
		mShieldsOn = false;
	}

	protected override void Update()
	{
		base.Update();

		if (mStage == BikerBossStage.Shields || mStage == BikerBossStage.Shields2)
		{
			UpdateShields();
		}
		else if (mStage == BikerBossStage.Swing)
		{
			Swing();
		}
	}

	private void SpawnGang()
	{
		mAnimator.SetTrigger("Spawn");

		// Steps y through -4, -2, 2 and 4, skipping the centre, so each wave is four bikers
		// spawned 2 units beyond the right screen edge.
		for (int i = -4; i <= 4; i += 2)
		{
			if (i == 0)
				continue;

			Vector3 aSpawnPos = new Vector3(GameManager.Instance.ScreenExtents.x + 2, i, 0);

			GameObject biker = Instantiate(mBikerGangMemberData.Prefab, aSpawnPos, Quaternion.identity) as GameObject;
			ObjectManager.Instance.RegisterSpawnItem(biker);
			Biker bikerScript = biker.GetComponent<Biker>();

			bikerScript.ControlMovement(MovementType.Linear, 2f);
			bikerScript.mShootingActive = true;
			bikerScript.Data = mBikerGangMemberData;
		}
	}

	private void UpdateShields()
	{
		// Destroyed nodes compare as null, so the shields count as on while any node survives.
		if (mShieldNodes != null && mShieldNodes.Length > 0)
		{
			bool shieldsOn = false;
			for (int i = 0; i < mShieldNodes.Length; i++)
			{
				if (mShieldNodes[i] != null)
				{
					shieldsOn = true;
					break;
				}
			}

			if (shieldsOn)
			{
				ShootTarget();

				// Only the first shield stage spawns biker waves, at most one every mSpawnInterval
				// (10) seconds.
				if (mStage == BikerBossStage.Shields && Time.time - mLastSpawnTime > mSpawnInterval)
				{
					SpawnGang();
					mLastSpawnTime = Time.time;
				}
			}
			else
			{
				mCanBeBlackHoled = false;

				mStage = BikerBossStage.Swing;
				SwapShotgun(mSecondaryShotgun);
				mMovementType = MovementType.Scrollbar;
				mForceStopFire = false;
			}
		}
	}

	private void Swing()
	{

	}

	private void SpawnShields()
	{
		if (mShieldNodes != null && mShieldNodes.Length > 0)
		{
			for (int i = 0; i < mShieldNodes.Length; i++)
			{
				if (mShieldNodes[i] != null)
					Destroy(mShieldNodes[i].gameObject);
			}
		}

		// The array starts all null, and the stage only becomes a shield stage once the nodes fill
		// it, so UpdateShields never reads the empty array as shields already down.
		mShieldNodes = new ShieldNode[6];

		mMovementType = MovementType.AI;
		mCanBeBlackHoled = false;
		Juice.Instance.DeregisterObject(transform);

		Juice.Instance.Delay(0.01f,
			() =>
			{
				// The boss moves to (4.5, 0) over 3 minus mAffectedSpeed seconds, then spawns six
				// nodes 60 degrees apart on a radius-3 circle.
				Juice.Instance.MoveTo(rBody.transform, 3f - mAffectedSpeed, new Vector2(4.5f, 0), false, mMovementCurve,
					() =>
					{
						for (int i = 0; i < 6; i++)
						{
							GameObject createNode = Instantiate(mShieldNode, transform.position, Quaternion.identity) as GameObject;
							ShieldNode shieldNode = createNode.GetComponent<ShieldNode>();
							mShieldNodes[i] = shieldNode;

							// Each node targets the previous one, and node 0 targets node 5,
							// closing a six-link ring.
							if (i > 0)
								shieldNode.Target = mShieldNodes[i - 1];

							Vector2 pos = GameManager.Instance.RandomCircle(transform.position, 3, 60 * i);
							Juice.Instance.ApplyForce(createNode.transform, 0.7f, pos, false, Juice.Instance.Exponential);

							shieldNode.GetComponent<Orbiter>().center = transform;
						}

						mShieldNodes[0].Target = mShieldNodes[5];

						// Coming from Intro gives Shields. Any other stage, such as ShieldsWait
						// set by trigger 40, gives Shields2, which shoots but spawns no gang.
						mStage = mStage == BikerBossStage.Intro ? BikerBossStage.Shields : BikerBossStage.Shields2;
					});
			});
	}

	private void ActivateSpear()
	{

	}

	private void playOneShot(AudioClip aClip)
	{
		GetComponent<PVAudioSource>().SetVolume();
		GetComponent<PVAudioSource>().AudioSource.PlayOneShot(aClip);
	}

	protected override void ShootTarget()
	{
		if (mBossState == BossState.Offensive)
		{
			base.ShootTarget();
		}
		else if (!mCharging && !mOnChargeCooldown)
		{
			Juice.Instance.DeregisterObject(transform);
			RumbleCharge(null, true, -1);
		}
	}

	protected override int CheckTriggers()
	{
		int triggerID = base.CheckTriggers();

		if (triggerID > -1)
		{
			switch (triggerID)
			{
				case 85:
					{
						mForceStopFire = true;

						SpawnShields();
						break;
					}

				case 40:
					mForceStopFire = false;
					mStage = BikerBossStage.ShieldsWait;

					SpawnShields();
					SwapShotgun(mSecondaryShotgun);
					break;

				case 25:
					SwapShotgun(mPrimaryShotgun);
					break;

				default:
					break;
			}
		}
		return triggerID;
	}
}
