/*
 * Enemy worm that plays one of four random animations and destroys itself after nine seconds. Hits
 * on child parts reach it through DetectHit. Fire plays the fire particles and shoots five times
 * 0.1 s apart. Damage flashes the worm's own red renderers.
 */
using UnityEngine;

public class Worm : CombatEnemy
{
    [SerializeField] ParticleSystem[] mFireParticles;
    [SerializeField] SpriteRenderer[] mRedRends;

    protected override void Start()
    {
        base.Start();

        // Random.Range with int bounds excludes the max, so the trigger name is "1" to "4".
        int i = Random.Range(1, 5);
        mAnimator.SetTrigger(i.ToString());

        // Die after a while
        Juice.Instance.Delay(9f, delegate()
        {
            ObjectManager.Destroy(gameObject);
        }, gameObject);
    }

    public void DetectHit(Collider2D aCollider)
    {
        OnTriggerEnter2D(aCollider);
    }

    protected override void FlashRed(float aTime, SpriteRenderer[] aSpriteRenderers = null)
    {
        if (!mFlashRedOnDamage)
            return;

        // The caller's renderer array is always replaced by mRedRends.
        aSpriteRenderers = mRedRends;

        if (aSpriteRenderers == null)
            return;

        for (int i = 0; i < aSpriteRenderers.Length; ++i)
        {
            if (aSpriteRenderers[i] == null || !aSpriteRenderers[i].gameObject.activeSelf)
                continue;

            SpriteRenderer thisRend = aSpriteRenderers[i];
            Juice.Instance.DeregisterObject(thisRend);
            // The colour to return to is the one stored in mColorMap when present, otherwise the
            // renderer's current colour.
            Color thisColor = !mColorMap.ContainsKey(thisRend) ? thisRend.color : mColorMap[thisRend];

            Juice.Instance.DeregisterObject(thisRend, delegate()
            {
                // Each half of the flash takes half of aTime. With aTime 0.2, it fades to red over
                // 0.1 s and back over 0.1 s.
                Juice.Instance.LerpSpriteColor(thisRend, aTime * 0.5f, Color.red, true, delegate()
                {
                    Juice.Instance.LerpSpriteColor(thisRend, aTime * 0.5f, thisColor, true);
                });
            });
        }
    }
    public void Fire()
    {
        foreach (ParticleSystem ps in mFireParticles)
        {
            ps.Play();
        }

        for (int i = 0; i < 5; ++i)
        {
            // Shots fire at 0, 0.1, 0.2, 0.3 and 0.4 s. After each shot the cooldown and shooting
            // flags are set back to allow shooting.
            Juice.Instance.Delay(i * 0.1f, delegate()
            {
                ShootTarget();
                mCoolingDown = false;
                mCanShoot = true;
                mCanMoveAndShoot = true;
            }, gameObject);
        }
    }

    public override void SetDeathExplosionPosition(GameObject aGameObject)
    {
        // The death explosion is placed at the first child.
        aGameObject.transform.position = transform.GetChild(0).position;
    }
}
