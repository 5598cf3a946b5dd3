using UnityEngine;

public interface IDamagable {
	bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null);
	bool CanSurvive(float aDamage, Faction aFaction);
	bool CanTakeDamage(Faction aFaction);
}
