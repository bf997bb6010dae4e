/*
 * Wraps a Unity Scrollbar and its handle image as a DorsaVelImage widget, with value, size, steps,
 * direction and the change event forwarding to the serialized m_Scrollbar. DorsaVelScrollView
 * reads the raw Scrollbar through _Scrollbar when one of its scrollbar setters receives this
 * wrapper. During a canvas rebuild the scrollbar runs before the base image.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorsaVel
{
    public class DorsaVelScrollbar : DorsaVelImage
    {
        [SerializeField] Scrollbar m_Scrollbar;
        [SerializeField] DorsaVelImage m_HandleWidget;
        /// <summary>
        /// Internal so DorsaVelScrollView can pass the raw Scrollbar to its scroll rect.
        /// </summary>
        internal Scrollbar _Scrollbar
        {
            get { return m_Scrollbar; }
        }
        public DorsaVelImage HandleWidget { get { return m_HandleWidget; } }
        public Scrollbar.ScrollEvent OnValueChanged
        {
            get { return m_Scrollbar.onValueChanged; }
            set { m_Scrollbar.onValueChanged = value; }
        }
        /// <summary>
        /// With 0 or 1 steps the value stays continuous; with more, Unity snaps it to evenly spaced
        /// points, e.g. 5 steps gives 0, 0.25, 0.5, 0.75 and 1.
        /// </summary>
        public int NumberOfSteps
        {
            get { return m_Scrollbar.numberOfSteps; }
            set { m_Scrollbar.numberOfSteps = value; }
        }

        /// <summary>
        /// The handle's share of the track, from 0 to 1.
        /// </summary>
        public float Size
        {
            get { return m_Scrollbar.size; }
            set { m_Scrollbar.size = value; }
        }

        public float Value
        {
            get { return m_Scrollbar.value; }
            set { m_Scrollbar.value = value; }
        }

        public Scrollbar.Direction Direction
        {
            get { return m_Scrollbar.direction; }
            set { m_Scrollbar.direction = value; }
        }
        /// <summary>
        /// With includeRectLayouts true, Unity also flips the RectTransform layout to match the new
        /// direction.
        /// </summary>
        public void SetDirection(Scrollbar.Direction direction, bool includeRectLayouts)
        {
            m_Scrollbar.SetDirection(direction, includeRectLayouts);
        }
        public override void GraphicUpdateComplete()
        {
            m_Scrollbar.GraphicUpdateComplete();
        }
        public override void LayoutComplete()
        {
            m_Scrollbar.LayoutComplete();
        }
        public override void Rebuild(CanvasUpdate executing)
        {
            m_Scrollbar.Rebuild(executing);
            base.Rebuild(executing);
        }
    }
}
