// Stand-in for Unity's UI: Canvas, CanvasGroup, the raycast filter interface and RectTransformUtility (UnityEngine), and the uGUI components (UnityEngine.UI). Values are held; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine {
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour {
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true;
		public float alpha { get => m_Alpha; set => m_Alpha = value; }
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
	}

	public interface ICanvasRaycastFilter {
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility {
		// Screen point to the rectangle's local space: through the camera if given, else the screen is the canvas (overlay).
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			// With a camera this maps through ScreenToWorldPoint at depth 0 and always returns
			// true; Unity instead intersects the camera's ray with the rectangle's plane and
			// returns false when the ray misses that plane.
			Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f)) : new Vector3(screenPoint.x, screenPoint.y, 0f);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic {
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
	}

	public class Image : Graphic {
		public enum Type { Simple, Sliced, Filled = 3 }
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Sprite m_OverrideSprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_PreserveAspect;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set => m_OverrideSprite = value; }
		public Type type { get => m_Type; set => m_Type = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
		public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
	}

	public struct ColorBlock {
		public Color normalColor, highlightedColor, pressedColor;
		public static ColorBlock defaultColorBlock => new ColorBlock {
			normalColor = Color.white, highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f) };
	}

	public class Selectable : MonoBehaviour {
		[SerializeField] bool m_Interactable = true;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
		public bool IsActive() => isActiveAndEnabled;
		// As Unity: its own flag and every CanvasGroup above that allows interaction.
		public virtual bool IsInteractable() {
			if (!m_Interactable) return false;
			// Each CanvasGroup up to the root is checked here, since this CanvasGroup has no
			// ignoreParentGroups; in Unity an enabled group with that flag set ends the walk.
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
	}

	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue = 0f, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
		public virtual float value { get => m_Value; set => Set(value); }
		void Set(float input) {
			float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class Toggle : Selectable {
		public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn = true;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
		public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; m_OnValueChanged.Invoke(value); } }
	}

	public class ScrollRect : MonoBehaviour {
		[SerializeField] float m_Vertical = 1f;
		public float verticalNormalizedPosition { get => m_Vertical; set => m_Vertical = value; }
	}

	public class LayoutElement : MonoBehaviour {
		[SerializeField] float m_MinHeight = -1;
		public float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
	}
}
