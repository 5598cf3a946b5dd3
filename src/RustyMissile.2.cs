using UnityEngine;

public partial class RustyMissile
{
    //
    // Public whatnots
    //
    Rigidbody2D rBody;
    [SerializeField] float acceleration = 700f;
    [SerializeField] float topSpeed = 6f;
    [SerializeField] float rotationAcceleration = 10f;
    [SerializeField] float maxRotationSpeed;
    [SerializeField] protected GameObject mOnHitExplosion;

    //
    // Privates
    //
    bool mFollow = true;
    ParticleSystem mParticleSystem;
    bool mActive = true;

    void Awake()
    {
        rBody = GetComponent<Rigidbody2D>();
        mParticleSystem = GetComponent<ParticleSystem>();

        ObjectManager.Instance.RegisterSpawnItem(gameObject);
    }

    protected override void OnRestart()
    {
        mFollow = true;
        // The timers below act only on the life that set them: a missile recycled and respawned
        // meanwhile has a later start time.
        float tStart = startTime = Time.time;
        // Homing lasts only 1.5 seconds; after that the missile keeps flying along its last
        // heading.
        Juice.Instance.Delay(1.5f, delegate()
        {
            if (startTime == tStart)
                mFollow = false;
        }, gameObject);
        rBody.velocity = Vector2.zero;
        rBody.angularVelocity = 0f;
        // The kick uses Time.deltaTime, so its size depends on the frame length when the missile
        // is restarted; 700 at 60 fps gives about 11.7.
        rBody.AddRelativeForce(Vector2.right * acceleration * Time.deltaTime);
        mActive = true;

        // The 10 second fallback only destroys the missile if Die has not already run for this
        // life.
        Juice.Instance.Delay(10f, delegate()
        {
            // mActive guards against destroying a missile that was already recycled by a hit, the
            // start time against destroying its next life.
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

    void Home()
    {
        if (Player.Instance.gameObject != null && mFollow)
        {
            // Increase the turn speed over time
            rotationAcceleration += Time.deltaTime * rotationAcceleration * 2;

            // With maxRotationSpeed left at its default of zero, this cap holds the turn rate at
            // zero and the missile never turns.
            if (rotationAcceleration > maxRotationSpeed)
                rotationAcceleration = maxRotationSpeed;

            // Rotate it to follow the target
            Vector3 dir = Player.Instance.transform.position - transform.position;
            float ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            Quaternion rot = Quaternion.AngleAxis(ang, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * rotationAcceleration);

            // Accelerate towards the target automatically
            rBody.AddForce(transform.right * acceleration * Time.deltaTime);

            //  Clamp the velocity if it's too high
            if (rBody.velocity.magnitude > topSpeed)
            {
                // Only the magnitude is clamped; the direction of travel is kept.
                rBody.velocity = rBody.velocity.normalized * topSpeed;
            }
        }
        else
        {
            rBody.AddForce(transform.right * acceleration * Time.deltaTime);
        }
    }

    /// <summary>
    /// Clearing mActive first stops the pending lifetime timer from destroying the object a second
    /// time.
    /// </summary>
    public void Die()
    {
        mActive = false;
        // If there' an explosion, spawn it
        if (mOnHitExplosion != null)
            ObjectManager.Instantiate(mOnHitExplosion, transform.position, Quaternion.identity);

        ObjectManager.Destroy(gameObject);
    }
    void HitPlayer(Collider2D aCollider)
    {
        // Hit player. Deduct health
        if (aCollider.gameObject == Player.Instance.gameObject)
        {
            Player.Instance.PlayerCombat.TakeDamage(10f, Faction.Enemies);
            Die();
        }
    }


}
