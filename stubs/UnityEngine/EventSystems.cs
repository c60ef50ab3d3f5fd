// Stands in for Unity's EventSystems: the event system, pointer event data, handler interfaces, EventTrigger, and the host's UI pointer.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Array.Find(FindObjectsOfType<EventSystem>(), e => e.m_on);

        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject pointerOverObject; // host-side: the UI object under the pointer (UIInput.Enter/Exit set it)

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject(int pointerId = -1) => pointerOverObject && pointerOverObject.activeInHierarchy;

        // As the input module does: a press that lands on no UI object clears the selection.
        void Update()
        {
            if (Input.GetMouseButtonDown(0) && !IsPointerOverGameObject()) SetSelectedGameObject(null);
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, EndDrag }

    // Inspector-wired callbacks per event type.
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IEndDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();

        void Run(EventTriggerType id, BaseEventData data) { foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data); }
        public virtual void OnPointerEnter(PointerEventData eventData) => Run(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Run(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Run(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Run(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Run(EventTriggerType.PointerClick, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Run(EventTriggerType.EndDrag, eventData);
    }

    // host-side: the player's UI pointer. Each call needs the object active in hierarchy and returns whether it was.
    // Down, up, click and drags go to the nearest object from it upward that handles them; enter and exit reach it and its
    // ancestors. Every enabled handler component there is called; an exception is reported and the rest still run.
    public static class UIInput
    {
        public static bool Press(GameObject go)
        {
            if (!Live(go)) return false;
            EventSystem.current?.SetSelectedGameObject(null);
            Send<IPointerDownHandler>(Handler<IPointerDownHandler>(go), h => h.OnPointerDown(Data()));
            return true;
        }
        public static bool Release(GameObject go) => Live(go) && Send<IPointerUpHandler>(Handler<IPointerUpHandler>(go), h => h.OnPointerUp(Data()));
        public static bool Click(GameObject go) => Live(go) && Send<IPointerClickHandler>(Handler<IPointerClickHandler>(go), h => h.OnPointerClick(Data()));
        // A tap: pointer down, up and click.
        public static bool Tap(GameObject go) => Press(go) && Release(go) && Click(go);

        public static bool Enter(GameObject go)
        {
            if (!Live(go)) return false;
            if (EventSystem.current) EventSystem.current.pointerOverObject = go;
            for (var t = go.transform; t != null; t = t.parent) Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(Data()));
            return true;
        }
        public static bool Exit(GameObject go)
        {
            if (!Live(go)) return false;
            var es = EventSystem.current;
            if (es && es.pointerOverObject == go) es.pointerOverObject = null;
            for (var t = go.transform; t != null; t = t.parent) Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(Data()));
            return true;
        }

        // A drag by delta (screen pixels) in one frame: begin, drag, end, on the nearest object that handles dragging.
        public static bool Scroll(GameObject go, Vector2 delta)
        {
            if (!Live(go)) return false;
            var target = Handler<IDragHandler>(go);
            var data = Data(); data.delta = delta;
            Send<IDragHandler>(target, h => h.OnDrag(data));
            Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
            return true;
        }

        // Typing: the field's text becomes text (onValueChanged), then editing ends (onEndEdit).
        public static bool Type(GameObject go, string text)
        {
            var field = go ? go.GetComponent<UI.InputField>() : null;
            if (!Live(go) || !field || !field.enabled || !field.interactable) return false;
            try { field.text = text; field.onEndEdit.Invoke(field.text); }
            catch (Exception e) { Host.Report(e); } // the event system logs a handler's exception and goes on
            return true;
        }

        static bool Live(GameObject go) => go && go.activeInHierarchy;
        static PointerEventData Data() => new PointerEventData();
        static bool Handles<T>(Component c) => c is T && (!(c is Behaviour b) || b.enabled);

        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<Component>()) if (Handles<T>(c)) return t.gameObject;
            return null;
        }

        static bool Send<T>(GameObject go, Action<T> call)
        {
            if (go == null) return true;
            foreach (var c in Array.FindAll(go.GetComponents<Component>(), Handles<T>))
            {
                try { call((T)(object)c); }
                catch (Exception e) { Host.Report(e); }
            }
            return true;
        }
    }
}
