// Stand-in for UnityEngine.UI's graphics (Unity can't run here): Graphic, MaskableGraphic, Image,
// RawImage and Text keep the colour, sprite, fill and text that the game sets; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of every UI graphic: a tint colour on a RectTransform.</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Share of the image shown by a filled image, kept between 0 and 1 as in Unity.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sets sizeDelta to the sprite's pixel size (pixels per unit 1); without a sprite nothing changes.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    /// <summary>Shows a texture (the game's model previews render into them); only its object is used.</summary>
    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Width the text needs on one line. No font is loaded, so this estimates: a full-width
        /// (CJK) character is fontSize wide, any other character half of that. "开始" at size 30
        /// gives 60, "Go!" gives 45.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                float width = 0f;
                foreach (char c in m_Text)
                {
                    width += c < 0x2E80 ? 0.5f : 1f;
                }
                return width * m_FontSize;
            }
        }
    }
}
