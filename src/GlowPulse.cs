/*
 * Logs an error on Start from every object that carries this component.
 */
using UnityEngine;

public class GlowPulse : MonoBehaviour {
	
	void Start ()
    {
        Debug.LogError("This has a glow pulse on it...");
	}
}
