/*
 * Draws a growing beam with the LineRenderer. Each frame the end point creeps right while its
 * height oscillates. Once the end point is more than mMaxDistance from the last fixed point, it is
 * frozen into mMiddlePoints. The start, the frozen points and the end are packed into mFlatPoints,
 * then passed through BesierCurve.SmoothCurve into mCurvedPoints, which are written to the
 * renderer. The start is re-read from the parent transform on every step, so the beam stays
 * anchored to its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserBeam : MonoBehaviour {

    private LineRenderer mLaser;
    [SerializeField]
    private Gradient mLaserColor;

    //**** start and end
    [SerializeField]
    private Vector2 mTarget;
    private Vector2 mStartPosition;

    //**** all points of line
    private List<Vector2> mMiddlePoints;

    private Vector3[] mFlatPoints;
    private Vector3[] mCurvedPoints;

    private float mMaxDistance;

    private float mCurveSmoothness;

    private BesierCurve mCurve;

	// Use this for initialization
	void Start ()
    {
        mFlatPoints = new Vector3[1];

        //*** max distance for a point to be inside of raycast

        mMaxDistance = 1.0f;

        mCurveSmoothness = 3.0f;


        //*** initialise the linerenderer
        mLaser = GetComponent<LineRenderer>();

        //*** start of the beam
        mStartPosition = transform.parent.position;
        //*** points of beams
        mMiddlePoints = new List<Vector2>();


        //*** set the end of the beam
        mTarget = mStartPosition;


        Color c1 = mLaserColor.Evaluate(0.0f);
        Color c2 = mLaserColor.Evaluate(1.0f);

        mLaser.SetColors(c1, c2);

        // No middle points exist yet, so this sets two vertices: start and target, both at the
        // parent position.
        mLaser.SetVertexCount(mMiddlePoints.Count + 2);
        mLaser.SetPosition(0, Vec2Vec3(mStartPosition));
        mLaser.SetPosition(1, Vec2Vec3(mTarget));

    }
	
	// Update is called once per frame
	void Update ()
    {
        // SetTarget has to run before UpdateLaserRenderer because it is what rebuilds
        // mCurvedPoints. The end's x advances 10 units per second while y bounces between 0 and
        // 0.7.
        SetTarget(new Vector2(mTarget.x + (10.0f * Time.deltaTime), Mathf.PingPong(Time.time * 30, 0.7f)));

        UpdateLaserRenderer(mCurvedPoints);
    }
    
    public void SetTarget(Vector2 target)
    {
        mTarget = target;

        UpdateStart();
    }

    public void UpdateStart()
    {
        mStartPosition = transform.parent.transform.position;
        mLaser.SetPosition(0, mStartPosition);

        updateBeamLength();
        
    }

    private void updateBeamLength()
    {
        if(mMiddlePoints.Count > 0)
        {
            // Example with mMaxDistance 1: last point (0,0) and target (1.2,0.3) are about 1.24
            // apart, so (1.2,0.3) becomes a fixed point and the target carries on from
            // (1.21,0.31).
            if (Vector2.Distance(mMiddlePoints[mMiddlePoints.Count - 1], mTarget) > mMaxDistance)
            {
                
                // The 0.01 nudge means the target no longer coincides with the point just stored.
                Vector2 newTar = new Vector2(mTarget.x + 0.01f, mTarget.y + 0.01f);
                mMiddlePoints.Add(mTarget);

                mTarget = newTar;
            }
        }
        else
        {
            if (Vector2.Distance(mStartPosition, mTarget) > mMaxDistance)
            {
               
                Vector2 newTar = new Vector2(mTarget.x + 0.01f, mTarget.y + 0.01f);
                mMiddlePoints.Add(mTarget);

                mTarget = newTar;
            }
        }

        UpdateFlatPoints();
        UpdateCurvedPoints();
        
    }

    private void UpdateFlatPoints()
    {
        //***sets all the laserbeam points
        
        mFlatPoints = GenerateFlatPoints();

        Debug.Log("Number of Flat Points: " + mFlatPoints.Length);
    }

    private void UpdateCurvedPoints()
    {
        //****apply smoothing to the currently placed laser points.

        mCurvedPoints = BesierCurve.SmoothCurve(mFlatPoints, mCurveSmoothness);

        Debug.Log("Number of Curved Points: " + mCurvedPoints.Length);
    }

    private void UpdateLaserRenderer(Vector3[] array)
    {
        mLaser.SetVertexCount(array.Length);

        for (int i = 0; i < array.Length; i++)
        {
            mLaser.SetPosition(i, array[i]);
        }
    }

    private Vector3[] GenerateFlatPoints()
    {
        // Layout is start, then each middle point in order, then target, so the length is always
        // Count + 2.
        Vector3[] tempPoints = new Vector3[mMiddlePoints.Count + 2];

        //****beam origin (start point)
        tempPoints[0] = mStartPosition;

        for (int i = 0; i < mMiddlePoints.Count; i++)
        {
            tempPoints[i + 1] = mMiddlePoints[i];
        }

        //****beam end point
        tempPoints[mMiddlePoints.Count + 1] = mTarget;

        return tempPoints;
    }

    /// <summary>
    /// Places the 2D point on the z = 0 plane.
    /// </summary>
    private Vector3 Vec2Vec3(Vector2 v)
    {
        return new Vector3(v.x, v.y, 0.0f);
    }
}
