/*
 * Recyclable spark that, on each OnRestart, clears its particles, pushes its rigidbody randomly,
 * picks a random start color and records the time; Update destroys it 1.5 seconds later.
 */
using UnityEngine;

public class SparkHit_Throw : BaseRecyclable 
{
	private Rigidbody2D mRbody;

	private Vector2 randomDirection;

	private float mStartTime;

	[SerializeField]
	private Gradient mStartColor;
	private ParticleSystem mParticles;
	
	private void Awake()
	{
        // The particle system must be cached before OnRestart, which clears it.
        mParticles = GetComponent<ParticleSystem>();

        OnRestart();
	}

    protected override void OnRestart()
    {
        mParticles.Clear();
        mRbody = GetComponent<Rigidbody2D>();

        // The direction is not normalized, so its strength varies: (1, 1) times 500 gives about
        // 707, while (0.1, 0) times 100 gives 10.
        randomDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        mRbody.AddForce(randomDirection * Random.Range(100f, 500f));

        float t = Random.Range(0f, 1f);

        GetComponent<ParticleSystem>().startColor = mStartColor.Evaluate(t);

        mStartTime = Time.time;
    }
	
	// Update is called once per frame
	private void Update () 
    {
		if (Time.time - mStartTime > 1.5f)
        {
            ObjectManager.Destroy(gameObject);
        }
	}
}
