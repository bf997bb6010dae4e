/*
 * Wraps a Unity Text component as a DorsaVel maskable graphic whose font is tracked by name, so
 * the font can be stripped and restored. Converting the module to resources records the font name,
 * clears the font and, for dynamic text, empties the string; OnMoudleInit later loads the font by
 * that name through DorsaVelManager.GetFont and records the starting color. The two sizing helpers
 * find or add a ContentSizeFitter and force an immediate layout rebuild, so sizes read afterwards
 * are current. Most other members forward straight to m_Widget.
 */
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

namespace DorsaVel
{
    [ExecuteInEditMode]
    public class DorsaVelText : DorsaVelMaskableGraphic
    {
        /// <summary>
        /// Serialized so the font can be found again after the font reference has been cleared; the
        /// Font setter keeps it in step with the assigned font's name.
        /// </summary>
        [SerializeField] string m_FontName = DorsaVelManager.DefaultFontName;
        public string FontName
        {
            get { return m_FontName; }
            // The name is not stored directly: the Font setter records the loaded font's name,
            // which can differ from the name passed in.
            set { if (m_FontName != value) Font = DorsaVelManager.GetFont(value); }
        }

        /// <summary>
        /// When true, converting to resources also blanks the text, so no text content is kept with
        /// the stripped module.
        /// </summary>
        [HideInInspector][SerializeField] bool mIsDynamic = true;
        [SerializeField] Text m_Widget;
        internal Text _Text
        {
            get { return m_Widget; }
        }
        [NonSerialized]
        ContentSizeFitter m_Fitter;
        private string mStringId = "";
        [NonSerialized]
        [HideInInspector]
        public Color mOrgColor;
        [NonSerialized]
        [HideInInspector]
        public Color mColorGray = new Color(0.15f,0.15f,0.15f);

        internal override void OnToMoudleResources()
        {
            base.OnToMoudleResources();
            // The name is recorded before the font is cleared so OnMoudleInit can load it again;
            // if the font is already null, the earlier name is kept.
            if (m_Widget.font != null) m_FontName = m_Widget.font.name;
            m_Widget.font = null;
            if(mIsDynamic) m_Widget.text = "";
        }

        internal override void OnToMoudleEditor()
        {
            base.OnToMoudleEditor();
            // Records the name only, leaving the font and text in place.
            if (m_Widget.font != null) m_FontName = m_Widget.font.name;
        }

        internal override void OnMoudleInit()
        {
            base.OnMoudleInit();
            // Restores the font from the name recorded at conversion; the color read on the next
            // line is the one the widget has at init.
            m_Widget.font = DorsaVelManager.GetFont(m_FontName);
            mOrgColor = m_Widget.color;
        }

        public void SetEventHeight(float height)
        {
            // The fitter is kept in a non-serialized field, so a reloaded object finds its own
            // again and adds one on first use only.
            if (m_Fitter == null) m_Fitter = gameObject.GetComponent<ContentSizeFitter>();
            if (m_Fitter == null)
            {
                m_Fitter = gameObject.AddComponent<ContentSizeFitter>();
            }
           // Width follows the text's preferred width, while height is left unconstrained, so the
           // fitter does not overwrite the explicit height set below.
           m_Fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            m_Fitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            // Rebuilding now applies the fitted width before it is read back, e.g. a preferred
            // width of 120 with height 40 gives a sizeDelta of (120, 40).
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(CachedTran);
            SizeDelta = new Vector2(CachedTran.sizeDelta.x,height);
        }

        public void SetSizeFitter(bool isHorizontalFit=true, bool isVerticalFit = true)
        {
            if (m_Fitter == null) m_Fitter = gameObject.GetComponent<ContentSizeFitter>();
            if (m_Fitter == null)
            {
                m_Fitter = gameObject.AddComponent<ContentSizeFitter>();
            }
            if(isHorizontalFit){
                m_Fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            }
            else {
                // Unconstrained leaves that axis at its current size instead of resetting it.
                m_Fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            }
            if(isVerticalFit){
                m_Fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            }
            else {
                m_Fitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            }
            // The immediate rebuild makes the fitted size visible to code that reads it right
            // after this call.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(CachedTran);
            
        }



        /// <summary>
        /// Both graphic accessors return the same Text, so the base class applies masking and color
        /// changes to it.
        /// </summary>
        protected override MaskableGraphic MaskableGraphicComp
        {
            get { return m_Widget; }
        }
        protected override Graphic GraphicsComp
        {
            get { return m_Widget; }
        }
        public bool AlignByGeometry
        {
            get { return m_Widget.alignByGeometry; }
            set { m_Widget.alignByGeometry = value; }
        }
        public TextAnchor Alignment
        {
            get { return m_Widget.alignment; }
            set { m_Widget.alignment = value; }
        }
        public TextGenerator CachedTextGenerator
        {
            get { return m_Widget.cachedTextGenerator; }
        }
        public TextGenerator CachedTextGeneratorForLayout
        {
            get { return m_Widget.cachedTextGeneratorForLayout; }
        }
        public virtual float FlexibleHeight
        {
            get { return m_Widget.flexibleHeight; }
        }
        public virtual float FlexibleWidth
        {
            get { return m_Widget.flexibleWidth; }
        }
        public Font Font {
            get { return m_Widget.font; }
            // Storing the font's name keeps a later resources conversion or init restoring this
            // same font.
            set { m_Widget.font = value; m_FontName = value.name; }
        }
        public int FontSize
        {
            get { return m_Widget.fontSize; }
            set { m_Widget.fontSize = value; }
        }
        public FontStyle FontStyle
        {
            get { return m_Widget.fontStyle; }
            set { m_Widget.fontStyle = value; }
        }
        public HorizontalWrapMode HorizontalOverflow
        {
            get { return m_Widget.horizontalOverflow; }
            set { m_Widget.horizontalOverflow = value; }
        }
        public virtual int lLayoutPriority
        {
            get { return m_Widget.layoutPriority; }
        }
        public float LineSpacing
        {
            get { return m_Widget.lineSpacing; }
            set { m_Widget.lineSpacing = value; }
        }
        public override Texture MainTexture
        {
            get { return m_Widget.mainTexture; }
        }
        public virtual float MinHeight
        {
            get { return m_Widget.minHeight; }
        }
        public virtual float MinWidth
        {
            get { return m_Widget.minWidth; }
        }
        public float PixelsPerUnit
        {
            get { return m_Widget.pixelsPerUnit; }
        }
        public virtual float PreferredHeight
        {
            get { return m_Widget.preferredHeight; }
        }
        public virtual float PreferredWidth
        {
            get { return m_Widget.preferredWidth; }
        }
        public bool ResizeTextForBestFit
        {
            get { return m_Widget.resizeTextForBestFit; }
            set { m_Widget.resizeTextForBestFit = value; }
        }
        public int ResizeTextMaxSize
        {
            get { return m_Widget.resizeTextMaxSize; }
            set { m_Widget.resizeTextMaxSize = value; }
        }
        public int ResizeTextMinSize
        {
            get { return m_Widget.resizeTextMinSize; }
            set { m_Widget.resizeTextMinSize = value; }
        }
        public bool SupportRichText
        {
            get { return m_Widget.supportRichText; }
            set { m_Widget.supportRichText = value; }
        }
        public virtual string Text
        {
            get { return m_Widget.text; }
            // Writes are skipped while m_Widget is unassigned; the getter has no such check.
            set { if (m_Widget != null) m_Widget.text = value; }
        }
        public VerticalWrapMode VerticalOverflow
        {
            get { return m_Widget.verticalOverflow; }
            set { m_Widget.verticalOverflow = value; }
        }
        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            return UnityEngine.UI.Text.GetTextAnchorPivot(anchor);
        }
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_Widget.CalculateLayoutInputHorizontal();
        }
        public virtual void CalculateLayoutInputVertical()
        {
            m_Widget.CalculateLayoutInputVertical();
        }
        public void FontTextureChanged()
        {
            m_Widget.FontTextureChanged();
        }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return m_Widget.GetGenerationSettings(extents);
        }


        public Tweener DOText(string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // Targeting the tween at CachedTran groups it with other tweens on that transform, so
            // a kill by that target also stops this one.
            return m_Widget.DOText(endValue,duration,richTextEnabled, scrambleMode, scrambleChars).SetTarget(CachedTran);
        }

        public string GetDefaultText()
        {
            if (!mIsDynamic && !string.IsNullOrEmpty(mStringId))
            {
                return mStringId;
            }
            return string.Empty;
        }
    }
}
