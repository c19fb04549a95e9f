// Stand-in for TextMesh Pro (namespace TMPro): TMP_Text and its two components, TextMeshPro (in the world) and
// TextMeshProUGUI (on a canvas). Nothing is drawn; they keep their text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        internal string m_text = "";

        public virtual string text { get => m_text; set => m_text = value ?? ""; }

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
