/*
 * Recyclable ice-hit effect. OnRestart, also run from Start, recolors three child particle systems
 * from gradients and zeroes a timer; Update then hands the object to ObjectManager.Destroy after
 * 1.6 seconds.
 */
using UnityEngine;

public class IceHit01_Controller : BaseRecyclable 
{
	private GameObject mFrost01;
	private GameObject mFlakeBlast;
	private GameObject mDust;

	[SerializeField] private Gradient mFrost01Color;
	[SerializeField] private Gradient mFrost02Color;
	[SerializeField] private Gradient mFlakeBlastColor;
	[SerializeField] private Gradient mFlakeTrailColor;
	[SerializeField] private Gradient mDustColor;

	private float mKillTimer;


	// Use this for initialization
	void Start () 
	{
		OnRestart();
	}

    protected override void OnRestart()
    {
        base.OnRestart();

		// Depends on child order: frost, flake blast and dust must be the first three children, or
		// GetChild throws or the wrong systems are recolored.
		mFrost01 = transform.GetChild(0).gameObject;
		mFlakeBlast = transform.GetChild(1).gameObject;
		mDust = transform.GetChild(2).gameObject;

		// Each system gets its own point along its gradient; t1 = 0.25 picks the color a quarter
		// of the way along.
		float t1 = Random.Range(0f, 1f);
		float t2 = Random.Range(0f, 1f);
		float t3 = Random.Range(0f, 1f);
		
		mFrost01.GetComponent<ParticleSystem>().startColor = mFrost01Color.Evaluate(t1);
		mFlakeBlast.GetComponent<ParticleSystem>().startColor = mFlakeBlastColor.Evaluate(t2);
		mDust.GetComponent<ParticleSystem>().startColor = mDustColor.Evaluate(t3);

        mKillTimer = 0f;
    }

    protected override void OnRecycleSelf()
    {
        Restart();
    }

	// Update is called once per frame
	void Update () 
	{
		mKillTimer += Time.deltaTime;

		if (mKillTimer > 1.6f)
        {
            ObjectManager.Destroy(this.gameObject, 0.0f);
        }
	}
}
