/*
 * Adds two-finger pinch zoom and mouse-wheel zoom to ScrollRect, working only while CanPinch is
 * true. When the drag callbacks see a second touch, they start a pinch. The pinch records the
 * finger spread and the zoom, and it moves the content pivot under the touch midpoint so that
 * scaling centers there. OnPinch then sets a clamped target zoom. Update eases content.localScale
 * toward that target every frame and handles the wheel. Panning is blocked from the start of a
 * pinch until every finger lifts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DorsaVel
{
    public class GUIScrollRect : ScrollRect
	{
		private bool _canPinch = false;

		private float _defPinchZoom = 1f;
		private float _currentZoom = 1f;

		private bool _blockPan = false;
		private int _touchNum = 0;
		private bool _isPinching = false;

		private float _minZoom = 1f;
		private float _maxZoom = 10f;
		private float _zoomLerpSpeed = 10f;
		private float _mouseWheelSensitivity = 1f;

		private float _startPinchDist;
		private float _startPinchZoom;
		private Vector2 _startPinchScreenPosition;
		private Vector2 _startPinchCenterPosition;

		public bool CanPinch
		{
			get
			{
				return _canPinch;
			}
			set
			{
				_canPinch = value;
			}
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			if (_canPinch)
			{
				if (Input.touchCount > 1)
				{
					OnPinchStart();
				}
				else
				{
					base.OnBeginDrag(eventData);
				}
			}
			else
				base.OnBeginDrag(eventData);
		}

		void OnPinchStart()
		{
			Vector2 p1 = Input.touches[0].position;
			Vector2 p2 = Input.touches[1].position;

			// The finger spread at the start; OnPinch measures the same way for the ratio.
			_startPinchDist = Distance(p1, p2);
			_startPinchZoom = _currentZoom;

			_startPinchScreenPosition = (p1 + p2) / 2f;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(content, _startPinchScreenPosition, DorsaVelRoot.Inst.RootCanvas.WorldCamera, out _startPinchCenterPosition);

			// The local point is measured from the pivot. Adding pivot times size turns it into an
			// offset from the bottom-left corner, and dividing by size gives the new pivot. For
			// example, width 1000, pivot 0.5 and point 100 give a pivot of 0.6.
			Vector2 diff = content.pivot * content.rect.size;
			Vector2 pos = diff + _startPinchCenterPosition;
			SetPivot(content, new Vector2(pos.x / content.rect.width, pos.y / content.rect.height));

			_blockPan = true;
			_isPinching = true;
		}

		float Distance(Vector2 pos1, Vector2 pos2)
		{
			return Vector2.Distance(pos1, pos2);
		}

		void SetPivot(RectTransform rectTransform, Vector2 pivot)
		{
			if (rectTransform == null)
			{
				return;
			}

			Vector2 size = rectTransform.rect.size;
			Vector2 deltaPivot = rectTransform.pivot - pivot;
			// Shifts position by the pivot change times the x scale so the content stays put on
			// screen. For example, size 1000, a pivot moving from 0.5 to 0.7 and scale 2 move the
			// position 400 to the right.
			Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y) * rectTransform.localScale.x;
			rectTransform.pivot = pivot;
			rectTransform.localPosition -= deltaPosition;
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (_canPinch && Input.touchCount > 1)
			{
				// A finger that joins a drag starts the pinch here, as OnBeginDrag does for two.
				if (!_isPinching) OnPinchStart();
				_touchNum = Input.touchCount;
				OnPinch();
			}
			else if (Input.touchCount == 1 && _touchNum > 1)
			{
				// Back to one finger: the base drag restarts so panning resumes from the current
				// pointer position.
				_isPinching = false;
				_touchNum = Input.touchCount;
				base.OnBeginDrag(eventData);
			}
			else
			{
				base.OnDrag(eventData);
			}
		}

		public void SetPinch(float minZoom, float maxZoom, float zoomLerpSpeed)
		{
			_minZoom = minZoom;
			_maxZoom = maxZoom;
			_zoomLerpSpeed = zoomLerpSpeed;
		}

		public void SetZoom(float value)
		{
			// Only sets the target; Update eases toward it, and only while CanPinch is true.
			_currentZoom = value;
		}

		public void ResetZoom()
		{
			SetPivot(content, new Vector2(0.5f, 0.5f));
			_currentZoom = _defPinchZoom;
			content.localScale = Vector3.one * _currentZoom;
		}

		void OnPinch()
		{
			float scale = Distance(Input.touches[0].position, Input.touches[1].position);

			// Zoom follows the spread ratio, so a spread going from 200 to 300 pixels at a
			// starting zoom of 1.5 gives 2.25, which is then clamped.
			_currentZoom = scale / _startPinchDist * _startPinchZoom;
			_currentZoom = Mathf.Clamp(_currentZoom, _minZoom, _maxZoom);
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			_isPinching = false;

			base.OnEndDrag(eventData);
		}

		protected override void SetContentAnchoredPosition(Vector2 position)
		{
			if (_canPinch && (_isPinching || _blockPan))
			{
				return;
			}

			base.SetContentAnchoredPosition(position);
		}

		void Update()
		{
			if (!_canPinch)
				return;

			if (Input.touchCount == 0)
			{
				// Pan blocking ends only here, once all touches are lifted.
				_blockPan = false;
			}

			var zoomFactor = Input.GetAxis("Mouse ScrollWheel");
			if (Mathf.Abs(zoomFactor) > float.Epsilon)
			{
				// A wheel step of 0.1 at sensitivity 1 multiplies the zoom by 1.1, and the pivot
				// then moves under the cursor.
				_currentZoom *= (1 + zoomFactor * _mouseWheelSensitivity);
				_currentZoom = Mathf.Clamp(_currentZoom, _minZoom, _maxZoom);

				_startPinchScreenPosition = Input.mousePosition;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(content, _startPinchScreenPosition, DorsaVelRoot.Inst.RootCanvas.WorldCamera, out _startPinchCenterPosition);
				Vector2 diff = content.pivot * content.rect.size;
				Vector2 pos = diff + _startPinchCenterPosition;
				SetPivot(content, new Vector2(pos.x / content.rect.width, pos.y / content.rect.height));
			}

			if (Mathf.Abs(content.localScale.x - _currentZoom) > 0.001f)
			{
				// Each frame closes _zoomLerpSpeed times deltaTime of the remaining gap; for
				// example, 10 × 0.016 closes 16% of it.
				content.localScale = Vector3.Lerp(content.localScale, Vector3.one * _currentZoom, _zoomLerpSpeed * Time.deltaTime);
			}
		}
	}
}
