using UnityEngine;

public class RustyMissileLauncher : MonoBehaviour
{
    [SerializeField] GameObject mMissile;
    Transform mTip;

    void Awake()
    {
        mTip = transform.Find("Tip");
    }
    /// <summary>
    /// Missiles are staggered 0.75 seconds apart; each one checks the boss is still active at the
    /// moment it launches, so a dead boss stops the rest.
    /// </summary>
    public void ShootMissile(int numMissiles, RustyHubble aRusty)
    {
        for (int i = 0; i < numMissiles; ++i)
            Juice.Instance.Delay(i * 0.75f, delegate()
            {
                if (aRusty != null && aRusty.Active)
                    ObjectManager.Instantiate(mMissile, mTip.position);
            }, gameObject);
    }
}
