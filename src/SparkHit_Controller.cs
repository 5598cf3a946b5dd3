/*
 * Spark-hit effect that, once at Start, takes its first three children and gives each particle
 * system a random start color from its own gradient.
 */
using UnityEngine;

public class SparkHit_Controller : BaseRecyclable 
{
	private GameObject mFlares_01;
	private GameObject mFlares_02;
	private GameObject mDust;
	
	[SerializeField] private Gradient mFlares_01Color;
	[SerializeField] private Gradient mFlares_02Color;
	[SerializeField] private Gradient mDustColor;

	void Awake () 
    {

	}

    void Start()
    {
        mFlares_01 = transform.GetChild(0).gameObject;
        mFlares_02 = transform.GetChild(1).gameObject;
        mDust = transform.GetChild(2).gameObject;
        
        float t1 = Random.Range(0f, 1f);
        float t2 = Random.Range (0f, 1f);
        float t3 = Random.Range(0f, 1f);

        mFlares_01.GetComponent<ParticleSystem>().startColor = mFlares_01Color.Evaluate(t1);
        mFlares_02.GetComponent<ParticleSystem>().startColor = mFlares_02Color.Evaluate(t2);

        // Skipping this case lets the dust child have no particle system without the next line
        // throwing.
        if (mDust.GetComponent<ParticleSystem>() != null)
        {
            mDust.GetComponent<ParticleSystem>().startColor = mDustColor.Evaluate(t3);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
