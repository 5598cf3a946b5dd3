/*
 * Receives particle collision messages and takes no action on them.
 */
using UnityEngine;

public class FlameParticle : MonoBehaviour {

	void OnParticleCollision(GameObject other) {
	}
}
