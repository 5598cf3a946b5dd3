// Stand-in for part of the Unity engine: the object model (Object, Component, Behaviour, MonoBehaviour, ScriptableObject).
namespace UnityEngine {
	public partial class Object { }
	public partial class Component : Object { }
	public partial class Behaviour : Component { public bool enabled { get; set; } = true; }
	public partial class MonoBehaviour : Behaviour { }
	public partial class ScriptableObject : Object { }
}
