/*
 * Draws a wobbling laser with a LineRenderer that grows from its parent while Fire is called. Fire
 * only sets a one-frame flag. Each Update that sees the flag extends the tip, copies the control
 * points, offsets them with a decaying sine, smooths them into a curve, draws it, moves particle
 * emitters onto the curve and linecasts for enemies. Without the flag, the particles stop and the
 * width and alpha fade; ResetLaser then collapses the beam to two points at the parent. Only the
 * Straight type draws; Targeted does nothing while firing.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
public class LaserBeamObject : MonoBehaviour {
	[SerializeField]
	private Gradient mLaserColor;
	[SerializeField]
	private GameObject mLaserParticles;
	[SerializeField]
	private LaserType mLaserType;
	[SerializeField]
	private float mLaserSpeed;
	[SerializeField]
	private AnimationCurve mLaserFadeUp;
	[SerializeField]
	private AnimationCurve mLaserFadeOut;
	[RangeAttribute(0.1f, 0.5f)]
	[SerializeField]
	private float mMaxLaserWidth = 0.1f;
	[SerializeField]
	private float mLaserFadeOutSpeed = 3.0f;

	[SerializeField] private GameObject dustPrefab;
	[SerializeField] private Faction mFaction;

	private LineRenderer mLaser;
	[RangeAttribute(0.0f, 1.0f)]
	[SerializeField]
	private Vector2 mLaserColorOffset;
	/// <summary>
	/// Random factor from 1 to 2 in the oscillation envelope, rerolled on each reset so successive
	/// beams wobble differently.
	/// </summary>
	private float mRandomSnapBack;
	/// <summary>
	/// Falls from 1 to 0 while fading and doubles as the material alpha; every firing frame sets it
	/// back to 1.
	/// </summary>
	private float fadeTimer = 1.0f;
	private Vector2 mStartPosition;
	private Vector2 mEndPosition;
	private Vector2 mTarget;
	/// <summary>
	/// Control points of the beam, start first and tip last. Start and ResetLaser add two and
	/// nothing removes any, so the last-two indexing in UpdateBeamLength holds.
	/// </summary>
	private List<Vector2> mLaserPoints;
	private Vector3[] mFlatPoints;
	private Vector3[] mCurvedPoints;
	private GameObject[] mCurvedPointParticles;
	[RangeAttribute(1.0f, 4.0f)]
	[SerializeField]
	private float mMaxVertexDistance;
	[RangeAttribute(1.0f, 4.0f)]
	[SerializeField]
	private float mCurveSmoothness;
	[RangeAttribute(0.01f, 1.0f)]
	[SerializeField]
	private float mAmplitude = 0.01f;
	[SerializeField]
	[RangeAttribute(0.01f, 1.0f)]
	private float mWaveDampening = 0.01f;
	private int mMaxPoints;
	private bool mIsFire;
	private float mFireTime;
	/// <summary>
	/// Set on a damaging hit and cleared 0.15 s later by Juice.Instance.Delay, so a held beam deals
	/// damage at most once per 0.15 s.
	/// </summary>
	private bool cooldown;
	
	void Start () {
		if (transform.parent.gameObject != null)
		{

			mStartPosition = transform.parent.position;
		}
		else
		{
			mStartPosition = transform.position;
		}
		mTarget = mStartPosition;
		mLaserPoints = new List<Vector2> ();
		mLaserPoints.Add(mStartPosition);
		mLaserPoints.Add(mTarget);

		mLaser = GetComponent<LineRenderer> ();

		mLaser.SetVertexCount (mLaserPoints.Count);
		mLaser.SetPositions (PointsToArray(mLaserPoints));
		mLaser.SetWidth (0.0f, 0.0f);
		mRandomSnapBack = Random.Range(1.0f, 2.0f);

		// One particle emitter per expected curve point: 11 times the smoothness, floored. For
		// example, smoothness 2.5 gives 27 emitters, all parented to the beam and stopped.
		int numParticles = Mathf.FloorToInt(11 * mCurveSmoothness);
		mCurvedPointParticles = new GameObject[numParticles];
		for (int ii = 0; ii < mCurvedPointParticles.Length; ii++) {
			mCurvedPointParticles[ii] = (GameObject)Instantiate(mLaserParticles, mStartPosition, Quaternion.identity);
			mCurvedPointParticles[ii].transform.parent = gameObject.transform;
			if(!mCurvedPointParticles[ii].GetComponent<ParticleSystem>().isStopped)
			{
				mCurvedPointParticles[ii].GetComponent<ParticleSystem>().Stop();
			}
		}
	}

	void Update () {
		if (mIsFire) {
			fadeTimer = 1.0f;
			mFireTime += Time.deltaTime;
			switch(mLaserType) {
				case LaserType.Straight: {
					// The tip advances along x at mLaserSpeed units per second and stays at the
					// parent's height.
					Vector3 endPos = new Vector3(GetEndpoint().x + mLaserSpeed * Time.deltaTime, transform.parent.position.y);
				
					UpdateBeamLength(endPos);
					BuildFlatPoints();//increases laser scatter
					OccilateLaser();
					BuildCurvedPouints();
					UpdateLineRenderer();//builds laser

					UpdateParticleSystems();
					CheckHits(GetEndpoint());
				}
					break;
				case LaserType.Targeted: {
					
				}
					break;
				default:
					break;
				}
			// Cleared every frame, so the beam keeps growing only while Fire is called each frame.
			mIsFire = false;
		} else {
			ResetParticleSystems();
			FadeOutLaser();
			mFireTime = 0.0f;
		}
	}
	bool CheckHits(Vector3 lineEndPos)
	{
		Vector3 extents = ObjectManager.OrthographicBounds(Camera.main).extents;
		// The boundary is the vertical line at the camera bounds' x extent, which is the right
		// screen edge only when the camera is centred at x 0.
		Vector2[] boundary = {new Vector2(extents.x,-extents.y), new Vector2(extents.x, extents.y)};

		Vector3 targetPos = transform.position;
		Vector3 iPoint = STMath.LineIntersectionPoint(targetPos, lineEndPos, boundary[0], boundary[1]);

		// Only colliders on the Elevated layer are hit, and their parent must hold the Enemy. The
		// cast ends at the beam's tip, or at the screen edge once the tip has passed it.
		int mask = 1 << LayerMask.NameToLayer("Elevated");
		RaycastHit2D hit = Physics2D.Linecast(targetPos, lineEndPos.x < iPoint.x ? lineEndPos : iPoint, mask);

		if (hit.collider != null)
		{
			Enemy enemy = hit.collider.transform.parent.GetComponent<Enemy>();
			if(enemy != null && enemy.Faction != Faction.Bad) {
				lineEndPos = hit.point;
				if (!cooldown) {
					// A dust effect is spawned at the hit point and destroyed after 0.2 s; each
					// hit deals 1 damage credited to mFaction. The method still returns true for a
					// hit while cooldown is set.
					GameObject dust = ObjectManager.Instantiate(dustPrefab, hit.point, Quaternion.identity);
					ObjectManager.Destroy(dust, 0.2f);

					enemy.TakeDamage(1, mFaction, null);
					cooldown = true;

					Juice.Instance.Delay(0.15f, delegate { cooldown = false; });
				}
				return true;
			}
		}
		return false;
	}
	public void UpdateParticleSystems() {
		// Only as many emitters as there are curve points are moved; surplus emitters stay where
		// they were, and extra curve points get none.
		int pCount = Mathf.Min (mCurvedPoints.Length, mCurvedPointParticles.Length);
		for (int ii = 0; ii < pCount; ii++) {
			if(!mCurvedPointParticles[ii].GetComponent<ParticleSystem>().isPlaying)
			{
				mCurvedPointParticles[ii].GetComponent<ParticleSystem>().Play();
			}
			mCurvedPointParticles[ii].transform.position = mCurvedPoints[ii];
		}
	}
	public void ResetParticleSystems() {
		if (mCurvedPoints != null) {
			// Guarded because mCurvedPoints stays null until a firing frame or ResetLaser first
			// builds it.
			int pCount = Mathf.Max(0, Mathf.Min (mCurvedPoints.Length, mCurvedPointParticles.Length));
			for (int ii = 0; ii < pCount; ii++) {
				mCurvedPointParticles[ii].GetComponent<ParticleSystem>().Stop();
				mCurvedPointParticles[ii].transform.position = mStartPosition;
			}
		}
	}
	public bool Fire(Vector2 aTargetPos) {
		mIsFire = true;
		SetTarget(aTargetPos);
		return true;
	}
	public void SetTarget(Vector2 aTargetPos) {
		mTarget = aTargetPos;
	}
	public void UpdateBeamLength(Vector3 aPos) {
		// When the last segment is longer than mMaxVertexDistance, a new point just past aPos is
		// appended; otherwise the tip moves to aPos unless it has reached the screen edge. For
		// example, with a maximum of 2, a tip 2.1 from the previous point adds a point.
		if (Vector3.Distance(mLaserPoints[mLaserPoints.Count-1], mLaserPoints[mLaserPoints.Count-2]) > mMaxVertexDistance) {
			Vector3 newPos = new Vector3(aPos.x + 0.01f, aPos.y + 0.01f);
			mLaserPoints.Add(newPos);
		}
		else {
			if (!isLaserAtEnd()) {
				SetEndpoint(aPos);
			}
		}
		switch (mLaserType) {
			case LaserType.Straight: {
				// Straight beams flatten every point to the parent's current y, so the whole beam
				// follows the parent vertically.
				for (int ii = 0; ii < mLaserPoints.Count; ii++) {
					mLaserPoints[ii] = new Vector3(mLaserPoints[ii].x, transform.parent.transform.position.y);
				}
			}
				break;
			case LaserType.Targeted: {

				}
				break;
			default:
				break;
		}
		
	}
	public void BuildFlatPoints() {
		// A fresh copy each frame keeps the oscillation offsets written into mFlatPoints from
		// piling up in mLaserPoints.
		mFlatPoints = new Vector3[mLaserPoints.Count];
		for (int ii = 0; ii < mLaserPoints.Count; ii++) {
			mFlatPoints[ii] = mLaserPoints[ii];
		}
	}
	public void BuildCurvedPouints() {
		mCurvedPoints = BesierCurve.SmoothCurve(mFlatPoints, mCurveSmoothness);	
	}
	public void UpdateLineRenderer() {
		FadeUpWidth();
		mLaser.SetVertexCount (mCurvedPoints.Length);
		for (int ii = 0; ii < mCurvedPoints.Length; ii++) {
			mLaser.SetPosition(ii, mCurvedPoints[ii]);
		}
	}
	private void FadeUpWidth() {
		float mSpeed = 2.0f;
		// Width ramps up over half a second: fire time times 2, capped at 1, is fed to
		// mLaserFadeUp and scaled by mMaxLaserWidth. For example, after 0.25 s of firing the curve
		// is sampled at 0.5.
		float waveTime = mFireTime * mSpeed;
		if (waveTime >= 1.0f) {
			waveTime = 1.0f;
		}
		float curveVal = mLaserFadeUp.Evaluate (waveTime);
		mLaser.SetWidth (Mathf.Max(0.0f, curveVal) * mMaxLaserWidth, curveVal * mMaxLaserWidth);
	}
	private void FadeOutLaser() {
		// The curve is sampled at 1 - fadeTimer, so its input rises from 0 to 1 as the timer
		// falls; this width is not scaled by mMaxLaserWidth. With mLaserFadeOutSpeed 3, the fade
		// lasts about a third of a second.
		float widthVal = mLaserFadeOut.Evaluate(Mathf.Abs(1.0f - fadeTimer));
		mLaser.SetWidth (widthVal, widthVal);
		Color matColor = mLaser.materials [0].color;
		matColor.a = Mathf.Max (0.0f, fadeTimer);
		mLaser.materials [0].color = matColor;
		if (fadeTimer <= 0) {
			fadeTimer = 0.0f;
			ResetLaser();
		}
		else {
			fadeTimer -= Time.deltaTime * mLaserFadeOutSpeed;
		}
	}
	private bool isLaserAtEnd() {
		// Uses only the bounds' x extent, the same edge that CheckHits clips the linecast to.
		if (GetEndpoint ().x >= ObjectManager.OrthographicBounds (Camera.main).extents.x) {
			return true;
		}
		else {
			return false;
		}
	}
	private void ResetLaser() {
		// Re-reads the parent's position so the next beam starts where the parent is now, and
		// restores full material alpha after the fade.
		mStartPosition = transform.parent.position;
		Color matColor = mLaser.materials [0].color;
		matColor.a = 1.0f;
		mLaser.materials [0].color = matColor;
		mEndPosition = mStartPosition;
		mLaserPoints.Clear ();
		mLaserPoints.Add (mStartPosition);
		mLaserPoints.Add (mEndPosition);
		BuildFlatPoints ();
		BuildCurvedPouints();
		mLaser.SetWidth (0.0f, 0.0f);
		mLaser.SetVertexCount (mCurvedPoints.Length);
		mLaser.SetPositions (mCurvedPoints);
		mRandomSnapBack = Random.Range (1.0f, 2.0f);
	}
	Vector3[] PointsToArray(List<Vector2> points) {
		Vector3[] arr = new Vector3[points.Count];
		for (int ii = 0; ii < points.Count; ii++) {
			arr[ii] = points[ii];
		}
		return arr;
	}
	/// <summary>
	/// GetEndpoint and SetEndpoint address the last control point, which is the beam's tip.
	/// </summary>
	Vector3 GetEndpoint() {
		return mLaserPoints [mLaserPoints.Count - 1];
	}
	void SetEndpoint(Vector3 aPos) {
		mLaserPoints [mLaserPoints.Count - 1] = aPos;
	}
	private void OccilateLaser() {
		float waveTime = 0.5f;
		float amp = mAmplitude;

		for (int ii = 0; ii < mFlatPoints.Length - 1; ii+=2) {
			// Only even indices below the last are shifted vertically. The envelope divides the
			// amplitude by half the fire time times mRandomSnapBack; mFireTime is already above
			// zero here. Amplitude drops by mWaveDampening per shifted point unless that would
			// take it below 0.5. For example, 0.6 with a dampening of 0.2 never drops, and the
			// default 0.01 never drops.
			float temp = amp / ((mFireTime/2.0f) * mRandomSnapBack) * Mathf.Sin((180/Mathf.PI) * mFireTime/2.0f);
			float direction = temp * Mathf.Sin((180/Mathf.PI) * ((float)ii * 45.0f));
			mFlatPoints[ii] = new Vector3(mFlatPoints[ii].x, mFlatPoints[ii].y + direction);
			if (amp - mWaveDampening < waveTime) {
				continue;
			}
			amp -= mWaveDampening;
		}
	}

}
