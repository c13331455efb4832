// Stand-in for the Unity engine's Input, Touch and TouchPhase: the mouse and the touch screen, whose
// state the host feeds (SetMouse, SetTouches). "Down"/"Up" flags and touch phases last one frame: the
// PlayerLoop calls EndFrame when a frame ends. As on a phone, the first touch also moves mouse button 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }

        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        /// <summary>The host moves the mouse and presses or releases a button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouse(Vector3 position, bool pressed, int button = 0)
        {
            mousePosition = position;
            if (pressed && !held[button]) down[button] = true;
            if (!pressed && held[button]) up[button] = true;
            held[button] = pressed;
        }

        /// <summary>The host sets the fingers now on the screen, finger i at positions[i]: new fingers
        /// begin, the others move or stay, and fingers no longer given end.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            var next = new List<Touch>();
            for (int i = 0; i < positions.Length; i++)
            {
                int at = touchList.FindIndex(t => t.fingerId == i && t.phase != TouchPhase.Ended);
                // Within one frame a touch keeps the strongest phase it had: Began, then Moved.
                TouchPhase phase = at < 0 ? TouchPhase.Began
                    : touchList[at].phase == TouchPhase.Began || touchList[at].phase == TouchPhase.Moved ? touchList[at].phase
                    : touchList[at].position != positions[i] ? TouchPhase.Moved : TouchPhase.Stationary;
                next.Add(new Touch { fingerId = i, position = positions[i], phase = phase });
            }
            foreach (Touch t in touchList)
                if (t.fingerId >= positions.Length && t.phase != TouchPhase.Ended)
                    next.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended });
            touchList.Clear();
            touchList.AddRange(next.OrderBy(t => t.fingerId));
            if (positions.Length > 0) SetMouse(positions[0], true);
            else if (held[0]) SetMouse(mousePosition, false);
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
                touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
        }
    }
}
