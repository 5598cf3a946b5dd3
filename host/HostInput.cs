using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typed input, one command a line (see README): the player's taps, touches and keys, and `look`,
/// the screen's stand-in. Every command but `wait`, `look` and `quit` is followed by one frame.
/// </summary>
public static class HostInput {

	public static void Run(TextReader aInput) {
		string tLine;
		while (!EngineHost.QuitRequested && (tLine = aInput.ReadLine()) != null) {
			if (!Execute(tLine)) {
				return;
			}
		}
	}

	/// <summary>
	/// Runs one command; false when the game should end.
	/// </summary>
	public static bool Execute(string aLine) {
		string[] tArgs = aLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (tArgs.Length == 0 || tArgs[0].StartsWith("#")) {
			return true;
		}
		string tPath = tArgs.Length > 1 ? tArgs[1] : "";
		GameObject tObj = tArgs.Length > 1 ? EngineHost.Find(tPath) : null;
		switch (tArgs[0]) {
		case "quit":
			return false;
		case "wait":
			EngineHost.Run(Float(tArgs[1]));
			return !EngineHost.QuitRequested;
		case "look":
			Look();
			return true;
		case "click":
			Button tButton = Get<Button>(tObj, tPath);
			if (tButton != null) {
				tButton.onClick.Invoke();
			}
			break;
		case "slider":
			Slider tSlider = Get<Slider>(tObj, tPath);
			if (tSlider != null) {
				tSlider.value = Float(tArgs[2]);
			}
			break;
		case "toggle":
			Toggle tToggle = Get<Toggle>(tObj, tPath);
			if (tToggle != null) {
				tToggle.isOn = tArgs[2] == "on";
			}
			break;
		case "touch":
			Input.SetTouch(Camera.main.WorldToScreenPoint(new Vector3(Float(tArgs[1]), Float(tArgs[2]), 0)));
			break;
		case "lift":
			Input.ClearAllTouches();
			break;
		case "key":
			Input.SetKey(Key(tArgs[1]), true);
			EngineHost.Frame();
			Input.SetKey(Key(tArgs[1]), false);
			break;
		case "hold":
		case "release":
			Input.SetKey(Key(tArgs[1]), tArgs[0] == "hold");
			break;
		case "tapobj":
			if (Get<Transform>(tObj, tPath) != null) {
				EngineHost.SendMessage(tObj, "OnMouseDown");
			}
			break;
		default:
			Console.WriteLine("Unknown command: " + aLine);
			return true;
		}
		EngineHost.Frame();
		return !EngineHost.QuitRequested;
	}

	/// <summary>
	/// Prints the scene's active texts, sliders and toggles by path.
	/// </summary>
	public static void Look() {
		foreach (GameObject tRoot in EngineHost.Roots()) {
			foreach (Transform t in tRoot.GetComponentsInChildren<Transform>()) {
				string tPath = PathOf(t);
				Text tText = t.GetComponent<Text>();
				if (tText != null && tText.enabled && !string.IsNullOrEmpty(tText.text)) {
					Console.WriteLine(tPath + ": " + tText.text);
				}
				Slider tSlider = t.GetComponent<Slider>();
				if (tSlider != null) {
					Console.WriteLine(tPath + " = " + tSlider.value.ToString(CultureInfo.InvariantCulture));
				}
				Toggle tToggle = t.GetComponent<Toggle>();
				if (tToggle != null) {
					Console.WriteLine(tPath + " = " + (tToggle.isOn ? "on" : "off"));
				}
			}
		}
	}

	static string PathOf(Transform aTransform) {
		return aTransform.parent == null ? aTransform.name : PathOf(aTransform.parent) + "/" + aTransform.name;
	}

	static T Get<T>(GameObject aObj, string aPath) where T : Component {
		T tComponent = aObj != null && aObj.activeInHierarchy ? aObj.GetComponent<T>() : null;
		if (tComponent == null) {
			Console.WriteLine("No active " + typeof(T).Name + " at " + aPath);
		}
		return tComponent;
	}

	static float Float(string aText) {
		return float.Parse(aText, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string aName) {
		return (KeyCode)Enum.Parse(typeof(KeyCode), aName, true);
	}
}
