// Stand-in for part of the Unity engine: the serialized-field rules, Instantiate's cloning, and Resources.
//
// Serialized fields: non-static, non-readonly fields that are public or [SerializeField] (not
// [NonSerialized]), declared on the type or a base type, whose type Unity can serialize: primitives,
// enums, strings, UnityEngine.Object references, engine value types and helper classes (Vector2, Color,
// Gradient, UnityEvent...), [Serializable] classes/structs, and arrays / List<T> of those. On AddComponent,
// Instantiate and asset load, a null List / array / [Serializable]-class field is given an empty value, as
// Unity's serializer leaves them.
//
// Instantiate clones the whole hierarchy (GameObjects, transforms, components: a new instance of the same
// type, so field initialisers run), then copies serialized fields; references to objects inside the cloned
// hierarchy point at the clones; lists and arrays are new containers; [Serializable] class values are
// copied. The stand-in's own components (types in this assembly) have all their fields copied the same way.
//
// Resources: an asset is a JSON file Resources/<path>.json beside the game's assembly (AppContext.BaseDirectory):
//   { "$type": "EnvironmentData", "mLevels": ["Data/Levels/1-1"], "mSpeed": 2.5, "mColor": {"r":1,"g":0,"b":0,"a":1},
//     "mKind": "Shotgun", "mPrefab": "Prefabs/Bullet", "mItems": [ {...}, ... ],
//     "mNode": { "$type": "SpawnWaveNode", ... } }
// "$type" is the full type name (any loaded assembly): a ScriptableObject, or Sprite/AudioClip/Texture2D etc.
// for a placeholder. Keys are field names (serialized fields, inherited ones too). Values: numbers, strings,
// bools, enums (by name), arrays (arrays/List<T>), objects for [Serializable] classes and Color {"r","g","b","a"}.
// A field of a UnityEngine.Object type holds a resource path string (another asset, a host-registered prefab
// for GameObject/Component fields, or a blank placeholder for Sprite/AudioClip/Texture2D/Material),
// an inline object with its own "$type" (a new ScriptableObject; used for the node graph's nodes), or null.
// The asset's name is its file name; an inline object's name is its "name" key. Assets are cached by path.
// After an object is filled, ISerializationCallbackReceiver.OnAfterDeserialize is called on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	internal static class Serialization {
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Assembly s_engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_serialized = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_all = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		internal static bool IsEngineType(Type t) => t.Assembly == s_engine;

		internal static FieldInfo[] SerializedFields(Type type) {
			if (s_serialized.TryGetValue(type, out FieldInfo[] r)) return r;
			var l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						&& IsSerializable(f.FieldType, 0) && !l.Exists(x => x.Name == f.Name))
						l.Add(f);
			return s_serialized[type] = l.ToArray();
		}
		// Every instance field declared below the stand-in's base classes (for the stand-in's own components).
		static FieldInfo[] AllFields(Type type) {
			if (s_all.TryGetValue(type, out FieldInfo[] r)) return r;
			var l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral) l.Add(f);
			return s_all[type] = l.ToArray();
		}

		internal static bool IsSerializable(Type t, int depth) {
			if (depth > 2) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && IsSerializable(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !IsCollection(t.GetGenericArguments()[0]) && IsSerializable(t.GetGenericArguments()[0], depth + 1);
			if (IsEngineType(t)) return !t.IsAbstract || t.IsValueType;
			if (t.IsAbstract || t.IsGenericType) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsCollection(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		static bool IsPlainClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

		internal static object NewInstance(Type t) {
			try { return Activator.CreateInstance(t, true); } catch { return null; }
		}

		// Null List / array / serializable-class fields become empty values (recursively for nested classes).
		internal static void FillNulls(object o) => FillNulls(o, 0);
		static void FillNulls(object o, int depth) {
			if (o == null || depth > 7) return;
			Type type = o.GetType();
			if (IsEngineType(type) && depth == 0) return;
			foreach (FieldInfo f in SerializedFields(type)) {
				Type ft = f.FieldType;
				object v = f.GetValue(o);
				if (v == null) {
					if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (IsPlainClass(ft) && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
						v = NewInstance(ft);
						if (v != null && !IsEngineType(ft)) FillNulls(v, depth + 1);
					}
					if (v != null) f.SetValue(o, v);
				} else if (IsPlainClass(ft) && !IsEngineType(ft) && !IsCollection(ft)) FillNulls(v, depth + 1);
			}
		}

		internal static Type FindType(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			if (s_types.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				t = a.GetType(name, false);
				if (t != null) break;
			}
			if (t == null)
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
					t = types.FirstOrDefault(x => x.Name == name);
					if (t != null) break;
				}
			if (t != null) s_types[name] = t;
			return t;
		}

		// ---- cloning ----
		internal static object CloneValue(object v, Dictionary<Object, Object> map, int depth) {
			switch (v) {
				case null: return null;
				case Object o: return map != null && map.TryGetValue(o, out Object r) ? r : o;
				case string _: return v;
				case Delegate _: return v;
			}
			Type t = v.GetType();
			if (t.IsValueType) return v;
			if (depth > 8) return v;
			if (v is Array arr) {
				Array n = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CloneValue(e, map, depth + 1));
				return n;
			}
			if (IsEngineType(t)) {
				object n = NewInstance(t);
				if (n == null) return v;
				foreach (FieldInfo f in AllFieldsOf(t)) f.SetValue(n, CloneValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract) {
				object n = NewInstance(t);
				if (n == null) return v;
				CopySerialized(v, n, map, depth + 1);
				return n;
			}
			return v;
		}
		static IEnumerable<FieldInfo> AllFieldsOf(Type type) {
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) if (!f.IsStatic && !f.IsLiteral && !f.IsInitOnly) yield return f;
		}
		internal static void CopySerialized(object from, object to, Dictionary<Object, Object> map, int depth) {
			Type t = from.GetType();
			if (IsEngineType(t)) {
				foreach (FieldInfo f in AllFields(t)) f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
				return;
			}
			foreach (FieldInfo f in SerializedFields(t)) f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
		}
	}

	internal static class Cloner {
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) {
				// A ScriptableObject (or other asset): a copy of its serialized fields.
				Object copy = (Object)Serialization.NewInstance(original.GetType());
				Serialization.CopySerialized(original, copy, null, 0);
				Serialization.FillNulls(copy);
				copy.m_name = original.name + "(Clone)";
				if (copy is ScriptableObject so) Engine.SendScriptableObjectEnable(so);
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(srcGo, map);
			clone.m_name = srcGo.m_name + "(Clone)";
			foreach (var kv in map.ToArray()) {
				if (!(kv.Key is Component src) || src is Transform) continue;
				var dst = (Component)kv.Value;
				Serialization.CopySerialized(src, dst, map, 0);
				if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
				Serialization.FillNulls(dst);
				dst.EngineAfterClone(src);
			}
			Transform ct = clone.m_transform;
			if (parent != null) {
				ct.m_parent = parent; parent.m_children.Add(ct);
				if (position == null && worldPositionStays) { ct.position = srcGo.m_transform.position; ct.rotation = srcGo.m_transform.rotation; }
			} else if (position == null) {
				ct.m_localPosition = srcGo.m_transform.position; ct.m_localRotation = srcGo.m_transform.rotation;
			}
			if (position != null) { ct.position = position.Value; ct.rotation = rotation.Value; }
			// Register components and run Awake/OnEnable now that the whole clone exists.
			foreach (GameObject g in clone.Walk(true))
				foreach (Component c in g.m_components.ToArray()) if (!(c is Transform)) Engine.ComponentAdded(c, false);
			if (!clone.m_isPrefab && !Engine.Deferred && clone.activeInHierarchy) Engine.ActivationChanged(clone, false);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			bool rect = src.m_transform is RectTransform;
			var go = new GameObject(src.m_name, rect ? new[] { typeof(RectTransform) } : null);
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag; go.layer = src.layer; go.hideFlags = src.hideFlags;
			map[src] = go;
			Transform st = src.m_transform, dt = go.m_transform;
			map[st] = dt;
			dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
			if (st is RectTransform sr && dt is RectTransform dr) { dr.pivot = sr.pivot; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.sizeDelta = sr.sizeDelta; }
			foreach (Component c in src.m_components) {
				if (c is Transform || c.m_destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = go;
				go.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.m_transform.m_children) {
				if (ch.m_destroyed) continue;
				GameObject cc = CloneTree(ch.m_gameObject, map);
				cc.m_transform.m_parent = dt;
				dt.m_children.Add(cc.m_transform);
			}
			return go;
		}
	}

	public static class Resources {
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		internal static string Normalize(string path) {
			path = (path ?? "").Replace('\\', '/').Trim().Trim('/');
			if (path.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) path = path.Substring(0, path.Length - 5);
			return path;
		}
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
		static string FileOf(string path) => Path.Combine(Root, path + ".json");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance) {
			path = Normalize(path);
			Type type = systemTypeInstance ?? typeof(Object);
			if (s_cache.TryGetValue(path, out Object cached) && cached != null) {
				if (type.IsInstanceOfType(cached)) return cached;
				if (cached is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			}
			if (File.Exists(FileOf(path))) {
				Object o = LoadFile(path);
				if (o != null && type.IsInstanceOfType(o)) return o;
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				GameObject p = Engine.GetPrefab(path);
				if (p != null) return type == typeof(Object) || type == typeof(GameObject) ? (Object)p : p.GetComponent(type);
			}
			// A Sprite, AudioClip or other art type with no file or prefab at the path still comes
			// back here, as a blank object named after the path's last part and cached per path
			// and type; Unity's Resources.Load returns null when nothing is at the path.
			if (IsArt(type)) return Placeholder(path, type);
			return null;
		}
		static bool IsArt(Type t) => t != typeof(Object) && !typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(GameObject).IsAssignableFrom(t)
			&& !typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null;
		static Object Placeholder(string path, Type type) {
			string key = path + "#" + type.FullName;
			if (s_cache.TryGetValue(key, out Object o)) return o;
			o = (Object)Activator.CreateInstance(type);
			o.m_name = Path.GetFileName(path);
			return s_cache[key] = o;
		}

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			path = Normalize(path);
			var found = new SortedDictionary<string, Object>(StringComparer.Ordinal);
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, "*.json")) {
					string name = Path.GetFileNameWithoutExtension(f);
					Object o = Load((path.Length > 0 ? path + "/" : "") + name, systemTypeInstance);
					if (o != null) found[name] = o;
				}
			Array a = Array.CreateInstance(systemTypeInstance, found.Count);
			int i = 0;
			foreach (Object o in found.Values) a.SetValue(o, i++);
			return (Object[])a;
		}
		internal static void ResetCache() => s_cache.Clear();

		static Object LoadFile(string path) {
			if (s_cache.TryGetValue(path, out Object cached)) return cached;
			try {
				using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FileOf(path)), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
				return ReadObject(doc.RootElement, path, Path.GetFileName(path));
			} catch (Exception e) {
				Debug.LogError("Resources: cannot read " + path + ".json: " + e.Message);
				return null;
			}
		}
		static Object ReadObject(JsonElement e, string cachePath, string name) {
			string typeName = e.TryGetProperty("$type", out JsonElement te) ? te.GetString() : null;
			Type type = Serialization.FindType(typeName);
			if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) {
				Debug.LogError("Resources: unknown $type '" + typeName + "' in " + (cachePath ?? name));
				return null;
			}
			var o = (Object)Serialization.NewInstance(type);
			if (o == null) return null;
			o.m_name = name ?? (e.TryGetProperty("name", out JsonElement ne) && ne.ValueKind == JsonValueKind.String ? ne.GetString() : type.Name);
			if (cachePath != null) s_cache[cachePath] = o;
			Fill(o, e);
			if (o is ScriptableObject so) Engine.SendScriptableObjectEnable(so);
			return o;
		}
		static void Fill(object o, JsonElement e) {
			FieldInfo[] fields = Serialization.SerializedFields(o.GetType());
			foreach (JsonProperty p in e.EnumerateObject()) {
				if (p.Name == "$type") continue;
				FieldInfo f = Array.Find(fields, x => x.Name == p.Name);
				if (f == null) continue;
				try { f.SetValue(o, Convert(p.Value, f.FieldType)); }
				catch (Exception ex) { Debug.LogError("Resources: field " + o.GetType().Name + "." + p.Name + ": " + ex.Message); }
			}
			Serialization.FillNulls(o);
			if (o is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
		}
		static float F(JsonElement e, string k, float d = 0f) => e.TryGetProperty(k, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : d;
		static object Convert(JsonElement v, Type t) {
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.GetString();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return Enum.Parse(t, v.GetString(), true);
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(Color)) return new Color(F(v, "r"), F(v, "g"), F(v, "b"), F(v, "a", 1f));
			if (t.IsArray) {
				Type et = t.GetElementType();
				if (v.ValueKind != JsonValueKind.Array) return Array.CreateInstance(et, 0);
				Array a = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in v.EnumerateArray()) a.SetValue(Convert(x, et), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = t.GetGenericArguments()[0];
				var l = (IList)Activator.CreateInstance(t);
				if (v.ValueKind == JsonValueKind.Array) foreach (JsonElement x in v.EnumerateArray()) l.Add(Convert(x, et));
				return l;
			}
			if (typeof(Object).IsAssignableFrom(t)) {
				if (v.ValueKind == JsonValueKind.String) {
					string path = v.GetString();
					if (string.IsNullOrEmpty(path)) return null;
					Object o = Load(path, t);
					if (o == null) Debug.LogWarning("Resources: nothing at '" + path + "' for a " + t.Name);
					return o;
				}
				if (v.ValueKind == JsonValueKind.Object) { Object o = ReadObject(v, null, null); return o != null && t.IsInstanceOfType(o) ? o : null; }
				return null;
			}
			if (v.ValueKind == JsonValueKind.Object) {
				object n = Serialization.NewInstance(t);
				if (n == null) return null;
				Fill(n, v);
				return n;
			}
			throw new FormatException("cannot read " + v.ValueKind + " as " + t.Name);
		}
	}
}
