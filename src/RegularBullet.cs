/*
 * A bullet whose glow sprite fades along mFadeCurve after firing, with the timer reset on each
 * restart so a reused bullet glows again.
 */
using UnityEngine;
public class RegularBullet : DirectionalBullet
{
	[Header("Regular Bullet Attributes")]
    [Range(10.0f, 1.0f)]
    [SerializeField]
    private float mGlowFadeTime = 1.0f;
    [SerializeField]
    private AnimationCurve mFadeCurve;
    private float mFadeTimer;

    [SerializeField]
    GameObject mGlow;
    SpriteRenderer mGlowSprite;
    Color oc;

    protected override void Awake()
    {
        base.Awake();

        if(mGlow != null)
        {
            mGlowSprite = mGlow.GetComponent<SpriteRenderer>();

            if (mGlowSprite != null)
            {
                // Keeps the sprite's original colour; only its alpha is rewritten later.
                oc = mGlowSprite.color;
            }
        }
    }

    protected override void OnRestart()
    {
        base.OnRestart();
        mFadeTimer = 0;
    }

    protected override void Update()
    {
        base.Update();
        if (mGlowSprite != null)
        {
            //****colour of the glow, to fade it out over time
            mFadeTimer += Time.deltaTime / mGlowFadeTime;
            oc.a = Mathf.Clamp(mFadeCurve.Evaluate(mFadeTimer), 0, 1.0f);

            mGlowSprite.color = oc;
        }
    }
}
