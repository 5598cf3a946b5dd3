/*
 * Declares one damage method taking an amount, a Faction and an optional GameObject that defaults
 * to null.
 */
using UnityEngine;

public interface IDamagable {
	bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null);
}
