/*
 * Boss turret that always targets the player. Each accepted normal shot is counted, and after
 * eight shots the next fire call starts a super fire. In that sequence the boss halts and moves to
 * the origin, then the turret spins while firing single bullets every 0.01 s before restoring its
 * settings. Flags on the parent RustyHubble (isPreSuperFire, isSuperFire, CanAction, CanFlip,
 * mIsRustyDead) coordinate these phases with the boss.
 */
using UnityEngine;

public class RustyTurret : AutoTurret
{
    RustyHubble mRusty;
    int fireCount = 0;
    int mOriginalBulletCount;
    float mOriginalFireRate;
    float lookAngle;

    void Awake()
    { 
        //most of the time anyway right?
        mRusty = transform.parent.parent.GetComponent<RustyHubble>();
    }

    protected override void Update()
    {
        FindClosestTarget();
        RotateTurret();
    }

    protected override void SetupLaser()
    {
        //don't need the laser
    }

    protected override void FindClosestTarget()
    {
        // Every frame the turret locks onto the player regardless of other candidates.
        mClosestTarget = Player.Instance.gameObject;
        mTargetLocked = true;
        mFaction = Faction.Enemies;
    }

    protected override void DrawLaser()
    {
        //no laser! :D
    }

    protected override void DisableLaser()
    {
        //no laser! :D
    }

    protected override bool Fire(float aFireRate, Vector3 aPos)
    {
        if (mRusty.mForceStopFire)
            return false;

        // If it's in super fire mode
        if (mRusty.isSuperFire)
        {
            return base.Fire(aFireRate, aPos);
        }

        // t's time for a big ol super fire
        if (fireCount > 7)
        {
            SuperFire();
            fireCount = 0;
        }

        // A normal fire, as long as it's not pre super fire mode
        else if (!mRusty.isPreSuperFire && base.Fire(aFireRate, aPos))
        {
            fireCount++;
            return true;
        }
        return false;
    }

    void SuperFire()
    {
        if (mRusty.isSuperFire || mRusty.mIsRustyDead)
            return;

        // The pre-super-fire phase stops flipping and actions and hands movement to AI.
        mRusty.CanFlip = false;
        mRusty.ControlMovement(MovementType.AI, -5.0f);
        mRusty.isPreSuperFire = true;
        mRusty.CanAction = false;

        Juice.Instance.Delay(0.5f, delegate()
        {
            // Each stage of the chain checks mIsRustyDead, so a boss killed mid-sequence stops the
            // remaining steps.
            if (mRusty.mIsRustyDead)
                return;
            Juice.Instance.DeregisterObject(mRusty.transform);
            Juice.Instance.Delay(0.01f, delegate()
            {

                if (mRusty.mIsRustyDead)
                    return;

                // I really don't like doing it this way but... fuck it
                Juice.Instance.MoveTo(mRusty.transform, 3.5f, Vector3.zero, false, Juice.Instance.Exponential, delegate() { });
                Juice.Instance.Delay(2.5f, delegate()
                {
                    // A boss that died during the wait gets no barrage values, since the restore
                    // only happens after the spin.
                    if (mRusty.mIsRustyDead)
                        return;

                    // The original bullet count and fire rate are saved here so the spin callback
                    // can restore them.
                    mOriginalBulletCount = mBulletCount;
                    mOriginalFireRate = mFireRate;
                    mBulletCount = 1;
                    mFireRate = 0.01f;
                    mRusty.isSuperFire = true;
                    mRusty.isPreSuperFire = false;

                    // When the spin ends, its callback returns the boss to random movement,
                    // re-enables its actions and flipping, and restores the turret's firing
                    // values.
                    Juice.Instance.Spin(mRotatePiece.transform, 6.5f, 3f, new Vector3(0, 0, 1), Juice.Instance.Exponential, true, delegate()
                    {
                        // After all the bullets are gone
                        mRusty.ControlMovement(MovementType.Random, -5.0f);
                        mRusty.isSuperFire = false;
                        mRusty.CanAction = true;
                        mRusty.CanFlip = true;
                        mBulletCount = mOriginalBulletCount;
                        mFireRate = mOriginalFireRate;

                    });
                }, gameObject);
            });
        }, gameObject);
    }

    protected override void RotateTurret()
    {

        if (!mRusty.Active || mRusty.mForceStopFire)
            return;
        
        if (!mRusty.isSuperFire)
        {
            if (mClosestTarget != null && mRusty.isPreSuperFire == false)
            {

                // For a flipped boss the y offset is negated. Unflipped, a target straight to the
                // right gives am (1,0) and Atan2 90, so lookAngle becomes -90 + 90 = 0. A target
                // straight above gives 90.
                Vector2 am = (new Vector2(mClosestTarget.transform.position.x - transform.position.x, (mClosestTarget.transform.position.y - transform.position.y) * (mRusty.IsFlipped ? -1 : 1))).normalized;
                float lookAngle = Mathf.Atan2(am.x, am.y) * Mathf.Rad2Deg;

                lookAngle =  -lookAngle + (-90 * (mRusty.IsFlipped ? 1 : -1));

                // Each frame the turret lerps by the fraction mTurnSpeed toward the target angle.
                mRotatePiece.transform.rotation = Quaternion.Lerp(mRotatePiece.transform.rotation, Quaternion.Euler(0f, 0f, lookAngle), mTurnSpeed);


                // A random offset of up to mAccuracyFudge times mAccuracy on each axis is
                // subtracted from the aim point.
                Vector3 aim = new Vector3(Random.Range(-mAccuracyFudge, mAccuracyFudge) * mAccuracy,
                    Random.Range(-mAccuracyFudge, mAccuracyFudge) * mAccuracy, 0f);

                Fire(mFireRate, mClosestTarget.transform.position - aim);


                DrawLaser();
            }
            else
            {
                DisableLaser();
                // Without a target, or in pre-super-fire, the turret eases toward -90 degrees.
                lookAngle = 90;
                mRotatePiece.transform.rotation = Quaternion.Lerp(mRotatePiece.transform.rotation, Quaternion.Euler(0f, 0f, -lookAngle), mTurnSpeed);
            }
        }
        else
        {
            // During super fire the turret shoots 10 units along the spinning piece's right axis.
            // x is mirrored when the boss's scale is positive.
            Vector3 p = mRotatePiece.transform.right;
            p.x *= (mRusty.transform.localScale.x > 0 ? -1.0f : 1.0f);
            Vector3 aim = mRotatePiece.transform.position + p * 10;
            Fire(mFireRate, aim);
        }
    }
}
