using UnityEngine;

/// <summary>
/// The Game scene: the bay, the HUD, the player and the managers.
/// </summary>
public static class GameScene {

	public static void Build() {
		Debug.Log("The Game scene is not built yet");
	}
}
