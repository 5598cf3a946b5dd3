using UnityEngine;

/// <summary>
/// The prefabs the data and the scenes point at, registered by resource path.
/// </summary>
public static class Prefabs {

	public static void Register() {
	}
}
