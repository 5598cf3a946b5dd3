/*
 * A moving beam hazard between an origin and a receiver. Each Update casts along that line and
 * stops the visible beam at the first shield-line hit. With no hit, it extends the beam to the
 * receiver and may damage the player. The particle beam and box collider are then re-centred,
 * rotated and stretched to fit the start and end markers. Once MoveToStartPos has activated it,
 * the body drifts left every frame.
 */
using UnityEngine;
using System;

public class SateliteLaserBeam : MonoBehaviour
{
    [SerializeField]
    private Transform mLaserStart;
    [SerializeField]
    private Transform mLaserEnd;

    [SerializeField]
    private Transform mOrigin;
    [SerializeField]
    private Transform mReceiver;

    [SerializeField]
    [Range(0.0f, 100.0f)]
    private int mDamageToPlayer;
    private int mOGDmgToPlayer;

    private ParticleSystem mParticleBeam;
    private Transform mCollider;
    [SerializeField]
    private float mSpeed = 1.59f;

    [SerializeField]
    private bool mIsRusty = true;

    private Rigidbody2D rBody;
    private bool mActive;

    private Vector2 mMoveTarget;

    void Start()
    {
        // Original damage, restored after each hit's cooldown.
        mOGDmgToPlayer = mDamageToPlayer;

        mCollider = GetComponentInChildren<BoxCollider2D>().transform;
        mParticleBeam = GetComponentInChildren<ParticleSystem>();
        rBody = GetComponent<Rigidbody2D>();
        if (!mIsRusty)
        {
            // Only non-rusty satellites fly in on their own, one second after starting.
            Juice.Instance.Delay(1.0f, () => {
                MoveToStartPos(new Vector3(6.5f, 0, 0));
            });
        }
        ObjectManager.Instance.RegisterSpawnItem(gameObject);

        var tAudioSource = GetComponent<PVAudioSource>();

        if (tAudioSource != null)
        {
            tAudioSource.Play();
        }
    }

    void Update()
    {
        RaycastHit2D laserHit;

        int mMask = 1 << LayerMask.NameToLayer("ShieldLine");

        laserHit = Physics2D.Linecast(mOrigin.position, mReceiver.position, mMask);

        // The player check only runs when nothing on the ShieldLine layer lies between origin and
        // receiver.
        if (laserHit.collider != null)
        {
            mLaserEnd.transform.position = laserHit.point;
        }
        else
        {
            mLaserEnd.position = mReceiver.position;
            if(mDamageToPlayer > 0)
            {
                mMask = 1 << LayerMask.NameToLayer("Player");
                laserHit = Physics2D.Linecast(mOrigin.position, mReceiver.position, mMask);
                if (laserHit.collider != null && laserHit.transform == Player.Instance.transform)
                {
                    Player.Instance.PlayerCombat.ForceTakeDamage(DamageAmount.None, mDamageToPlayer);
                    // Disarming, then restoring after one second, limits player damage to at most
                    // once per second.
                    mDamageToPlayer = 0;
                    Juice.Instance.Delay(1.0f, () => {
                        mDamageToPlayer = mOGDmgToPlayer;
                    });
                }
            }
        }

        ResetBeamPosition();
        ResetBeamRotation();
        ResetBeamSize();
        if (mActive)
        {
            // Lerping toward a point one unit left with t = deltaTime * mSpeed moves mSpeed units
            // per second, e.g. 1.59 × 0.016 ≈ 0.025 units per frame at 60 fps.
            mMoveTarget = rBody.position + new Vector2(-1, 0);
            rBody.MovePosition(Vector2.Lerp(rBody.position, mMoveTarget, Time.deltaTime * mSpeed));
        }
    }

    public void MoveToStartPos(Vector3 aPos)
    {
        Juice.Instance.MoveTo(transform, 1.0f, aPos, false, Juice.Instance.Exponential, () => {
            mActive = true;
        });

        // Both this half-second callback and the tween's completion set mActive, so the drift in
        // Update starts after 0.5 seconds.
        Juice.Instance.Delay(0.5f, () => {
            Juice.Instance.DeregisterObject(transform);
            mActive = true;
        }, gameObject);

        Juice.Instance.Delay(0.5f, () => {
            mParticleBeam.Play();
            GetComponent<Animator>().SetTrigger("Open");
        }, gameObject);
    }

    Vector3 GetMidPoint()
    {
        // Returns half the offset from start to end rather than a world position;
        // ResetBeamPosition adds it to the start. Start (0,0) and end (4,2) give (2,1).
        float mdpX = (mLaserEnd.transform.position.x - mLaserStart.transform.position.x) / 2;
        float mdpY = (mLaserEnd.transform.position.y - mLaserStart.transform.position.y) / 2;
        return new Vector2(mdpX, mdpY);
    }

    void ResetBeamPosition()
    {
        var mMidPoint = mLaserStart.transform.position + GetMidPoint();
        mParticleBeam.transform.position = mMidPoint;
        mCollider.transform.position = mMidPoint;
    }

    public void Die()
    {
        ObjectManager.Destroy(gameObject, 0);
    }

    void ResetBeamRotation()
    {
        // Direction runs from end to start. The collider gets 90 degrees less because its length
        // lies along its local y axis, which ResetBeamSize stretches.
        var mDirection = mLaserStart.transform.position - mLaserEnd.transform.position;

        var mAngle = Mathf.Atan2(mDirection.y, mDirection.x) * Mathf.Rad2Deg;
        mParticleBeam.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, mAngle));
        mCollider.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, mAngle - 90));
    }

    void ResetBeamSize()
    {
        var mDistance = Vector3.Distance(mLaserStart.transform.position, mLaserEnd.transform.position);
        var mShape = mParticleBeam.shape;
        // Half the beam length, for a shape centred on the midpoint.
        mShape.radius = mDistance/2;

        mCollider.localScale = new Vector3(mCollider.localScale.x, mDistance, mCollider.localScale.z);
    }

}
