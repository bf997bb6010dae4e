/*
 * Most members pass straight through to the serialized m_Widget Canvas, so it must be assigned
 * before they are used. On top of that, sizing differs between play mode and the editor, a
 * CanvasGroup can be added or removed on demand, and WorldCamera falls back to the root camera.
 * DorsaVelActor reads SortingLayerName and SortingOrder from its nearest ancestor of this type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace DorsaVel
{
	/// <summary>
	/// Wraps a Unity Canvas so UI code can set sorting and rendering options through the DorsaVel
	/// element API.
	/// </summary>
	public class DorsaVelCanvas : DorsaVelRect
    {
		[SerializeField]
		private Canvas m_Widget;
		internal Canvas _Canvas {
			get {
				return m_Widget;
			}
		}

		public override void SetNativeSize()
		{
			SetFullSize(0);
		}

		/// <summary>
		/// DestroyImmediate removes the group at once, in edit mode as well as play mode.
		/// </summary>
		public void DelCanvasGroup()
		{
			CanvasGroup canvasgroup = CachedObj.GetComponent<CanvasGroup>();
			if (canvasgroup != null)
			{
				UnityEngine.Object.DestroyImmediate(canvasgroup);
			}
		}
		/// <summary>
		/// At most one CanvasGroup is kept; an existing one is returned instead of adding another.
		/// </summary>
		public UnityEngine.CanvasGroup AddCanvasGroup()
		{
			CanvasGroup canvasgroup = CachedObj.GetComponent<CanvasGroup>();
			if (canvasgroup == null)
			{
				canvasgroup = CachedObj.AddComponent<CanvasGroup>();
			}
			return canvasgroup;
		}
		/// <summary>
		/// addSize is ignored. In play mode the base method always gets 2; in the editor the size
		/// is copied from DorsaVelRoot.
		/// </summary>
		public override void SetFullSize(int addSize = 0)
		{
			if (Application.isPlaying)
			{
				base.SetFullSize(2);
			}
			else
			{
				SizeDelta = DorsaVelRoot.Inst.Size;
			}
		}
		internal override bool IsCanvas {
			get {
				return true;
			}
		}

		public AdditionalCanvasShaderChannels AdditionalShaderChannels {
			get {
				return m_Widget.additionalShaderChannels;
			}
			set {
				m_Widget.additionalShaderChannels = value;
			}
		}
		public int CachedSortingLayerValue {
			get {
				return m_Widget.cachedSortingLayerValue;
			}
		}
		public float NormalizedSortingGridSize {
			get {
				return m_Widget.normalizedSortingGridSize;
			}
			set {
				m_Widget.normalizedSortingGridSize = value;
			}
		}
		public bool OverridePixelPerfect {
			get {
				return m_Widget.overridePixelPerfect;
			}
			set {
				m_Widget.overridePixelPerfect = value;
			}
		}
		public bool OverrideSorting {
			get {
				return m_Widget.overrideSorting;
			}
			set {
				m_Widget.overrideSorting = value;
			}
		}
		public bool PixelPerfect {
			get {
				return m_Widget.pixelPerfect;
			}
			set {
				m_Widget.pixelPerfect = value;
			}
		}
		public Rect PixelRect {
			get {
				return m_Widget.pixelRect;
			}
		}
		public float PlaneDistance {
			get {
				return m_Widget.planeDistance;
			}
			set {
				m_Widget.planeDistance = value;
			}
		}
		public float ReferencePixelsPerUnit {
			get {
				return m_Widget.referencePixelsPerUnit;
			}
			set {
				m_Widget.referencePixelsPerUnit = value;
			}
		}
		public RenderMode RenderMode {
			get {
				return m_Widget.renderMode;
			}
			set {
				m_Widget.renderMode = value;
			}
		}
		public int RenderOrder {
			get {
				return m_Widget.renderOrder;
			}
		}

		/// <summary>
		/// Every instance returns the root's canvas, not its own nearest parent canvas.
		/// </summary>
		public DorsaVelCanvas RootCanvas {
			get {
				return DorsaVelRoot.Inst.RootCanvas;
			}
		}
		public float ScaleFactor {
			get {
				return m_Widget.scaleFactor;
			}
			set {
				m_Widget.scaleFactor = value;
			}
		}
		public int SortingLayerID {
			get {
				return m_Widget.sortingLayerID;
			}
			set {
				m_Widget.sortingLayerID = value;
			}
		}
		public string SortingLayerName {
			get {
				return m_Widget.sortingLayerName;
			}
			set {
				m_Widget.sortingLayerName = value;
			}
		}
		public int SortingOrder {
			get {
				return m_Widget.sortingOrder;
			}
			set {
				m_Widget.sortingOrder = value;
			}
		}
		public int TargetDisplay {
			get {
				return m_Widget.targetDisplay;
			}
			set {
				m_Widget.targetDisplay = value;
			}
		}
		public Camera WorldCamera {
			get {
				// Only world-space canvases report their own camera; the others report the root
				// camera. A value set on a canvas of another render mode is therefore not read
				// back.
				if (m_Widget.renderMode == RenderMode.WorldSpace)
				{
					return m_Widget.worldCamera;
				}
				return DorsaVelRoot.Inst.Camera;
			}
			set {
				m_Widget.worldCamera = value;
			}
		}
		public static void ForceUpdateCanvases()
		{
			Canvas.ForceUpdateCanvases();
		}
		public static Material GetDefaultCanvasMaterial()
		{
			return Canvas.GetDefaultCanvasMaterial();
		}
		public static Material GetETC1SupportedCanvasMaterial()
		{
			return Canvas.GetETC1SupportedCanvasMaterial();
		}
	}
}
