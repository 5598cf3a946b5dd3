// Stand-in for UnityEngine.EventSystems: the EventSystem, pointer data and raycast results (no UI raycasting happens).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
		static EventSystem forced;
		public static EventSystem current {
			get => forced ?? (enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null);
			set => forced = value;
		}
		// Set by the host or tests: whether the pointer is over a UI element.
		public bool pointerOverGameObject;
		internal override void EngineOnEnable() { enabledSystems.Remove(this); enabledSystems.Add(this); }
		internal override void EngineOnDisable() { enabledSystems.Remove(this); if (ReferenceEquals(forced, this)) forced = null; }
		public bool IsPointerOverGameObject() => pointerOverGameObject;
		public bool IsPointerOverGameObject(int pointerId) => pointerOverGameObject;
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData {
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}
}
