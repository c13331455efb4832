// Stand-in for the Unity engine's CanvasRenderer: the part of a UI object that draws it on its canvas;
// nothing is drawn here, it keeps the colour it is given.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        Color color = Color.white;
        public void SetColor(Color value) { color = value; }
    }
}
