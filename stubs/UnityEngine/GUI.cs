// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; a button answers true when the
// mouse button was released over its rectangle this frame (GUI rectangles run from the top left).
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }
}
