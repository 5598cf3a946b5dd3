/*
 * Calls HUD.Instance.CleanupCredits whenever End is invoked.
 */
using UnityEngine;

public class EndCredits : MonoBehaviour 
{

	public void End () 
    {
        HUD.Instance.CleanupCredits();
	}
}
