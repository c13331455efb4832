// Stand-in for Unity UI's ScrollRect (the com.unity.ugui package): dragging moves the content
// rectangle with the finger inside the viewport, kept within its bounds (a content smaller than the
// view stays at its pivot's side), and after the finger lifts the content glides on and slows down.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        const float DecelerationRate = 0.135f;   // the share of its speed the content keeps after a second

        [SerializeField] RectTransform m_Content;

        [NonSerialized] bool dragging;
        [NonSerialized] Vector2 pointerStart, contentStart, velocity, previous;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        // 0 shows the bottom of the content, 1 its top.
        public float verticalNormalizedPosition
        {
            get
            {
                Bounds(out Rect view, out Rect c);
                if (c.height <= view.height) return view.yMin > c.yMin ? 1f : 0f;
                return (view.yMin - c.yMin) / (c.height - view.height);
            }
            set
            {
                if (m_Content == null) return;
                Bounds(out Rect view, out Rect c);
                float move = view.yMin - value * (c.height - view.height) - c.yMin;
                m_Content.anchoredPosition += new Vector2(0f, move);
                velocity.y = 0f;
            }
        }

        RectTransform ViewRect { get { return (RectTransform)transform; } }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || m_Content == null || !RectTransformUtility.ScreenPointToLocal(ViewRect, eventData.position, out pointerStart)) return;
            contentStart = m_Content.anchoredPosition;
            dragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !isActiveAndEnabled || !RectTransformUtility.ScreenPointToLocal(ViewRect, eventData.position, out Vector2 cursor)) return;
            Vector2 target = contentStart + cursor - pointerStart;
            MoveContent(target - m_Content.anchoredPosition);
        }

        public void OnEndDrag(PointerEventData eventData) { dragging = false; }

        void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (dragging && dt > 0f)
                velocity = Vector2.Lerp(velocity, (m_Content.anchoredPosition - previous) / dt, dt * 10f);
            else if (!dragging && velocity != Vector2.zero)
            {
                velocity *= Mathf.Pow(DecelerationRate, dt);
                if (velocity.magnitude < 1f) velocity = Vector2.zero;
                Vector2 wanted = velocity * dt, moved = MoveContent(wanted);
                if (moved.x != wanted.x) velocity.x = 0f;
                if (moved.y != wanted.y) velocity.y = 0f;
            }
            previous = m_Content.anchoredPosition;
        }

        // Moves the content, no further than its bounds allow; returns the move made.
        Vector2 MoveContent(Vector2 delta)
        {
            Bounds(out Rect view, out Rect c);
            // The content keeps covering the view: its min edge stays below the view's, its max edge above.
            delta.x = Mathf.Clamp(delta.x, view.xMax - c.xMax, view.xMin - c.xMin);
            delta.y = Mathf.Clamp(delta.y, view.yMax - c.yMax, view.yMin - c.yMin);
            if (delta != Vector2.zero) m_Content.anchoredPosition += delta;
            return delta;
        }

        // The view's rectangle and the content's, in the view's space; a content smaller than the view
        // counts as the view's size, grown away from its pivot.
        void Bounds(out Rect view, out Rect c)
        {
            RectTransform v = ViewRect;
            view = v.rect;
            c = view;
            if (m_Content == null) return;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector2 min = v.InverseTransformPoint(corners[0]), max = v.InverseTransformPoint(corners[2]);
            c = new Rect(Vector2.Min(min, max), Vector2.Max(min, max) - Vector2.Min(min, max));
            Vector2 grow = Vector2.Max(view.size - c.size, Vector2.zero), p = m_Content.pivot;
            c = new Rect(c.x - grow.x * p.x, c.y - grow.y * p.y, c.width + grow.x, c.height + grow.y);
        }
    }
}
