using UnityEngine.UI;
using UnityEngine;

namespace DorsaVel
{
    /// <summary>
    /// Widget wrapper around a serialized Slider, exposing its range, value and direction.
    /// </summary>
    public class DorsaVelSlider : DorsaVelImage
    {
        [SerializeField] Slider m_Slider;
        [SerializeField] DorsaVelImage m_FillWidget;
        internal Slider _Slider
        {
            get { return m_Slider; }
        }
        public DorsaVelImage FillWidget { get { return m_FillWidget; } }

        /// <summary>
        /// Callback executed when the value of the slider is changed.
        /// </summary>
        public Slider.SliderEvent OnValueChanged
        {
            get { return m_Slider.onValueChanged; }
            set { m_Slider.onValueChanged = value; }
        }

        /// <summary>
        /// The current normalized value (between 0 and 1)
        /// </summary>
        public float NormalizedValue
        {
            get { return m_Slider.normalizedValue; }
            set { m_Slider.normalizedValue = value; }
        }

        /// <summary>
        /// The current value of the slider.
        /// </summary>
        public virtual float Value
        {
            get { return m_Slider.value; }
            set { m_Slider.value = value; }
        }

        /// <summary>
        /// Force the Slider to be treated as if it only has whole values from MinValue to MaxValue.
        /// </summary>
        public bool WholeNumbers
        {
            get { return m_Slider.wholeNumbers; }
            set { m_Slider.wholeNumbers = value; }
        }

        /// <summary>
        /// The maximum value of the slider.
        /// </summary>
        public float MaxValue
        {
            get { return m_Slider.maxValue; }
            set { m_Slider.maxValue = value; }
        }

        /// <summary>
        /// The minimum value of the slider.
        /// </summary>
        public float MinValue
        {
            get { return m_Slider.minValue; }
            set { m_Slider.minValue = value; }
        }

        /// <summary>
        /// Direction of the slider.
        /// </summary>
        public Slider.Direction Direction
        {
            get { return m_Slider.direction; }
            set { m_Slider.direction = value; }
        }

        /// <summary>
        /// The RectTransform of the slider's handle.
        /// </summary>
        public RectTransform HandleRect
        {
            get { return m_Slider.handleRect; }
            set { m_Slider.handleRect = value; }
        }

        /// <summary>
        /// Set the direction of this slider, optionally changing the layout as well.
        /// </summary>
        /// <param name="direction">The direction of the slider, optionally changing the layout as well.</param>
        /// <param name="includeRectLayouts">Should the rect layout data be updated as well</param>
        public void SetDirection(Slider.Direction direction, bool includeRectLayouts)
        {
            m_Slider.SetDirection(direction, includeRectLayouts);
        }
        public override void GraphicUpdateComplete()
        {
            m_Slider.GraphicUpdateComplete();
        }
        public override void LayoutComplete()
        {
            m_Slider.LayoutComplete();
        }
        /// <summary>
        /// The base image rebuilds before the slider.
        /// </summary>
        public override void Rebuild(CanvasUpdate executing)
        {
            base.Rebuild(executing);
            m_Slider.Rebuild(executing);
        }
    }
}
