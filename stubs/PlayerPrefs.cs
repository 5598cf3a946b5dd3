// Stand-in for part of the Unity engine: PlayerPrefs, kept in Application.persistentDataPath/prefs.json as
// {"key": {"int": 3}, "other": {"float": 0.5}}. Read on first use, written
// (through a temporary file) on every Set/Delete; EngineHost.Reset() drops the cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// Only int and float values are kept; Unity's SetString, GetString and Save have no
	/// counterpart here.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> s_values;
		static string s_file;

		static Dictionary<string, object> Values {
			get {
				string file = Path.Combine(Application.persistentDataPath, "prefs.json");
				if (s_values != null && s_file == file) return s_values;
				s_file = file;
				s_values = new Dictionary<string, object>();
				if (File.Exists(file)) {
					try {
						using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
						foreach (JsonProperty p in doc.RootElement.EnumerateObject()) {
							foreach (JsonProperty v in p.Value.EnumerateObject()) {
								if (v.Name == "int") s_values[p.Name] = v.Value.GetInt32();
								else if (v.Name == "float") s_values[p.Name] = v.Value.GetSingle();
							}
						}
					} catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + file + ": " + e.Message); }
				}
				return s_values;
			}
		}
		static void Write() {
			var values = Values;
			using var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true })) {
				w.WriteStartObject();
				foreach (var kv in values) {
					w.WriteStartObject(kv.Key);
					switch (kv.Value) {
						case int i: w.WriteNumber("int", i); break;
						default: w.WriteNumber("float", (float)kv.Value); break;
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
			string tmp = s_file + ".tmp";
			File.WriteAllBytes(tmp, ms.ToArray());
			File.Move(tmp, s_file, true);
		}

		public static void SetInt(string key, int value) { Values[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Write(); }
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
		public static void DeleteAll() { Values.Clear(); Write(); }
		internal static void ResetCache() { s_values = null; s_file = null; }
	}
}
