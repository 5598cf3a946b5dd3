/*
 * Deals 2 damage to the IDamagable found on or below a touching collider, then disables itself for
 * 0.25 seconds, so contact hits at most once per quarter second.
 */
using UnityEngine;

public class RustyDrill : MonoBehaviour {
    bool mActive = true;
    float damage = 2f;
    protected virtual void OnTriggerStay2D(Collider2D aCollider)
    {
        if (mActive) {
            IDamagable idamage = (IDamagable)
                aCollider.GetComponentInChildren(typeof(IDamagable));
            if (idamage != null)
            {
                idamage.TakeDamage(damage, Faction.Enemies, gameObject);
                mActive = false;
                Juice.Instance.Delay(0.25f, () => {
                    mActive = true;   
                });
            }
        }
    }
}
