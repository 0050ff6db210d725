// Stand-in for Unity's UnityEngine.EventSystems (EventSystem with a plain mouse input module, pointer events,
// EventTrigger): nothing is drawn; UI rectangles are screen pixels (position +- sizeDelta / 2 x lossyScale).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        protected EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        [NonSerialized] private PointerEventData pointer;
        [NonSerialized] private GameObject pressTarget;
        [NonSerialized] private GameObject dragTarget;
        [NonSerialized] private bool exited;

        void OnEnable() { current = this; }

        void OnDisable() { if (current == this) current = null; }

        // Every active, enabled raycast-target Graphic under the point, topmost (latest created) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // The order here is creation order from the engine's object list, not Unity's canvas
            // sort order and depth; distance is always 0.
            raycastResults.Clear();
            List<GameObject> objects = Engine.Objects;
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                GameObject go = objects[i];
                if (go == null || !go.activeInHierarchy) continue;
                foreach (Graphic g in go.GetComponents<Graphic>())
                {
                    if (g.enabled && g.raycastTarget && Contains(g.rectTransform, eventData.position))
                    {
                        raycastResults.Add(new RaycastResult { gameObject = go, distance = 0f });
                        break;
                    }
                }
            }
        }

        static bool Contains(RectTransform rt, Vector2 point)
        {
            if (rt == null) return false;
            // The rectangle is centred on the position, so pivot, anchors and rotation are
            // ignored, while Unity uses the RectTransform's world corners. For example, position
            // (100, 50), sizeDelta (40, 20) and scale 1 cover x 80 to 120 and y 40 to 60.
            Vector3 p = rt.position, s = rt.lossyScale;
            float hw = rt.sizeDelta.x * 0.5f * Mathf.Abs(s.x), hh = rt.sizeDelta.y * 0.5f * Mathf.Abs(s.y);
            return point.x >= p.x - hw && point.x <= p.x + hw && point.y >= p.y - hh && point.y <= p.y + hh;
        }

        GameObject HitAt(Vector2 position)
        {
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = position }, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        // The object or its first parent with an active, enabled component implementing T.
        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                foreach (MonoBehaviour b in t.gameObject.GetComponents<MonoBehaviour>())
                    if (b is T && b.isActiveAndEnabled) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                if (b is T handler && b.isActiveAndEnabled) call(handler);
        }

        static bool IsUnder(GameObject hit, GameObject target)
        {
            for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
                if (t.gameObject == target) return true;
            return false;
        }

        // A plain mouse input module (left button).
        void Update()
        {
            // Here the EventSystem reads the input itself, unlike Unity, where a separate input
            // module component such as StandaloneInputModule does this.
            if (current != this) return;
            Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (Input.GetMouseButtonDown(0))
            {
                pointer = new PointerEventData(this) { position = position, pressPosition = position };
                GameObject hit = HitAt(position);
                pressTarget = Handler<IPointerDownHandler>(hit) ?? Handler<IPointerClickHandler>(hit);
                pointer.pointerPress = pressTarget;
                exited = false;
                Send<IPointerDownHandler>(pressTarget, h => h.OnPointerDown(pointer));
                dragTarget = Handler<IDragHandler>(hit);
                // BeginDrag is sent on the press with no drag threshold, unlike Unity, which waits
                // until the pointer has moved past the threshold. EndDrag likewise follows every
                // release.
                Send<IBeginDragHandler>(dragTarget, h => h.OnBeginDrag(pointer));
            }
            else if (pointer != null && Input.GetMouseButton(0) && position != pointer.position)
            {
                pointer.delta = position - pointer.position;
                pointer.position = position;
                Send<IDragHandler>(dragTarget, h => h.OnDrag(pointer));
                // Exit is sent once, to the pressed object, and only while the button is held;
                // hover enter and exit are not tracked as they are in Unity.
                if (!exited && pressTarget != null && !IsUnder(HitAt(position), pressTarget))
                {
                    exited = true;
                    Send<IPointerExitHandler>(pressTarget, h => h.OnPointerExit(pointer));
                }
            }
            if (pointer != null && Input.GetMouseButtonUp(0))
            {
                pointer.delta = position - pointer.position;
                pointer.position = position;
                Send<IPointerUpHandler>(pressTarget, h => h.OnPointerUp(pointer));
                if (pressTarget != null && Handler<IPointerClickHandler>(HitAt(position)) == pressTarget)
                    Send<IPointerClickHandler>(pressTarget, h => h.OnPointerClick(pointer));
                Send<IEndDragHandler>(dragTarget, h => h.OnEndDrag(pointer));
                pointer = null;
                pressTarget = dragTarget = null;
            }
        }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData data) { Execute(EventTriggerType.PointerDown, data); }
        public virtual void OnPointerUp(PointerEventData data) { Execute(EventTriggerType.PointerUp, data); }
        public virtual void OnPointerClick(PointerEventData data) { Execute(EventTriggerType.PointerClick, data); }
        public virtual void OnPointerExit(PointerEventData data) { Execute(EventTriggerType.PointerExit, data); }
        public virtual void OnBeginDrag(PointerEventData data) { Execute(EventTriggerType.BeginDrag, data); }
        public virtual void OnDrag(PointerEventData data) { Execute(EventTriggerType.Drag, data); }
        public virtual void OnEndDrag(PointerEventData data) { Execute(EventTriggerType.EndDrag, data); }
    }
}
