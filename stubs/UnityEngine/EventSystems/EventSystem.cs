// Stand-in for Unity UI's event system (the com.unity.ugui package): the pointer events that reach UI
// components and the game's own handlers. No input module polls a device here: the host plays a finger
// with EventSystem.Tap and EventSystem.Drag, which send the events through ExecuteEvents to the first
// handler found from the touched object up through its parents, as the engine's input module does.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }   // screen point
        public Vector2 delta { get; set; }      // movement since the last event
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        // Calls each active handler of type T on the object; one that throws is logged and the rest still run.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            Execute(handler, eventData, callbackFunction);
            return handler;
        }

        // The object itself or its nearest parent with an active handler of type T.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static List<T> Handlers<T>(GameObject go)
        {
            var list = new List<T>();
            if (go.activeInHierarchy)
                foreach (T h in go.GetComponents<T>()) if (!(h is Behaviour b) || b.isActiveAndEnabled) list.Add(h);
            return list;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static GameObject pressed;   // the UI object the host's finger is down on

        public static EventSystem current { get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; } }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        // True while the finger is down on a UI object (during Tap, and through the frames of a Drag).
        public bool IsPointerOverGameObject() { return pressed != null && pressed.activeInHierarchy; }

        /// <summary>
        /// A finger tap on a UI object, at the centre of its rectangle: pointer down to the first
        /// down handler up from it (or the click handler if none), pointer up to that object, and a
        /// click if that object is also the first click handler up from the touched one.
        /// </summary>
        public static void Tap(GameObject target)
        {
            GameObject hit = Hit(target);
            if (hit == null) return;
            var data = new PointerEventData(current) { position = Centre(hit) };
            pressed = hit;
            try { Release(hit, data, Press(hit, data), null); }
            finally { pressed = null; }
        }

        /// <summary>
        /// A finger put down on a UI object at <paramref name="from"/> that moves to <paramref name="to"/>
        /// in <paramref name="steps"/> moves, one frame (PlayerLoop.RunFrame) before each, and lifts:
        /// pointer down, begin drag to the first drag handler up from the object (a press on another
        /// object is released without a click), a drag event per move, pointer up, end drag.
        /// </summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps)
        {
            GameObject hit = Hit(target);
            if (hit == null) return;
            var data = new PointerEventData(current) { position = from };
            pressed = hit;
            try
            {
                GameObject press = Press(hit, data);
                GameObject drag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
                ExecuteEvents.Execute<IBeginDragHandler>(drag, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
                if (drag != null && press != drag)
                {
                    ExecuteEvents.Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp((PointerEventData)d));
                    press = null;
                }
                steps = Math.Max(1, steps);
                for (int i = 1; i <= steps; i++)
                {
                    PlayerLoop.RunFrame();
                    Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                    data.delta = p - data.position;
                    data.position = p;
                    ExecuteEvents.Execute<IDragHandler>(drag, data, (h, d) => h.OnDrag((PointerEventData)d));
                }
                Release(hit, data, press, drag);
            }
            finally { pressed = null; }
        }

        static GameObject Press(GameObject hit, PointerEventData data)
        {
            return ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(hit, data, (h, d) => h.OnPointerDown((PointerEventData)d))
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
        }

        static void Release(GameObject hit, PointerEventData data, GameObject press, GameObject drag)
        {
            ExecuteEvents.Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit))
                ExecuteEvents.Execute<IPointerClickHandler>(press, data, (h, d) => h.OnPointerClick((PointerEventData)d));
            ExecuteEvents.Execute<IEndDragHandler>(drag, data, (h, d) => h.OnEndDrag((PointerEventData)d));
        }

        // What the finger hits: the object, unless its graphic lets the pointer through (raycastTarget
        // off, or disabled); then the nearest parent whose graphic takes it.
        static GameObject Hit(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return null;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                Graphic g = t.GetComponent<Graphic>();
                if (g == null ? t == target.transform : g.raycastTarget && g.isActiveAndEnabled) return t.gameObject;
            }
            return null;
        }

        static Vector2 Centre(GameObject go)
        {
            if (!(go.transform is RectTransform rt)) return go.transform.position;
            rt.SyncChain();
            return rt.TransformPoint(rt.rect.center);
        }
    }
}
