// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI (Unity can't run here): the
// text, colour and font material that the game sets; nothing is drawn. The host's `screen`
// command prints the text of the active ones.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>The material this text is drawn with (the game gives each title its own copy).</summary>
        public virtual Material fontMaterial { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
