// Stand-in for TextMesh Pro (Unity Technologies): text components keeping their text, colour and alignment.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Bottom,
        BottomLeft,
        BottomRight,
        BaselineLeft,
        BaselineRight,
        Midline
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;
        [SerializeField]
        protected TextAlignmentOptions m_textAlignment;

        public virtual string text
        {
            get { return m_text; }
            // This only stores the string; TextMesh Pro also marks the text for regeneration and
            // layout.
            set { m_text = value; }
        }

        public virtual TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
