/*
 * Public relays that trigger the player's crash or death visuals, or end the tutorial.
 */
using UnityEngine;

public class TutorialCrash : MonoBehaviour 
{
	void Awake () 
	{
	
	}

	public void TriggerCrashAnimation()
	{
        Player.Instance.PlayerVisuals.Crash();
	}

    public void TriggerDeathAnimation()
    {
        Player.Instance.PlayerVisuals.Death();
    }

    public void FadeOut()
    {
		Tutorial.Instance.EndTutorial ();	
    }
}
