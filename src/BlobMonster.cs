/*
 * An enemy that, on its first contact with the player, goes inactive, releases one mini blob per
 * second and then dies. Its damage handling adds only a hit animation.
 */
using UnityEngine;

public class BlobMonster : Enemy
{
    [SerializeField] private GameObject mMiniBlob;
    private bool mExploding;
    [SerializeField] private int mBlobsToSpawn = 3;

    protected override void OnTriggerEnter2D(Collider2D aCollider)
    {
        if (aCollider.tag.ToString() == "Player" && mDamageOnCollision)
        {
            // mExploding keeps repeated contacts from scheduling a second burst.
            if (mExploding)
                return;

            mExploding = true;

            for (int i = 0; i < mBlobsToSpawn; i++)
            {
                // Delays are 0, 1, ... seconds, so with the default 3 the blobs spawn at 0, 1 and
                // 2 s and Die follows at 3 s.
                Juice.Instance.Delay(i, () =>
                    {
                        mAnimator.SetTrigger("Fire");
                        SpawnMiniBlob();
                    }, gameObject);
            }

            Juice.Instance.Delay(mBlobsToSpawn, () =>
                {
                    Die(false);
                }, gameObject);

            mActive = false;
        }
    }

    public override bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null)
    {
        bool takeDamage = base.TakeDamage(aDamage, aFaction, aDamager);

        if (takeDamage)
        {

            mAnimator.SetTrigger("Damage");

        }

        return takeDamage;
    }

    void SpawnMiniBlob()
    {
        GameObject mini = ObjectManager.Instantiate(mMiniBlob, transform.position, Quaternion.identity);
        mini.transform.position = transform.position;
        mini.SetActive(true);
    }

}
