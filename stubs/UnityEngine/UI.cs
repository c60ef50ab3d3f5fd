// Stands in for Unity's UI: UnityEvent, Graphic/Image/RawImage/Text, Button, Toggle, InputField, ScrollRect, Mask, layout groups, CanvasGroup, Font.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Persistent (inspector-set) listeners run first and survive RemoveAllListeners; runtime ones are not cloned by Instantiate.
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        readonly List<TAction> persistent = new List<TAction>();
        [NonSerialized] readonly List<TAction> Runtime = new List<TAction>(); // Instantiate's field copy leaves them behind

        public void AddListener(TAction call) => Runtime.Add(call);
        public void RemoveListener(TAction call) => Runtime.RemoveAll(d => d.Equals(call));
        public void RemoveAllListeners() => Runtime.Clear();
        public void AddPersistentListener(TAction call) => persistent.Add(call); // host-side: a listener set in the inspector
        protected TAction[] Calls() { var all = new List<TAction>(persistent); all.AddRange(Runtime); return all.ToArray(); }
    }

    [Serializable] public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var call in Calls()) call(); }
    }

    [Serializable] public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var call in Calls()) call(arg0); }
    }
}

namespace UnityEngine
{
    public class Font : Object { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    [Serializable] public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Mask : MonoBehaviour { }

    // Pointer states drive the Animator beside it with the usual transition triggers.
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        static readonly string[] Triggers = { "Normal", "Highlighted", "Pressed", "Disabled" };
        [SerializeField] bool m_Interactable = true;
        public Graphic targetGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set { if (m_Interactable == value) return; m_Interactable = value; Transition(value ? "Normal" : "Disabled"); }
        }
        // Unity's editor fills targetGraphic with the Graphic beside it; an unset one falls back to that.
        public Image image { get => (targetGraphic ? targetGraphic : GetComponent<Graphic>()) as Image; set => targetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
        protected bool IsLive => enabled && gameObject.activeInHierarchy && interactable;

        void Transition(string trigger)
        {
            var anim = animator;
            if (!anim || !anim.enabled || !anim.gameObject.activeInHierarchy) return;
            foreach (var t in Triggers) anim.ResetTrigger(t);
            anim.SetTrigger(trigger);
        }
        void Pointer(string trigger) { if (IsLive) Transition(trigger); }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsLive && EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
            Pointer("Pressed");
        }
        public virtual void OnPointerUp(PointerEventData eventData) => Pointer("Normal");
        public virtual void OnPointerEnter(PointerEventData eventData) => Pointer("Highlighted");
        public virtual void OnPointerExit(PointerEventData eventData) => Pointer("Normal");
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsLive) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOn;
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsLive) onValueChanged.Invoke(isOn = !isOn); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Graphic placeholder;
        public Text textComponent; // shows the text; the placeholder shows only while it is empty
        [SerializeField] string m_Text = "";

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent) textComponent.text = value;
                if (placeholder) placeholder.enabled = value.Length == 0;
                onValueChanged.Invoke(value);
            }
        }
    }

    // Dragging moves content by the pointer's delta (no inertia or elasticity); a drag ends in the frame it starts, so velocity stays zero.
    public class ScrollRect : MonoBehaviour, IDragHandler
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 reported; // the content position last reported

        // A move of the content, by a drag or by code, is reported once after the frame's updates (x: the normalized position; y is not kept).
        void LateUpdate()
        {
            if (!content || content.anchoredPosition == reported) return;
            reported = content.anchoredPosition;
            onValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, 0));
        }

        RectTransform View => viewport ? viewport : transform as RectTransform;

        // 0 shows the content's left end, 1 its right end (content is a child of the view).
        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = content.rect.width - View.rect.width, contentMin = content.anchoredPosition.x + content.rect.xMin;
                if (hidden <= 0) return View.rect.xMin > contentMin ? 1 : 0;
                return (View.rect.xMin - contentMin) / hidden;
            }
            set
            {
                float hidden = content.rect.width - View.rect.width, contentMin = View.rect.xMin - value * hidden;
                content.anchoredPosition = new Vector2(contentMin - content.rect.xMin, content.anchoredPosition.y);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!content || !enabled) return;
            var d = new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
            content.anchoredPosition += d;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
    }
    // Places the active children left to right from the left padding, after the frame's updates (y, sizes and the group's own size are left alone).
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        void LateUpdate()
        {
            float x = ((RectTransform)transform).rect.xMin + padding.left;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform r)
                {
                    r.localPosition = new Vector3(x + r.pivot.x * r.rect.width, r.localPosition.y, r.localPosition.z);
                    x += r.rect.width;
                }
        }
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
