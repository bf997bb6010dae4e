/*
 * Wraps a GUITexture as a DorsaVel maskable graphic whose texture, UV rect and native size forward
 * to the serialized m_Widget. Converting the module to resources clears the texture reference, so
 * it has to be assigned again through Texture before it shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorsaVel
{
    public class DorsaVelTexture : DorsaVelMaskableGraphic
    {
        [SerializeField] GUITexture m_Widget;
        internal GUITexture _Widget
        {
            get { return m_Widget; }
        }

        internal override void OnToMoudleResources()
        {
            base.OnToMoudleResources();
            m_Widget.texture = null;
        }

        protected override MaskableGraphic MaskableGraphicComp
        {
            get { return m_Widget; }
        }
        protected override Graphic GraphicsComp
        {
            get { return m_Widget; }
        }

        public override Texture MainTexture
        {
            get { return m_Widget.mainTexture; }
        }
        public Texture Texture
        {
            get { return m_Widget.texture; }
            set { m_Widget.texture = value; }
        }
        public Rect UvRect
        {
            get { return m_Widget.uvRect; }
            set { m_Widget.uvRect = value; }
        }
        /// <summary>
        /// Sizes the widget from the GUITexture's own native size.
        /// </summary>
        public override void SetNativeSize()
        {
            m_Widget.SetNativeSize();
        }
    }
}
