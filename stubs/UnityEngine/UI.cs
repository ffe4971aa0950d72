// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// UI as plain data plus events - RectTransform, Canvas, UnityEngine.UI widgets, UnityEngine.EventSystems, UnityEngine.Events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>A Transform with a size around its centre; positions are screen pixels (overlay canvases).</summary>
	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Rect rect { get { return new Rect(-0.5f * m_SizeDelta.x, -0.5f * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }
	}

	public static class RectTransformUtility
	{
		/// <summary>The screen point in the rectangle's local space (screen pixels are world units for the UI).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (rect == null) return false;
			Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			localPoint = new Vector2(p.x, p.y);
			return true;
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get { return null; } } // overlay canvases have none
	}

	public class Sprite : Object { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>A list of listeners; Instantiate copies it and points listeners on the original's objects at the copies.</summary>
	[Serializable]
	public class UnityEvent
	{
		[SerializeField] List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }
		public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[SerializeField] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Calls.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	/// <summary>
	/// Empty in this stub: unlike Unity's EventSystem with its input module, it does no raycasting
	/// and sends no events to the pointer handlers.
	/// </summary>
	public class EventSystem : MonoBehaviour { }

	public class PointerEventData
	{
		/// <summary>
		/// There is no Middle button here, unlike Unity's InputButton.
		/// </summary>
		public enum InputButton { Left = 0, Right = 1 }
		/// <summary>
		/// The event system argument is dropped here, while Unity keeps it on the event data.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) { }
		public InputButton button { get; set; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : Graphic { }

	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
		public ToggleEvent onValueChanged { get { return m_OnValueChanged; } }
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; m_OnValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } }
		public float minValue { set { m_MinValue = value; m_Value = Fit(m_Value); } }
		public float maxValue { set { m_MaxValue = value; m_Value = Fit(m_Value); } }
		public bool wholeNumbers { set { m_WholeNumbers = value; m_Value = Fit(m_Value); } }
		float Fit(float v) { v = Mathf.Clamp(v, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue)); return m_WholeNumbers ? Mathf.Round(v) : v; }
		public float value
		{
			get { return m_Value; }
			set { float v = Fit(value); if (v == m_Value) return; m_Value = v; m_OnValueChanged.Invoke(v); }
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			public OptionData(string text) { m_Text = text; }
			public OptionData(string text, Sprite image) { m_Text = text; } // no art here: the image is not kept
			public string text { get { return m_Text; } }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[SerializeField] Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get { return m_Options; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Math.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
				if (v == m_Value) return;
				m_Value = v;
				RefreshShownValue();
				m_OnValueChanged.Invoke(v);
			}
		}
		void RefreshShownValue()
		{
			if (m_CaptionText != null) m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
