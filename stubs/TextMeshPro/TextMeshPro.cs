// Stand-in for TextMesh Pro (the com.unity.textmeshpro package): text components for the UI
// (TextMeshProUGUI) and for the scene (TextMeshPro), and its input field. Nothing is laid out into
// glyphs or drawn: a text keeps its string and colour, an input field its text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        public string text { get { return m_text; } set { m_text = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
