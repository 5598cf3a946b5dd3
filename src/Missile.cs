using UnityEngine;

public class Missile : BaseRecyclable
{
    //
    // Public whatnots
    //
    [SerializeField] Transform mTarget; // In case it doesn't spawn with one
    Rigidbody2D rBody;
    [SerializeField] float acceleration = 700f;
    [SerializeField] float topSpeed = 6f;
    [SerializeField] float rotationAcceleration = 10f;
    [SerializeField] float maxRotationSpeed;
    [SerializeField] protected GameObject mOnHitExplosion;

    ParticleSystem mParticleSystem;
    Enemy mTargetEnemy;
    ShieldNode mTargetNode;

    float mThisAcceleration;
    float mThisTopSpeed;
    float mStartRotationAcceleration;

    //
    // Privates
    //
    bool mActive = true;
    void Awake()
    {
        rBody = GetComponent<Rigidbody2D>();
        mParticleSystem = GetComponent<ParticleSystem>();

        ObjectManager.Instance.RegisterSpawnItem(gameObject);

        // Working copies let LockOn boost the speed of a single flight without changing the
        // serialized base values.
        mThisAcceleration = acceleration;
        mThisTopSpeed = topSpeed;
        mStartRotationAcceleration = rotationAcceleration;
    }

    protected override void OnRestart()
    {
        rBody.velocity = Vector2.zero;
        rBody.angularVelocity = 0f;
        // The same deltaTime-scaled kick as the enemy missile, so its strength depends on the
        // frame length at restart.
        rBody.AddRelativeForce(Vector2.right * acceleration * Time.deltaTime);
        mActive = true;
        mThisAcceleration = acceleration;
        mThisTopSpeed = topSpeed;
        rotationAcceleration = mStartRotationAcceleration;

        // Player missiles self-destruct after 5 s unless a hit has already cleared mActive or the
        // missile was recycled and fired again since.
        startTime = Time.time;
        float tStart = startTime;
        Juice.Instance.Delay(5f, delegate()
        {
            if (mActive && startTime == tStart)
                ObjectManager.Destroy(gameObject);
        });
    }

    protected override void OnRecycleSelf()
    {
        if (mParticleSystem != null)
        {
            ParticleSystem.EmissionModule emi = mParticleSystem.emission;
            emi.enabled = false;
        }
    }

    void Update()
    {
        // Homes only while the target is an active Enemy or a ShieldNode; otherwise the missile
        // flies straight on.
        if (mTarget != null && ((mTargetEnemy != null && mTargetEnemy.Active) || mTargetNode != null))
        {
            // Increase the turn speed over time
            rotationAcceleration += Time.deltaTime * rotationAcceleration * 2;

            if (rotationAcceleration > maxRotationSpeed)
                rotationAcceleration = maxRotationSpeed;

            // Rotate it to follow the target
            Vector3 dir = mTarget.position - transform.position;
            float ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            Quaternion rot = Quaternion.AngleAxis(ang, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * rotationAcceleration);

            // Accelerate towards the target automatically
            rBody.AddForce(transform.right * mThisAcceleration * Time.deltaTime);

            //  Clamp the velocity if it's too high
            if (rBody.velocity.magnitude > mThisTopSpeed)
            {
                rBody.velocity = rBody.velocity.normalized * mThisTopSpeed;
            }
        }
        else
        {
            rBody.AddForce(transform.right * mThisAcceleration * Time.deltaTime);
        }
    }

    /// <summary>
    /// A null target leaves the missile free to hit the first damageable enemy it touches.
    /// </summary>
    public void LockOn(Transform aTarget, bool aSpeedIncrease)
    {
        mTarget = aTarget;
        if (mTarget == null)
            return;

        mTargetEnemy = mTarget.GetComponent<Enemy>();
        mTargetNode = mTarget.GetComponent<ShieldNode>();

        if (aSpeedIncrease)
        {
            // The boost multiplies the current values, so calling it twice in one flight stacks:
            // 1.6 x 1.6 = 2.56 times the acceleration.
            mThisAcceleration *= 1.6f;
            mThisTopSpeed *= 1.5f;
        }
    }
    public void Die()
    {
        mActive = false;
        // If there' an explosion, spawn it
        if (mOnHitExplosion != null)
            ObjectManager.Instantiate(mOnHitExplosion, transform.position, Quaternion.identity);

        ObjectManager.Destroy(gameObject);
    }
    void OnTriggerEnter2D(Collider2D aCollider)
    {
        // The missile passes through bullets.
        if (aCollider.GetComponent<Bullet>() == null)
        {

            // Try to damage it
            IDamagable aDamagable = (IDamagable)aCollider.GetComponentInChildren(typeof(IDamagable));

            if (aDamagable != null)
            {
                // If we have no target of we hit our target
                if (mTarget == null || mTarget == aCollider.transform)
                {
                    // If it's an enemy or a shield node
                    if (aCollider.GetComponent<Enemy>() != null ||
                       aCollider.GetComponent<ShieldNode>() != null)
                    {
                        // The shield node takes the normal hit, bosses take less
                        int damage = aCollider.GetComponent<BossEnemy>() == null ? 25 : 5;

                        // If successful, do the regular thing
                        if (aDamagable.TakeDamage(damage, Faction.Player, gameObject))
                        {
                            Die();
                        } // if not, then now we don't have a target.
                        else
                        {
                            // When the damage is refused, the missile drops its lock and can hit
                            // the next valid enemy instead.
                            mTarget = null;
                        }
                    }
                }
            }
        }

    }
}
