/*
 * Fires the boss cannon as a two-shot volley. The main muzzle shoots at the player at once, and
 * one second later the second muzzle fires if the boss is still active. Each shot plays the Fire
 * trigger. mAnim is cached in Start, so FireCannon needs Start to have run first.
 */
using UnityEngine;

public class RustyCannon : MonoBehaviour {

    [SerializeField] private Transform mMainShootPos;
    [SerializeField] private Transform mSecondShootPos;

    [SerializeField] private GameObject mMainCannonBullet;
    [SerializeField] private GameObject mSecondCannonBullet;

    private Animator mAnim;

    // Use this for initialization
    void Start () {

        mAnim = GetComponent<Animator>();
	}
	
	public void FireCannon (RustyHubble aRusty) {

        // An inactive boss, such as one in its defeat sequence, fires nothing.
        if (!aRusty.Active)
        {
            return;
        }

        mAnim.SetTrigger("Fire");
        GameObject newBullet = ObjectManager.Instantiate(mMainCannonBullet, mMainShootPos.position, Quaternion.identity);
        newBullet.GetComponent<Bullet>().OnFire(Player.Instance.transform.position, Faction.Enemies);

        Juice.Instance.Delay(1, () =>
        {
            if (aRusty.Active)
            {
                mAnim.SetTrigger("Fire");
                GameObject newBullet2 = ObjectManager.Instantiate(mSecondCannonBullet, mSecondShootPos.position, Quaternion.identity);
                // The second bullet aims at the player's new position; the first keeps its course.
                newBullet2.GetComponent<Bullet>().OnFire(Player.Instance.transform.position, Faction.Enemies);
            }

            
        }, gameObject);
    }
}
