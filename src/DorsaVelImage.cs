/*
 * Wraps a Unity Image held in m_Widget. The base class's graphic calls go to that Image, and the
 * layout values are read straight from it. Sprites are set by name through the host operator's
 * LoadAsset, and the name and sprite change together only when the host answers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorsaVel
{
    /// <summary>
    /// Image widget around a serialized Image, showing sprites by name from the host.
    /// </summary>
    public class DorsaVelImage : DorsaVelMaskableGraphic
    {
        [SerializeField] Image m_Widget;
        /// <summary>
        /// Kept only at run time and not saved with a layout; it holds the last name the host
        /// answered for, not the last one asked for.
        /// </summary>
        [NonSerialized]
        private string m_SpriteName;

        /// <summary>
        /// Both graphic properties return the same Image, so every call the base class forwards
        /// reaches it.
        /// </summary>
        protected override MaskableGraphic MaskableGraphicComp
        {
            get { return m_Widget; }
        }
        protected override Graphic GraphicsComp
        {
            get { return m_Widget; }
        }

        /// <summary>
        /// Asks the host for the sprite of that name and shows it; reads back the name shown.
        /// </summary>
        public string SpriteName
        {
            get { return m_SpriteName; }
            set
            {
                // The callback may run at once, as the example host's LoadAsset does, or later; a
                // missing asset or one of the wrong type still records the name but clears the
                // sprite to null.
                DorsaVelManager.Operator.LoadAsset(value, null, typeof(Sprite), (assetName, asset) =>
                {
                    m_SpriteName = value;
                    m_Widget.sprite = asset as Sprite;
                });
            }
        }

        /// <summary>
        /// These layout values come from the Image each time they are read, so they follow
        /// whichever sprite it shows now.
        /// </summary>
        public virtual float MinWidth
        {
            get { return m_Widget.minWidth; }
        }
        public virtual float PreferredWidth
        {
            get { return m_Widget.preferredWidth; }
        }
        public virtual float FlexibleWidth
        {
            get { return m_Widget.flexibleWidth; }
        }
        public virtual float MinHeight
        {
            get { return m_Widget.minHeight; }
        }
        public virtual float PreferredHeight
        {
            get { return m_Widget.preferredHeight; }
        }
        public virtual float FlexibleHeight
        {
            get { return m_Widget.flexibleHeight; }
        }
        public virtual int LayoutPriority
        {
            get { return m_Widget.layoutPriority; }
        }
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_Widget.CalculateLayoutInputHorizontal();
        }
        public virtual void CalculateLayoutInputVertical()
        {
            m_Widget.CalculateLayoutInputVertical();
        }
    }
}
