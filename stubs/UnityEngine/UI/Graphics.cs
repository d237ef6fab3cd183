// Stand-in for Unity's UI graphics: UnityEngine.Canvas, RectTransformUtility, TextGenerator and
// TextGenerationSettings, and in UnityEngine.UI Graphic, MaskableGraphic, Text, Image, RawImage, Mask,
// Shadow and Outline. Nothing is drawn: the components keep what they would show.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>The root of a UI tree. scaleFactor is what a CanvasScaler would set (inert here: 1).</summary>
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public static class RectTransformUtility
    {
        /// <summary>Where the screen point's ray (from cam, or straight into the screen when cam is null,
        /// as for an overlay canvas) meets the rect's plane, in the rect's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 worldPoint)) return false;
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }

        static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(denom, 0f)) return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            if (distance <= 0f) return false;
            worldPoint = ray.GetPoint(distance);
            return true;
        }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public bool richText;
        public float scaleFactor;
        public Vector2 generationExtents;
    }

    /// <summary>Measures text. There are no glyph tables here, so each character advances by a fixed
    /// share of the font size: half an em, a full em for wide (CJK, full-width) characters.</summary>
    public sealed class TextGenerator
    {
        static readonly Regex richTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            if (string.IsNullOrEmpty(str)) return 0f;
            if (settings.richText) str = richTextTag.Replace(str, "");
            float size = settings.fontSize * (settings.scaleFactor > 0f ? settings.scaleFactor : 1f);
            float widest = 0f;
            foreach (string line in str.Split('\n'))
            {
                float width = 0f;
                foreach (char c in line) width += (IsWide(c) ? 1f : 0.5f) * size;
                if (width > widest) widest = width;
            }
            return widest;
        }

        static bool IsWide(char c) => (c >= '\u1100' && c <= '\u115F') || (c >= '\u2E80' && c <= '\uA4CF') || (c >= '\uAC00' && c <= '\uD7A3')
            || (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFE30' && c <= '\uFE4F') || (c >= '\uFF00' && c <= '\uFF60') || (c >= '\uFFE0' && c <= '\uFFE6');
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        /// <summary>A Graphic lives on a RectTransform; a plain Transform is turned into one on first use.</summary>
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();

        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        Font m_Font;
        int m_FontSize = 14;

        /// <summary>Never null: assigning null or "" stores "".</summary>
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            Canvas c = canvas;
            return new TextGenerationSettings
            {
                font = font,
                fontSize = fontSize,
                richText = true,
                scaleFactor = c != null ? c.scaleFactor : 1f,
                generationExtents = extents,
            };
        }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        /// <summary>Sizes the rect to the sprite's pixels (a canvas's reference 100 pixels per unit).</summary>
        public void SetNativeSize()
        {
            if (sprite == null) return;
            float pixelsPerUnit = sprite.pixelsPerUnit / 100f;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width / pixelsPerUnit, sprite.rect.height / pixelsPerUnit);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect { }
    public class Outline : Shadow { }
}
