/*
 * Wraps a GUIScrollRect and the widgets around it (viewport image, mask, content rect and two
 * scrollbar wrappers) as one DorsaVelImage widget, so callers drive scrolling, pinch zoom and
 * layout through a single object. Almost every member forwards straight to m_ScrollRect, so that
 * field must be assigned in the Inspector before any of them runs. The scrollbar setters keep the
 * scroll rect's own Scrollbar reference and the wrapper field pointing at the same scrollbar.
 * During a canvas rebuild the base image rebuilds first, then the scroll rect.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace DorsaVel
{
    public class DorsaVelScrollView : DorsaVelImage
    {
        [SerializeField] GUIScrollRect m_ScrollRect;
        [SerializeField] DorsaVelImage m_ViewportWidget;
        [SerializeField] RectMask2D m_Mask;
        [SerializeField] DorsaVelRect m_ContentWidget;
        [SerializeField] DorsaVelScrollbar m_HorizontalScrollbarWidget;
        [SerializeField] DorsaVelScrollbar m_VerticalScrollbarWidget;
        internal GUIScrollRect _ScrollView
        {
            get { return m_ScrollRect; } }
        public DorsaVelImage ViewportWidget { get { return m_ViewportWidget; } }
        public RectMask2D Mask { get { return m_Mask; } }
        public DorsaVelRect ContentWidget { get { return m_ContentWidget; } }
        public DorsaVelScrollbar HorizontalScrollbarWidget
        {
            get { return m_HorizontalScrollbarWidget; }
            // The scroll rect gets the raw Scrollbar before the wrapper is stored; a null value
            // throws while reading value._Scrollbar, before either field changes.
            set { m_ScrollRect.horizontalScrollbar = value._Scrollbar; m_HorizontalScrollbarWidget = value; }
        }
        public DorsaVelScrollbar VerticalScrollbarWidget
        {
            get { return m_VerticalScrollbarWidget; }
            set { m_ScrollRect.verticalScrollbar = value._Scrollbar; m_VerticalScrollbarWidget = value; }
        }
        /// <summary>
        /// Finds every DorsaVelScrollView under CachedObj, inactive ones included because of the
        /// true argument, and registers each against this view through ScrollViewItem.Add.
        /// GetComponentsInChildren also searches the object itself. With no matches the loop adds
        /// nothing.
        /// </summary>
        public void RefreshChildDragToView()
        {
            var views = CachedObj.GetComponentsInChildren<DorsaVelScrollView>(true);
            if (views != null)
            {
                foreach (var view in views)
                {
                    ScrollViewItem.Add(view,this);
                }
            }
        }

        /// <summary>
        /// The pinch and zoom calls pass their arguments unchanged to GUIScrollRect; zoom limits
        /// and lerp speed are interpreted there, not here.
        /// </summary>
        public void CanPinch(bool canPinch)
        {
            m_ScrollRect.CanPinch = canPinch;
        }
        public void SetZoom(float value)
        {
            m_ScrollRect.SetZoom(value);
        }
        public void SetPinch(float minZoom,float maxZoom,float zoomLerpSpeed)
        {
            m_ScrollRect.SetPinch(minZoom,maxZoom,zoomLerpSpeed);
        }
        public void ResetZoom()
        {
            m_ScrollRect.ResetZoom();
        }
        /// <summary>
        /// These properties hold no copy of their own: each get and set goes to the scroll rect, so
        /// a change made here or on the component is seen by both.
        /// </summary>
        public float Elasticity{
		get { return m_ScrollRect.elasticity; }
		set { m_ScrollRect.elasticity = value; }
    }
        public bool Inertia{
		get { return m_ScrollRect.inertia; }
		set { m_ScrollRect.inertia = value; }
    }
        public float DecelerationRate{
		get { return m_ScrollRect.decelerationRate; }
		set { m_ScrollRect.decelerationRate = value; }
    }
        public float ScrollSensitivity{
		get { return m_ScrollRect.scrollSensitivity; }
		set { m_ScrollRect.scrollSensitivity = value; }
    }
        public ScrollRect.ScrollbarVisibility HorizontalScrollbarVisibility{
		get { return m_ScrollRect.horizontalScrollbarVisibility; }
		set { m_ScrollRect.horizontalScrollbarVisibility = value; }
    }
        public ScrollRect.ScrollbarVisibility VerticalScrollbarVisibility{
		get { return m_ScrollRect.verticalScrollbarVisibility; }
		set { m_ScrollRect.verticalScrollbarVisibility = value; }
    }
        public float HorizontalScrollbarSpacing{
		get { return m_ScrollRect.horizontalScrollbarSpacing; }
		set { m_ScrollRect.horizontalScrollbarSpacing = value; }
    }
        public float VerticalScrollbarSpacing{
		get { return m_ScrollRect.verticalScrollbarSpacing; }
		set { m_ScrollRect.verticalScrollbarSpacing = value; }
    }
        public Vector2 Velocity{
		get { return m_ScrollRect.velocity; }
		set { m_ScrollRect.velocity = value; }
    }
        public ScrollRect.MovementType MovementType{
		get { return m_ScrollRect.movementType; }
		set { m_ScrollRect.movementType = value; }
    }
        /// <summary>
        /// Unity's normalized scroll position runs from 0 to 1 on each axis, with (0,0) at the
        /// bottom left of the content; setting it moves the content at once.
        /// </summary>
        public Vector2 NormalizedPosition{
		get { return m_ScrollRect.normalizedPosition; }
		set { m_ScrollRect.normalizedPosition = value; }
    }
        public float HorizontalNormalizedPosition{
		get { return m_ScrollRect.horizontalNormalizedPosition; }
		set { m_ScrollRect.horizontalNormalizedPosition = value; }
    }
        public float VerticalNormalizedPosition{
		get { return m_ScrollRect.verticalNormalizedPosition; }
		set { m_ScrollRect.verticalNormalizedPosition = value; }
    }
        /// <summary>
        /// The layout overrides report the scroll rect's values instead of the image's, so a parent
        /// layout group sizes this widget the way it would size the scroll rect.
        /// </summary>
        public override float MinWidth{
		get { return m_ScrollRect.minWidth; }
    }
        public override float PreferredWidth{
		get { return m_ScrollRect.preferredWidth; }
    }
        public override float FlexibleWidth{
		get { return m_ScrollRect.flexibleWidth; }
    }
        public override float MinHeight{
		get { return m_ScrollRect.minHeight; }
    }
        public override float PreferredHeight{
		get { return m_ScrollRect.preferredHeight; }
    }
        public override float FlexibleHeight{
		get { return m_ScrollRect.flexibleHeight; }
    }
        public override int LayoutPriority{
		get { return m_ScrollRect.layoutPriority; }
    }
        /// <summary>
        /// Assigning this replaces the whole event object and drops listeners added before; call
        /// AddListener on the getter to keep them.
        /// </summary>
        public ScrollRect.ScrollRectEvent OnValueChanged{
		get { return m_ScrollRect.onValueChanged; }
		set { m_ScrollRect.onValueChanged = value; }
    }
        public bool Vertical{
		get { return m_ScrollRect.vertical; }
		set { m_ScrollRect.vertical = value; }
    }
        public bool Horizontal{
		get { return m_ScrollRect.horizontal; }
		set { m_ScrollRect.horizontal = value; }
    }
        public override void CalculateLayoutInputHorizontal() {
		m_ScrollRect.CalculateLayoutInputHorizontal();
	}
        public override void CalculateLayoutInputVertical() {
		m_ScrollRect.CalculateLayoutInputVertical();
	}
        public override void GraphicUpdateComplete() {
		m_ScrollRect.GraphicUpdateComplete();
	}
        public bool IsActive() {
		return m_ScrollRect.IsActive();
	}
        public override void LayoutComplete() {
		m_ScrollRect.LayoutComplete();
	}
        /// <summary>
        /// The base image rebuilds for this phase before the scroll rect; DorsaVelScrollbar runs
        /// the same two steps in the opposite order.
        /// </summary>
        public override  void Rebuild(CanvasUpdate executing) {
		base.Rebuild(executing);
                m_ScrollRect.Rebuild(executing);
	}
        public virtual void SetLayoutHorizontal() {
		m_ScrollRect.SetLayoutHorizontal();
	}
        public virtual void SetLayoutVertical() {
		m_ScrollRect.SetLayoutVertical();
	}
        /// <summary>
        /// Forwards to the scroll rect to halt inertial movement at the current position.
        /// </summary>
        public void StopMovement() {
		m_ScrollRect.StopMovement();
	}
    }
}
