/*
 * A continuous laser weapon: holding fire grows LaserLength and releasing it shrinks the length.
 * Each Update draws a two-point line from the gun toward an aim point clipped against a vertical
 * line at the camera's x extent, reaching LaserLength / 100 of the way. Fire also forwards the aim
 * to a separately spawned beam object parented to the gun.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LaserShotgun : Shotgun {

    [SerializeField]
    private GameObject mLaserBeamObject;
    private GameObject mLaserBeam;

    [SerializeField]
    private GameObject dustPrefab;

    [SerializeField]
    private float mMaxLength = 100.0f;
    float mLaserLength;
    float mLaserWidth;
    private LineRenderer mLine;
    private bool mIsFire;
    private Vector2 lastPos;

    private float mFireSpeed = 300.0f;

    void Start ()
    {
        mLaserBeam = (GameObject)Instantiate(mLaserBeamObject, bulletSpawnPos.position, Quaternion.identity) as GameObject;
        mLaserBeam.transform.parent = transform;
    }

    float LaserLength
    {
        get { return mLaserLength; }
        // Every change is clamped to 0..mMaxLength.
        set { mLaserLength = Mathf.Clamp(value, 0.0f, mMaxLength); }
    }

    void Awake()
    {
        mLine = GetComponent<LineRenderer>();
        lastPos = Vector2.zero;
    }

    public override bool Fire(Vector2 aTargetPos, float aAnimDelay = 0) 
    {
        mIsFire = true;
        // Unlike the base, there is no fire-rate gate here; each call adds Time.deltaTime * 300.
        LaserLength += Time.deltaTime * mFireSpeed;
        mLaserBeam.GetComponent<LaserBeamObject>().Fire(aTargetPos);
        return true;
    }


    void Update()
    {

        // A Fire call since the last Update holds the length for this frame; otherwise it shrinks
        // at the same rate it grows.
        if (mIsFire)
        {
            mIsFire = false;
        }
        else
        {
            LaserLength -= Time.deltaTime * mFireSpeed;
        }

        Vector3 mOriginPos = Player.Instance.transform.position;
        Vector3 mMousePos = Player.Instance.PlayerInput.ShootPosition();
        // A zero shoot position falls back to the last clipped aim.
        if(mMousePos == Vector3.zero)
        {
            mMousePos = lastPos;
        }
        Vector3 mHeading = mMousePos - mOriginPos;

        //****convert aTargetPos into a line infinitly long
        mMousePos += mHeading * 10;

        //****If the new aim vector drops off screen then set aTargetPos where the line intersects
        var mCameraBounds = ObjectManager.OrthographicBounds(Camera.main).extents;
        Vector2[] screenLines = new Vector2[2] { new Vector2(mCameraBounds.x, -mCameraBounds.y), new Vector2(mCameraBounds.x, mCameraBounds.y) };

        mMousePos = STMath.LineIntersectionPoint(mOriginPos, mMousePos, screenLines[0], screenLines[1]);

        // With LaserLength 50 the line ends halfway to the clipped aim point.
        var result = Vector3.Lerp(transform.position, mMousePos, LaserLength / 100);


        lastPos = mMousePos;
        mLine.SetPosition(0, transform.position);
        mLine.SetPosition(1, result);
    }
}
