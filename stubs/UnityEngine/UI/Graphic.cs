// Stand-in for Unity's UnityEngine.UI Graphic, Image and Text (no Unity here): plain visual state, nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        static Material s_DefaultMaterial;
        internal static Material defaultGraphicMaterial
        {
            get { return s_DefaultMaterial != null ? s_DefaultMaterial : (s_DefaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }
        public virtual Material materialForRendering { get { return material; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }

        // Sizes the rect to the sprite's pixel size.
        public void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null) return;
            Rect r = m_Sprite.rect;
            // Unity also sets anchorMax to anchorMin and scales by the sprite's pixels per unit
            // against the canvas; here anchors stay and raw pixels are used.
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
