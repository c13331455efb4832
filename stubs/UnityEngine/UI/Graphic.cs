// Stand-in for Unity UI's graphics (the com.unity.ugui package): Graphic, Image, Text and Mask.
// Nothing is drawn: a graphic keeps its colour, material, sprite and fill, and whether the pointer
// can hit it (raycastTarget), which EventSystem.Tap honours.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public enum Type { Simple }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The sprite's size in pixels (at the canvas' 100 pixels per unit), anchors brought together.
        public void SetNativeSize()
        {
            if (m_Sprite == null) return;
            float scale = 100f / m_Sprite.pixelsPerUnit;
            rectTransform.SetSizeWithFixedAnchor(new Vector2(m_Sprite.rect.width * scale, m_Sprite.rect.height * scale));
        }
    }

    public class Text : Graphic { }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour { }
}
