/*
 * Ring explosion effect that raises its material's _Mask float from 0 at 1.2 per second, once per
 * frame.
 */
using UnityEngine;

public class RingExplosionController : MonoBehaviour 
{
	private Material mRingMaterial;
	private ParticleSystemRenderer mParticleRend;
	private float mAnimateRing;

    private bool mCanPlay;

	// Use this for initialization
	void Start () 
	{
		mParticleRend = GetComponent<ParticleSystemRenderer> ();
		mRingMaterial = mParticleRend.material;
		mAnimateRing = 0.0F;
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Growth stops once the value passes 1.0, so it settles slightly above 1; 0.99 plus one
        // 0.02 s step of 0.024 gives 1.014.
        if (mAnimateRing <= 1.0)
        {
            mAnimateRing += Time.deltaTime * 1.2f;
        }

		mRingMaterial.SetFloat ("_Mask", mAnimateRing);
	}

	private void ResetRingAnimation()
	{
		mAnimateRing = 0.0F;
	}
}
