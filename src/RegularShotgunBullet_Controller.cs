/*
 * Fades the glow child's sprite alpha along mFadeCurve. Update advances a timer by deltaTime
 * divided by mGlowFadeTime and clamps the curve value to 0–1, so with a fade time of 2 the curve
 * reaches time 1 after two seconds. RGB stays as read in Start.
 */
using UnityEngine;

public class RegularShotgunBullet_Controller : MonoBehaviour {

	[SerializeField] private GameObject mGlow;

	private SpriteRenderer mGlowSprite;
	private Color oc;
	private float mFadeTimer;

	[SerializeField] private AnimationCurve mFadeCurve;
	[SerializeField, Range(10f, 1f)] private float mGlowFadeTime = 1f;


	// Use this for initialization
	void Start ()
	{
		mGlowSprite = mGlow.GetComponent<SpriteRenderer> ();
		oc = mGlowSprite.color;
	}

	// Update is called once per frame
	void Update ()
	{
		mFadeTimer += Time.deltaTime / mGlowFadeTime;
		oc.a = Mathf.Clamp(mFadeCurve.Evaluate (mFadeTimer),  0f, 1f);
		mGlowSprite.color = oc;
	}
}
