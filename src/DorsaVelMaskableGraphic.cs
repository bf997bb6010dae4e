/*
 * Abstract base for elements that wrap a Unity graphic. It forwards texture, rebuild,
 * layout-complete, native-size, raycast and dirty calls to the Graphic that a subclass returns
 * from GraphicsComp, replacing DorsaVelRect's empty or fixed defaults.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorsaVel
{
    /// <summary>
    /// Base of the elements that wrap a Unity graphic, forwarding the graphic calls to it.
    /// </summary>
    public abstract class DorsaVelMaskableGraphic : DorsaVelRect
    {
        protected abstract MaskableGraphic MaskableGraphicComp { get; }
        protected abstract Graphic GraphicsComp { get; }

        public virtual Texture MainTexture
        {
            get { return GraphicsComp.mainTexture; }
        }
        public virtual void Rebuild(CanvasUpdate executing)
        {
            GraphicsComp.Rebuild(executing);
        }
        public virtual void GraphicUpdateComplete()
        {
            GraphicsComp.GraphicUpdateComplete();
        }
        public virtual void LayoutComplete()
        {
            GraphicsComp.LayoutComplete();
        }
        public override void SetNativeSize()
        {
            GraphicsComp.SetNativeSize();
        }
        /// <summary>
        /// Overrides DorsaVelRect's fixed false, so whether this element takes raycasts follows the
        /// wrapped graphic's own flag.
        /// </summary>
        public override bool RaycastTarget
        {
            get { return GraphicsComp.raycastTarget; }
            set { GraphicsComp.raycastTarget = value; }
        }
        public override void SetAllDirty()
        {
            GraphicsComp.SetAllDirty();
        }
    }
}
