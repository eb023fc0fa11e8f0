// Stand-in for the Unity UI system (Unity engine, not rebuilt): UnityEvent/UnityAction, event-system handler
// interfaces and event data, RectTransform and the UI components the scripts use. Nothing is drawn; values are kept.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface ISelectHandler { void OnSelect(BaseEventData eventData); }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	// UI components live on objects whose transform is a RectTransform.
	[RequireComponent(typeof(RectTransform))]
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}
}

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		float m_Value;
		/// <summary>
		/// Clamping matches Unity's Slider, but unlike Unity, which fires onValueChanged when the
		/// value changes, this stub has no event, so setting value notifies nothing.
		/// </summary>
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class Scrollbar : Selectable
	{
		float m_Value;
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	public class ScrollRect : UIBehaviour
	{
		public float verticalNormalizedPosition = 1f;
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard, Password }
		public ContentType contentType;
		public Text textComponent;
		string m_Text = "";
		// Setting the text also updates the display Text; passwords show as '*'.
		public string text
		{
			get { return m_Text; }
			set {
				m_Text = value ?? "";
				if (textComponent != null)
					textComponent.text = contentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
			}
		}
	}
}
