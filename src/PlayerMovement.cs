/*
 * Drives the player's ship. Each frame that movement is allowed, Update takes a target from
 * PlayerInput.MoveTarget, clamps it to the screen extents and eases the rigidbody toward it. The
 * same loop records a signed per-frame displacement, read through VerticalVelocity. Start places
 * the ship at the spawn point and turns movement off, so CanMove must be set before the player can
 * steer; PositionForBoss does this after a delay unless told to keep it locked. MoveToStart,
 * MoveTo and PositionForBoss hand the travel itself to Juice tweens.
 */
using UnityEngine;

public class PlayerMovement : Player
{
    #region Members
    public Rigidbody2D mRbody;

    [SerializeField]
    public int mSpeed = 15;

    [SerializeField]
    Transform mParticles;

    Vector3 mSpawnPos;

    bool mCanMove = true;

    Vector2 mLastPlayerPos;

    float mVertVelocity;
    #endregion

    #region Properties
    public bool CanMove { get { return mCanMove; } set { mCanMove = value; } }
    #endregion

    #region Unity Calls
    void Awake()
    {
        if (GameManager.Instance != null)
        {
            // Spawn sits 2.5 units in from the left screen edge: with ScreenExtents.x of 10 it is
            // at x = -7.5.
            mSpawnPos = new Vector3(-(GameManager.Instance.ScreenExtents.x - 2.5f), 0, 0);
        }
    }

    void Start()
    {
        // Computed again here because Awake skips it when GameManager.Instance is still null.
        mSpawnPos = new Vector3(-(GameManager.Instance.ScreenExtents.x - 2.5f), 0, 0);

        transform.position = mSpawnPos;

        mLastPlayerPos = transform.position;

        mRbody = GetComponent<Rigidbody2D>();

        CanMove = false;
    }

    void Update()
    {
        // Move the player
        if (CanMove)
        {
            Vector2 target = PlayerInput.MoveTarget();

            target.x = Mathf.Clamp(target.x, -GameManager.Instance.ScreenExtents.x, GameManager.Instance.ScreenExtents.x);
            target.y = Mathf.Clamp(target.y, -GameManager.Instance.ScreenExtents.y, GameManager.Instance.ScreenExtents.y);

            // Covers a fraction of the remaining distance each frame: mSpeed 15 at 60 fps gives t
            // = 0.25, so a target 4 units away is approached by 1 unit. Lerp clamps t at 1 on long
            // frames.
            Vector2 newPos = Vector2.Lerp(mRbody.position, target, Time.deltaTime * mSpeed);

            mRbody.MovePosition(newPos);
        }

        // The magnitude is the distance moved since last frame, and the sign follows the vertical
        // direction; when y is unchanged the distance stays positive.
        if (Player.Instance.GetComponent<Rigidbody2D>().position.y > mLastPlayerPos.y)
        {
            mVertVelocity = Vector2.Distance(Player.Instance.GetComponent<Rigidbody2D>().position, mLastPlayerPos);
        }
        else if (Player.Instance.GetComponent<Rigidbody2D>().position.y < mLastPlayerPos.y)
        {
            mVertVelocity = -Vector2.Distance(Player.Instance.GetComponent<Rigidbody2D>().position, mLastPlayerPos);
        }
        else
        {
            mVertVelocity = Vector2.Distance(Player.Instance.GetComponent<Rigidbody2D>().position, mLastPlayerPos);
        }

        mLastPlayerPos = Player.Instance.GetComponent<Rigidbody2D>().position;
    }

    #endregion
    #region Class Calls
    public void MoveToStart(bool aInstant = false, bool aBlockShoot = false)
    {
        Juice.Instance.MoveTo(transform, aInstant ? 0.0f : 2.0f, mSpawnPos, false, Juice.Instance.Exponential, () =>
        {
            Player.Instance.PlayerCombat.BlockShoot = aBlockShoot;
        });
    }

    public void PositionForBoss(bool aKeepLocked = false)
    {
        // Reset so the next velocity sample is measured from the spawn point rather than the
        // position before the boss.
        mLastPlayerPos = mSpawnPos;
        Juice.Instance.MoveTo(transform, 1.0f, mSpawnPos, false, null, null);
        CanMove = false;
        mVertVelocity = 0.0f;
        // The 1.3 s delay outlasts the 1.0 s move, so control returns only after the ship has had
        // time to arrive.
        Juice.Instance.Delay(1.3f, () => { if (!aKeepLocked) { CanMove = true; } }, null);
    }

    public float VerticalVelocity { get { return mVertVelocity; } }

    public void MoveTo(Vector2 aPos, float aSpeed, System.Action aCallback = null)
    {
        Juice.Instance.MoveTo(transform, aSpeed, aPos, false, Juice.Instance.Exponential, aCallback);
    }

    /// <summary>
    /// Move towards a destination, then bring the ship to a stop
    /// </summary>
    System.Collections.IEnumerator CoMoveTowards(Vector2 aPos, float aSpeed, System.Action aCallback = null)
    {
        while (true)
        {
            // Stops within 0.25 units, because lerping only approaches the target and never
            // exactly reaches it.
            if ((mRbody.position - aPos).magnitude < 0.25f)
            {
                if (aCallback != null)
                {
                    aCallback();
                }
                break;
            }

            Vector2 newPos = Vector2.Lerp(mRbody.position, aPos, Time.deltaTime * aSpeed);

            // Move the player
            mRbody.MovePosition(newPos);

            yield return new WaitForFixedUpdate();
        }
    }

    public void Respawn()
    {
        transform.position = mSpawnPos;
        mLastPlayerPos = mSpawnPos;
        CanMove = false;

        Player.Instance.gameObject.SetActive(false);
    }
    #endregion

}
