using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's start: what Unity does when the game is launched. Points persistentDataPath at the
/// data folder, registers the scene builders, loads build index 0 and reads typed input.
/// </summary>
public static class Program {

	public static int Main(string[] aArgs) {
		string tData = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".space-shooter");
		for (int i = 0; i + 1 < aArgs.Length; i++) {
			if (aArgs[i] == "--data") {
				tData = aArgs[i + 1];
			}
		}
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", tData);
		Start();
		HostInput.Run(Console.In);
		return 0;
	}

	/// <summary>
	/// Registers the scenes by build index and loads the first, as Unity does on launch.
	/// </summary>
	public static void Start() {
		EngineHost.RegisterScene((int)Scenes.Splash, "Splash", MenuScenes.BuildSplash);
		EngineHost.RegisterScene((int)Scenes.MainMenu, "Main Menu", MenuScenes.BuildMainMenu);
		EngineHost.RegisterScene((int)Scenes.Loading, "Loading", MenuScenes.BuildLoading);
		EngineHost.RegisterScene((int)Scenes.Game, "Game", GameScene.Build);
		Prefabs.Register();
		EngineHost.LoadScene((int)Scenes.Splash);
	}
}
