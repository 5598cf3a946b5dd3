// Stand-in for UnityEngine.EventSystems: the EventSystem, pointer data and raycast results (no UI raycasting happens).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
		public static EventSystem current => enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
		// Set by the host or tests: whether the pointer is over a UI element.
		public bool pointerOverGameObject;
		internal override void EngineOnEnable() { enabledSystems.Remove(this); enabledSystems.Add(this); }
		internal override void EngineOnDisable() { enabledSystems.Remove(this); }
		public bool IsPointerOverGameObject(int pointerId) => pointerOverGameObject;
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}

	public class PointerEventData {
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult { }
}
