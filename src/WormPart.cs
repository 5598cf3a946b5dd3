/*
 * Damageable worm segment that forwards every damage query to the parent Worm, which it finds in
 * Start.
 */
using UnityEngine;

public class WormPart : MonoBehaviour, IDamagable
{
    Worm mWorm;
    void Start()
    {
        // The parent must carry a Worm, and mWorm stays null until Start runs.
        mWorm = transform.parent.GetComponent<Worm>();
    }

    protected virtual void OnTriggerEnter2D(Collider2D aCollider)
    {
    }

    #region IDamagable stuff
    public bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null)
    {
        // The worm's own result is returned, so segments share a single health pool and faction
        // rules.
        return mWorm.TakeDamage(aDamage, aFaction, aDamager);
    }

    public bool CanSurvive(float aDamage, Faction aFaction)
    {
        return mWorm.CanSurvive(aDamage, aFaction);
    }

    public bool CanTakeDamage(Faction aFaction)
    {
        return mWorm.CanTakeDamage(aFaction);
    }
    #endregion
}
