/*
 * Passes raycast targeting and dirty marking straight to the serialized GUIEmpty widget, which
 * must be assigned first. Native size is treated as full size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorsaVel
{
    public class DorsaVelEmpty : DorsaVelRect
    {
        [SerializeField]
        private GUIEmpty m_Widget;

        internal GUIEmpty _Empty
        {
            get
            {
                return m_Widget;
            }
        }

        public override void SetNativeSize()
        {
            SetFullSize(0);
        }

        public override bool RaycastTarget
        {
            get
            {
                return m_Widget.raycastTarget;
            }
            set
            {
                m_Widget.raycastTarget = value;
            }
        }

        public override void SetAllDirty()
        {
            m_Widget.SetAllDirty();
        }
    }
}
