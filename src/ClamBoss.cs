/*
 * A boss that starts defensive, charging instead of shooting, and turns offensive when its shield
 * breaks. Health triggers 50, 25 and 10 then swap shotguns and force a charge, return it to
 * defence, and finally slow it down.
 */
using UnityEngine;

public class ClamBoss : BossEnemy
{
	[SerializeField]
	ShotgunData mSecondaryShotgun;

	[SerializeField]
	private AudioClip mChargeSound;

	[SerializeField]
	private AudioClip mInjuredSound;

	protected override void Start()
	{
		base.Start();

		transform.position = new Vector2(GameManager.Instance.ScreenExtents.x + 4f, 0);

		mHealthTriggers.Add(new Tuple<int, bool>(50, false));
		mHealthTriggers.Add(new Tuple<int, bool>(25, false));
		mHealthTriggers.Add(new Tuple<int, bool>(10, false));

		mMountPosOverride = new Vector2(GameManager.Instance.ScreenExtents.x - Random.Range(3f, 4f), 0f);
		mMovementType = MovementType.AI;

		//Enter Screen
		transform.position = new Vector2(GameManager.Instance.ScreenExtents.x + 4f, 0f);
		// Charging is held off through the entrance: after a 1 s delay it is undamageable for 2 s,
		// slides to the mount position over 3 s, and can charge 1 s after arriving.
		mOnChargeCooldown = true;
		Juice.Instance.Delay(1, () =>
			{
				gameObject.SetActive(true);

				mDamageable = false;
				Juice.Instance.Delay(2, () =>
					{
						mDamageable = true;
					});

				Juice.Instance.MoveTo(transform, 3, mMountPosOverride, false, null, () =>
					{
						Juice.Instance.Delay(1, () =>
							{
								mOnChargeCooldown = false;
							}, gameObject);
						mMovementType = MovementType.Random;
					});
			}, gameObject);

		mBossState = BossState.Defensive;
		mOnShieldBreak = () =>
		{
			// If a charge is under way, the switch to offensive waits 1.5 s, and it also halves
			// the cooldown length.
			float charging = mCharging ? 1.5f : 0f;
			Juice.Instance.Delay(charging,
				() =>
				{
					//Resume Normal state
					Juice.Instance.DeregisterObject(transform);

					mForceStopFire = false;
					mMovementType = MovementType.Random;
					mCooldownLength *= 0.5f;
					mBossState = BossState.Offensive;
				}, gameObject);
		};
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
			mAudio.SetVolume();
			RumbleCharge(null, true, -1);
			mAudio.AudioSource.PlayOneShot(mChargeSound);
		}
	}

	protected override int CheckTriggers()
	{
		int triggerID = base.CheckTriggers();

		if (triggerID > -1)
		{
			switch (triggerID)
			{
				case 50:
				{
					SwapShotgun(mSecondaryShotgun);
					mAudio.AudioSource.PlayOneShot(mInjuredSound);
					// The charge's callback multiplies speed by 1.5, and trigger 10 later halves
					// it, leaving 0.75 of the value before trigger 50.
					RumbleCharge(
						() =>
						{
							mForceStopFire = false;
							mAffectedSpeed *= 1.5f;

							mBossState = BossState.Offensive;
							mMovementType = MovementType.Random;
						},
					false, 4f);

					mShotgunSpawnObject.GetComponent<Shotgun>().FireRate = 0.3f;
					break;
				}

				// Resetting the charge flags lets the next ShootTarget in the defensive state
				// start a charge at once.
				case 25:
					mBossState = BossState.Defensive;

					mForceStopFire = true;
					mCharging = false;
					mOnChargeCooldown = false;
					break;

				case 10:
					mBossState = BossState.Offensive;

					mForceStopFire = false;
					mAffectedSpeed *= 0.5f;
					break;


				default:
					break;
			}
		}

		return triggerID;
	}

	void playOneShot(AudioClip aClip)
	{
		GetComponent<PVAudioSource>().SetVolume();
		GetComponent<PVAudioSource>().AudioSource.PlayOneShot(aClip);
	}
}
