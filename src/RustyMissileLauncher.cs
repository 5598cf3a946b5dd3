using UnityEngine;

/// <summary>
/// Fires salvos from its three tips at points near the player, and homing missiles from its "Tip"
/// child (RustyMissileLauncher.2.cs).
/// </summary>
public partial class RustyMissileLauncher : MonoBehaviour {

    [SerializeField] private GameObject mMissile;

    [SerializeField] private Transform mTip1;
    [SerializeField] private Transform mTip2;
    [SerializeField] private Transform mTip3;

    bool mIsFiring;

    public void ShootMissile(int numMissiles, RustyHubble aRusty)
    {
        // A new volley is ignored while one salvo is running: the flag is set here and cleared by
        // the last burst.
        if (!mIsFiring)
        {
            mIsFiring = true;
			// This local array hides the component's transform for the rest of the method.
			Transform[] transform = { mTip1, mTip2, mTip3 };

            for (int i = 0; i < numMissiles; i++)
            {
				int index = i;

                // Bursts start 0.65 s apart; each burst fires one missile from every tip.
                Juice.Instance.Delay(i * 0.65f, () => {
					if (aRusty.Active)
					{
						var r2D = Random.insideUnitCircle * 5;
						var randDir = new Vector3(index + r2D.x, r2D.y, 0);
						var plyPos = Player.Instance.transform.position;
						// The player's position is clamped so aim points stay on the right side
						// and in the middle half of the screen.
						plyPos.x = Mathf.Clamp(plyPos.x, -GameManager.Instance.ScreenExtents.x * 0.1f, GameManager.Instance.ScreenExtents.x);
						plyPos.y = Mathf.Clamp(plyPos.y, -GameManager.Instance.ScreenExtents.y * 0.5f, GameManager.Instance.ScreenExtents.y * 0.5f);
						// Uses tip[index], so numMissiles above 3 would go past the array; each
						// burst lands 80% of the way toward the player plus up to 5 units of
						// jitter.
						var goalPos = transform[index].position - (transform[index].position - plyPos) * 0.8f + randDir;
						for (int j = 0; j < transform.Length; j++)
						{
							var tip = transform[j].transform;
							var mMissileGO = (GameObject)Instantiate(mMissile, tip.position, Quaternion.identity);
							mMissileGO.GetComponent<RustyMissile>().MoveToTarget(goalPos);
						}
					}
					if (index == numMissiles - 1)
					{
						mIsFiring = false;
					}
				}, gameObject);
            }
        }
        // Homing missiles are staggered 0.75 seconds apart; each one checks the boss is still
        // active at the moment it launches, so a dead boss stops the rest.
        for (int i = 0; i < numMissiles; ++i)
            Juice.Instance.Delay(i * 0.75f, delegate()
            {
                if (aRusty != null && aRusty.Active)
                    ObjectManager.Instantiate(mMissile, mTip.position, Quaternion.identity);
            }, gameObject);
    }
}
