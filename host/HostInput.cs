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
		string[] aArgs = aLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (aArgs.Length == 0 || aArgs[0].StartsWith("#")) {
			return true;
		}
		if (aArgs[0] == "quit") {
			return false;
		}
		if (aArgs[0] == "wait") {
			EngineHost.Run(Float(aArgs[1]));
			return !EngineHost.QuitRequested;
		}
		if (aArgs[0] == "look") {
			Look();
			return true;
		}
		// A path may hold spaces ("BayPanel/Shop Modal"): it runs to the end of the line, or to the
		// last word for slider and toggle, whose value that is.
		int tEnd = aArgs[0] == "slider" || aArgs[0] == "toggle" ? aArgs.Length - 1 : aArgs.Length;
		string aPath = string.Join(" ", aArgs.Skip(1).Take(tEnd - 1));
		try {
			Run(aArgs, aPath, aPath.Length > 0 ? EngineHost.Find(aPath) : null);
		} catch (Exception e) {
			Console.WriteLine(e.GetType().Name + ": " + e.Message + " (" + aLine + ")");
		}
		EngineHost.Frame();
		return !EngineHost.QuitRequested;
	}

	static void Run(string[] aArgs, string aPath, GameObject aObj) {
		switch (aArgs[0]) {
		case "click":
			Button tButton = Get<Button>(aObj, aPath);
			// A tap reaches a button only while it is enabled and interactable, as in Unity.
			if (tButton != null && tButton.IsActive() && tButton.IsInteractable()) {
				tButton.onClick.Invoke();
			} else if (tButton != null) {
				Console.WriteLine("Button at " + aPath + " does not respond (disabled)");
			}
			break;
		case "slider":
			Slider tSlider = Get<Slider>(aObj, aPath);
			if (tSlider != null) {
				tSlider.value = Float(aArgs[aArgs.Length - 1]);
			}
			break;
		case "toggle":
			Toggle tToggle = Get<Toggle>(aObj, aPath);
			if (tToggle != null) {
				tToggle.isOn = aArgs[aArgs.Length - 1] == "on";
			}
			break;
		case "touch":
			Input.SetTouch(Camera.main.WorldToScreenPoint(new Vector3(Float(aArgs[1]), Float(aArgs[2]), 0)));
			break;
		case "lift":
			Input.ClearAllTouches();
			break;
		case "key":
			Input.SetKey(Key(aArgs[1]), true);
			EngineHost.Frame();
			Input.SetKey(Key(aArgs[1]), false);
			break;
		case "hold":
		case "release":
			Input.SetKey(Key(aArgs[1]), aArgs[0] == "hold");
			break;
		case "tapobj":
			if (Get<Transform>(aObj, aPath) != null) {
				EngineHost.SendMessage(aObj, "OnMouseDown");
			}
			break;
		default:
			Console.WriteLine("Unknown command: " + string.Join(" ", aArgs));
			break;
		}
	}

	/// <summary>
	/// Prints the scene's visible texts, sliders, filled bars and toggles by path.
	/// </summary>
	public static void Look() {
		foreach (GameObject tRoot in EngineHost.Roots()) {
			foreach (Transform t in tRoot.GetComponentsInChildren<Transform>()) {
				if (Hidden(t)) {
					continue;
				}
				string tPath = PathOf(t);
				Text tText = t.GetComponent<Text>();
				if (tText != null && tText.enabled && !string.IsNullOrEmpty(tText.text)) {
					Console.WriteLine(tPath + ": " + tText.text);
				}
				Slider tSlider = t.GetComponent<Slider>();
				if (tSlider != null) {
					Console.WriteLine(tPath + " = " + tSlider.value.ToString(CultureInfo.InvariantCulture));
				}
				Image tBar = t.GetComponent<Image>();
				if (tBar != null && tBar.type == Image.Type.Filled) {
					Console.WriteLine(tPath + " = " + tBar.fillAmount.ToString(CultureInfo.InvariantCulture));
				}
				Toggle tToggle = t.GetComponent<Toggle>();
				if (tToggle != null) {
					Console.WriteLine(tPath + " = " + (tToggle.isOn ? "on" : "off"));
				}
			}
		}
	}

	/// <summary>
	/// True when the object is inactive or a CanvasGroup on it or above it is faded out.
	/// </summary>
	static bool Hidden(Transform aTransform) {
		if (!aTransform.gameObject.activeInHierarchy) {
			return true;
		}
		for (Transform t = aTransform; t != null; t = t.parent) {
			CanvasGroup tGroup = t.GetComponent<CanvasGroup>();
			if (tGroup != null && tGroup.alpha <= 0f) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Among same-named siblings (clones) the name gets "#N", the form `click` finds.
	/// </summary>
	static string PathOf(Transform aTransform) {
		if (aTransform.parent == null) {
			return aTransform.name;
		}
		int tSame = 0, tIndex = 0;
		for (int i = 0; i < aTransform.parent.childCount; i++) {
			Transform tSibling = aTransform.parent.GetChild(i);
			if (tSibling.name == aTransform.name) {
				tSame++;
				if (tSibling == aTransform) {
					tIndex = tSame;
				}
			}
		}
		return PathOf(aTransform.parent) + "/" + aTransform.name + (tSame > 1 ? "#" + tIndex : "");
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
