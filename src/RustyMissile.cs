/*
 * Moves a missile in one of two modes. After MoveToTarget it eases to a fixed point and explodes
 * on arrival; otherwise Update calls Home every frame and collisions go to HitPlayer. In point
 * mode, touching the materialized player deals mDamageAmount, and a player bullet is killed along
 * with the missile; both end in Deactivate.
 */
using UnityEngine;

/// <summary>
/// Flies to a point (MoveToTarget) or, when launched from the pool, homes in on the player
/// (RustyMissile.2.cs).
/// </summary>
public partial class RustyMissile : BaseRecyclable {

    private float mSpeed = 10;

    private Collider2D mCol;
    private Vector3 mTarget;

    bool mMovingToTarget;

    [SerializeField] private int mDamageAmount = 5;

    [SerializeField] private GameObject mExplosion;
    [SerializeField] private GameObject mSmokeSfx;

    [SerializeField] private SpriteRenderer mSpriteRend;

    public void MoveToTarget(Vector3 aTarget)
    {
        mTarget = aTarget;
        mMovingToTarget = true;
    }

    // Update is called once per frame
    void Update () {
        if (mMovingToTarget)
        {
            // Each frame covers deltaTime × 10 of the remaining distance, about a sixth at 60 fps,
            // so it slows near the end; within 0.5 units it snaps and explodes.
            transform.position = Vector3.Lerp(transform.position, mTarget, Time.deltaTime * mSpeed);
            if (Vector3.Distance(transform.position, mTarget) < 0.5f)
            {
                mMovingToTarget = false;
                transform.position = mTarget;
                Deactivate();
            }
        }
        else
        {
            Home();
        }
	}

    protected virtual void OnTriggerEnter2D(Collider2D aCollider)
    {
        if (!mMovingToTarget)
        {
            HitPlayer(aCollider);
        }
        else if (aCollider.tag.ToString() == "Player")
        {
			if (!Player.Instance.PlayerVisuals.Materialized)
            {
                return;
            }
            Player.Instance.PlayerCombat.ForceTakeDamage(DamageAmount.None, mDamageAmount);
            Deactivate();
        }
        else
        {
            Bullet bullet = aCollider.GetComponent<Bullet>();
            if (bullet != null)
            {
                if (bullet.Faction == Faction.Player)
                {
                    bullet.ForceKill(gameObject);
                    Deactivate();
                }
            }
        }
    }

    private void Deactivate()
    {
        mMovingToTarget = false;
        Instantiate(mExplosion, transform.position, Quaternion.identity);
        
        mSpriteRend.sortingOrder = 0;
        // The collider is disabled so no more trigger hits arrive before the deferred Destroy
        // takes effect at the end of the frame.
        gameObject.GetComponent<Collider2D>().enabled = false;

        Destroy(gameObject);
    }
}
