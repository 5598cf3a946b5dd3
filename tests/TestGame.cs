using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh data folder, and types input into it.
/// </summary>
public static class TestGame {

	public static string NewData() {
		string tDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", tDir);
		EngineHost.Reset();
		return tDir;
	}

	/// <summary>
	/// Restarts the host on the current data folder, as a second launch of the game.
	/// </summary>
	public static void Start() {
		EngineHost.Reset();
		UnityEngine.Random.InitState(1);
		Program.Start();
	}

	public static void Type(params string[] aLines) {
		foreach (string tLine in aLines) {
			HostInput.Execute(tLine);
		}
	}

	public static T Find<T>(string aPath) where T : Component {
		return EngineHost.Find(aPath).GetComponent<T>();
	}
}
