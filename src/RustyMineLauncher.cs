/*
 * Lobs mines from the launcher tip toward the player, one every half second while the boss is
 * active. Each mine eases to its spot over one second and arms half a second after launch.
 */
using UnityEngine;

public class RustyMineLauncher : MonoBehaviour {

    [SerializeField] private GameObject mMine;

    private Transform mTip;

    [SerializeField] private int mMineDamage = 5;

    private void Awake()
    {
        mTip = transform.Find("_Rusty_MineLauncher_Top/Just_The_Tip");
    }

    private void Update()
    {
    }

    public void ShootMine(int numMines, RustyHubble aRusty)
    {
        for (int i = 0; i < numMines; i++)
        {
            int index = i;

            Juice.Instance.Delay(i * 0.5f, () =>
            {
                if (aRusty.Active)
                {
                    var randDir = new Vector3(index + Random.Range(-1.5f, 1.5f), Random.Range(-2f, 2f), 0);
                    // The goal is 70% of the way from launcher to player plus a jitter that drifts
                    // right with index. Launcher x 6 and player x -4 give -1, then the third mine
                    // adds 2 ± 1.5.
                    var goalPos = transform.position - (transform.position - Player.Instance.transform.position) * 0.7f + randDir;
                    GameObject mMineGO = (GameObject)Instantiate(mMine, mTip.position, Quaternion.identity);
                    Juice.Instance.MoveTo(mMineGO.transform, 1, goalPos, false, Juice.Instance.Exponential, () =>
                    {
                    });

                    Juice.Instance.Delay(0.5f, () =>
                    {
                        mMineGO.GetComponent<RustyMine>().ArmMine(mMineDamage);
                    });
                }
            }, gameObject);
        }
    }
}
