// Stand-in for UnityEngine.UI: graphics, selectables and layout components as plain state (Unity engine, not available here).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }
		public int fillOrigin { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp(value, 0, 1); } }
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		internal bool pressed, hovered;

		public bool interactable { get; set; } = true;

		internal bool Clickable()
		{
			if (!Running || !interactable)
			{
				return false;
			}
			for (var t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable)
				{
					return false;
				}
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData) { pressed = Clickable(); }

		public virtual void OnPointerUp(PointerEventData eventData) { pressed = false; }

		public virtual void OnPointerEnter(PointerEventData eventData) { hovered = true; }

		public virtual void OnPointerExit(PointerEventData eventData) { hovered = false; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (Clickable())
			{
				onClick.Invoke();
			}
		}
	}

	/// <summary>
	/// The slider value changes only when set in code; unlike Unity's slider, dragging the pointer
	/// does nothing.
	/// </summary>
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		float min, max = 1, current;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return min; } set { min = value; Set(current); } }
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public virtual float value { get { return current; } set { Set(value); } }

		void Set(float v)
		{
			v = Mathf.Clamp(v, min, max);
			if (v != current)
			{
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool state;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return state; }
			set
			{
				if (state == value)
				{
					return;
				}
				state = value;
				var group = Group();
				if (value && group != null)
				{
					foreach (var t in group.Members())
					{
						if (t != this)
						{
							t.isOn = false;
						}
					}
				}
				onValueChanged.Invoke(value);
			}
		}

		/// <summary>
		/// There is no group property as in Unity; the group is the nearest ToggleGroup at or above
		/// the parent. Members are only the group's descendants that resolve back to it.
		/// </summary>
		internal ToggleGroup Group()
		{
			return transform.parent == null ? null : transform.parent.GetComponentInParent<ToggleGroup>();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// A toggle that is on and in a group ignores clicks. This matches Unity with
			// allowSwitchOff false, which this stub has no setting for.
			if (Clickable() && !(state && Group() != null))
			{
				isOn = !state;
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal List<Toggle> Members()
		{
			return new List<Toggle>(gameObject.GetComponentsInChildren<Toggle>()).FindAll(t => t.Group() == this);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return Members().FindAll(t => t.isOn);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		internal bool dragging;

		public RectTransform content { get; set; }
		public bool vertical { get; set; } = true;
		public float verticalNormalizedPosition { get; set; } = 1f;

		public virtual void OnBeginDrag(PointerEventData eventData) { dragging = Running; }

		/// <summary>
		/// Dragging only sets the flag, so content never moves and verticalNormalizedPosition only
		/// changes when set in code, unlike Unity.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }

		public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		public virtual float minHeight { get; set; } = -1f;
	}

	/// <summary>
	/// Layout groups here only hold settings and never position their children, unlike Unity.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
