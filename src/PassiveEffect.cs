/*
 * Applies a serialized stat modifier for as long as its object exists. On Start it adds mModValue
 * to the player's shield level or to the level speed modifier, and stores a matching undo action
 * that OnDestroy runs. The other effect types change nothing here.
 */
using UnityEngine;

public class PassiveEffect : MonoBehaviour {

    public enum PassiveEffectType
    {
        Shields,
        Speed,
        Drill,
        Turret,
        CoinBoost,
        Ammo,
        Dematerializer
    }

    [SerializeField]
    PassiveEffectType effectType;

    [SerializeField, Range(0f, 2f)]
    float mModValue;

    /// <summary>
    /// Set only for the effect types that change something; it stays null otherwise, so OnDestroy
    /// has nothing to undo.
    /// </summary>
    System.Action destroyDelegate;

	void Start () {
        switch (effectType)
        {
            case PassiveEffectType.Shields:
                Player.Instance.PlayerCombat.ShieldLevel += mModValue;
                destroyDelegate = () =>
                    {
                        Player.Instance.PlayerCombat.ShieldLevel -= mModValue;
                    };
                break;
            case PassiveEffectType.Speed:
                LevelManager.Instance.LevelSpeedMod += mModValue;
                destroyDelegate = () =>
                    {
                        LevelManager.Instance.LevelSpeedMod -= mModValue;
                    };
                break;
            case PassiveEffectType.Drill:
                break;
            case PassiveEffectType.Turret:
                break;
            case PassiveEffectType.CoinBoost:
                break;
            case PassiveEffectType.Ammo:
                break;
            case PassiveEffectType.Dematerializer:
                break;
            default:
                break;
        }
	}

    /// <summary>
    /// Reverses the Start change by subtracting the same mModValue.
    /// </summary>
    void OnDestroy()
    {
        if (destroyDelegate != null)
        {
            destroyDelegate();
        }
    }

}
