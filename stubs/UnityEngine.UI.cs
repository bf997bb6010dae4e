// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events and
// UnityEngine.EventSystems), which these machines can't have: the values that DorsaVel sets are
// kept and read back, a drag moves a scroll rect's content, a slider keeps its value in range and
// a size fitter takes its element's preferred size. Nothing is laid out or drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }

        // The canvas calls: nothing is laid out or drawn here, so they do nothing.
        public virtual void Rebuild(UnityEngine.UI.CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// This stub has no AddListener or Invoke, unlike Unity's UnityEvent, so listeners on the
    /// onValueChanged events here never run.
    /// </summary>
    public class UnityEvent<T0> { }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public interface ILayoutElement
    {
        float preferredWidth { get; }
        float preferredHeight { get; }
    }

    public class Graphic : UIBehaviour
    {
        private static readonly Texture s_WhiteTexture = new Texture { name = "UnityWhite", width = 4, height = 4 };
        private Material m_Material;
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : Canvas.GetDefaultCanvasMaterial(); }
            set { m_Material = value; }
        }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return s_WhiteTexture; } }
        public virtual void SetAllDirty() { }
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture { get { return texture != null ? texture : base.mainTexture; } }
        /// <summary>
        /// This stub sizes by the whole texture and ignores uvRect; Unity's RawImage multiplies the
        /// width and height by uvRect's width and height.
        /// </summary>
        public override void SetNativeSize()
        {
            if (texture == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    /// <summary>
    /// The sprite has no size in this stand-in, so the image asks for no space.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float minWidth { get { return 0; } }
        public float preferredWidth { get { return 0; } }
        public float flexibleWidth { get { return -1; } }
        public float minHeight { get { return 0; } }
        public float preferredHeight { get { return 0; } }
        public float flexibleHeight { get { return -1; } }
        public int layoutPriority { get { return 0; } }
        public void CalculateLayoutInputHorizontal() { }
        public void CalculateLayoutInputVertical() { }
    }

    /// <summary>
    /// Preferred size by one simple rule: each character is half the font size wide, and the text
    /// is one line of the font size high.
    /// </summary>
    public class Text : MaskableGraphic, ILayoutElement
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
        public TextGenerator cachedTextGeneratorForLayout { get; } = new TextGenerator();
        /// <summary>
        /// This stub fixes it at 1; Unity's Text derives it from its canvas's scale factor.
        /// </summary>
        public float pixelsPerUnit { get { return 1; } }
        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return fontSize; } }
        public float minWidth { get { return 0; } }
        public float minHeight { get { return 0; } }
        public float flexibleWidth { get { return -1; } }
        public float flexibleHeight { get { return -1; } }
        public int layoutPriority { get { return 0; } }
        public void CalculateLayoutInputHorizontal() { }
        public void CalculateLayoutInputVertical() { }
        public void FontTextureChanged() { }
        /// <summary>
        /// This stub fills only the font, size and extents; Unity's Text also fills colour,
        /// alignment, wrap modes, scale and rich-text settings.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { font = font, fontSize = fontSize, generationExtents = extents };
        }
        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int i = (int)anchor;
            return new Vector2(i % 3 * 0.5f, 1 - i / 3 * 0.5f);
        }
    }

    /// <summary>
    /// A drag moves the content by the drag's delta on the axes it scrolls; no inertia or bounds.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private bool m_Dragging;
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 velocity { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
        /// <summary>
        /// This stub keeps the value as set, apart from the content; Unity's ScrollRect computes it
        /// from the content and viewport bounds and moves the content when it is set.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public float minWidth { get { return -1; } }
        public float preferredWidth { get { return -1; } }
        public float flexibleWidth { get { return -1; } }
        public float minHeight { get { return -1; } }
        public float preferredHeight { get { return -1; } }
        public float flexibleHeight { get { return -1; } }
        public int layoutPriority { get { return -1; } }
        public void CalculateLayoutInputHorizontal() { }
        public void CalculateLayoutInputVertical() { }
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
        public override bool IsActive() { return base.IsActive() && content != null; }
        public void StopMovement() { velocity = Vector2.zero; }

        /// <summary>
        /// This stub has no check of the pointer button or of IsActive, unlike Unity's ScrollRect,
        /// so any drag begins.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging) return;
            Vector2 delta = eventData.delta;
            if (!horizontal) delta.x = 0;
            if (!vertical) delta.y = 0;
            SetContentAnchoredPosition(content.anchoredPosition + delta);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
        protected virtual void SetContentAnchoredPosition(Vector2 position) { content.anchoredPosition = position; }
    }

    public class Scrollbar : UIBehaviour
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public int numberOfSteps { get; set; }
        public float size { get; set; } = 0.2f;
        /// <summary>
        /// This stub stores the value as given; Unity's Scrollbar clamps it to 0 to 1 and snaps it
        /// to numberOfSteps.
        /// </summary>
        public float value { get; set; }
        public Direction direction { get; set; }
        /// <summary>
        /// includeRectLayouts is ignored; Unity's version also flips the RectTransform layout when
        /// it is true.
        /// </summary>
        public void SetDirection(Direction direction, bool includeRectLayouts) { this.direction = direction; }
    }

    /// <summary>
    /// The value stays within the range and is rounded with wholeNumbers.
    /// </summary>
    public class Slider : UIBehaviour
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }
        public Direction direction { get; set; }
        public RectTransform handleRect { get; set; }
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                m_Value = wholeNumbers ? Mathf.Round(v) : v;
            }
        }
        public float normalizedValue
        {
            get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); }
            set { this.value = minValue + (maxValue - minValue) * value; }
        }
        public void SetDirection(Direction direction, bool includeRectLayouts) { this.direction = direction; }
    }

    public class RectMask2D : UIBehaviour { }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Applies the rect's ContentSizeFitter with its layout element's preferred size.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            ContentSizeFitter fitter = layoutRoot.GetComponent<ContentSizeFitter>();
            ILayoutElement element = layoutRoot.GetComponent<ILayoutElement>();
            if (fitter == null || element == null) return;
            Vector2 size = layoutRoot.sizeDelta;
            // In this stub MinSize changes nothing and only this rect is fitted, while Unity uses
            // the minimum size for MinSize and rebuilds the layout of the children first.
            if (fitter.horizontalFit == ContentSizeFitter.FitMode.PreferredSize) size.x = element.preferredWidth;
            if (fitter.verticalFit == ContentSizeFitter.FitMode.PreferredSize) size.y = element.preferredHeight;
            layoutRoot.sizeDelta = size;
        }
    }
}
