/*
 * Tests DorsaVelScrollView against the GUIScrollRect it wraps. The view is built by hand and its
 * scroll rect is set through a private field. Touches and drags are fed in the order the event
 * system would send them. The cases cover forwarded settings and panning, two-finger pinch zoom
 * about the fingers' midpoint, wheel zoom about the pointer, and nested views splitting drags by
 * axis. Zoom eases over frames, which is why the scale is checked only after RunFrames.
 */
using DorsaVelExample;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace DorsaVel.Tests
{
    /// <summary>
    /// The root's centre is at screen (640, 360); a view and its 400 x 400 content sit there.
    /// </summary>
    public class ScrollViewTests : HostTest
    {
        /// <summary>
        /// Creates the view under the parent, or under the root when the parent is null, with a 400
        /// x 400 content; the view's private m_ScrollRect field is set by reflection.
        /// </summary>
        private DorsaVelScrollView View(Transform parent, out RectTransform content)
        {
            DorsaVelScrollView view = Element<DorsaVelScrollView, Image>(parent);
            GUIScrollRect scrollRect = view.CachedObj.AddComponent<GUIScrollRect>();
            Engine.SetField(view, "m_ScrollRect", scrollRect);
            content = (RectTransform)ExampleHost.NewObject("Content", view.CachedTran).transform;
            content.sizeDelta = new Vector2(400, 400);
            scrollRect.content = content;
            return view;
        }

        /// <summary>
        /// Replaces all current touches with one touch per x value, all at screen y 360, the root's
        /// centre line.
        /// </summary>
        private static void Touch(params float[] xs)
        {
            Input.touches = new Touch[xs.Length];
            for (int i = 0; i < xs.Length; i++) Input.touches[i].position = new Vector2(xs[i], 360);
        }

        /// <summary>
        /// Sends a drag to the view's handlers as the event system does: begin with the first
        /// move, then each move, then end.
        /// </summary>
        private static void Drag(DorsaVelScrollView view, params Vector2[] moves)
        {
            // A ScrollViewItem is present only on views that a parent has wired to hand drags
            // over; otherwise only the scroll rect gets the events.
            ScrollViewItem item = view.CachedObj.GetComponent<ScrollViewItem>();
            GUIScrollRect scrollRect = view.CachedObj.GetComponent<GUIScrollRect>();
            if (item != null) item.OnBeginDrag(new PointerEventData { delta = moves[0] });
            scrollRect.OnBeginDrag(new PointerEventData { delta = moves[0] });
            foreach (Vector2 move in moves)
            {
                if (item != null) item.OnDrag(new PointerEventData { delta = move });
                scrollRect.OnDrag(new PointerEventData { delta = move });
            }
            if (item != null) item.OnEndDrag(new PointerEventData());
            scrollRect.OnEndDrag(new PointerEventData());
        }

        [Fact]
        public void ScrollViewForwardsSettingsWiresScrollbarsAndPans()
        {
            RectTransform content;
            DorsaVelScrollView view = View(null, out content);
            GUIScrollRect scrollRect = view.CachedObj.GetComponent<GUIScrollRect>();
            view.Elasticity = 0.3f;
            view.MovementType = ScrollRect.MovementType.Clamped;
            view.VerticalNormalizedPosition = 0.25f;
            view.Velocity = new Vector2(5, 5);
            // StopMovement is expected to clear the velocity set just before it.
            view.StopMovement();
            Assert.Equal((0.3f, ScrollRect.MovementType.Clamped, 0.25f, Vector2.zero),
                (scrollRect.elasticity, scrollRect.movementType, scrollRect.normalizedPosition.y, scrollRect.velocity));
            Assert.Equal(-1, view.MinWidth);

            DorsaVelScrollbar scrollbar = Element<DorsaVelScrollbar, Image>();
            Scrollbar bar = scrollbar.CachedObj.AddComponent<Scrollbar>();
            Engine.SetField(scrollbar, "m_Scrollbar", bar);
            view.VerticalScrollbarWidget = scrollbar;
            Assert.Same(bar, scrollRect.verticalScrollbar);

            // With vertical scrolling off, a drag of (30, 40) moves the content by (30, 0) only.
            view.Vertical = false;
            Drag(view, new Vector2(30, 40));
            Assert.Equal(new Vector2(30, 0), content.anchoredPosition);
        }

        [Fact]
        public void PinchMovesThePivotUnderTheFingersAndZoomsByTheirSpread()
        {
            RectTransform content;
            DorsaVelScrollView view = View(null, out content);
            view.CanPinch(true);
            view.SetPinch(1, 4, 10);
            // The two fingers are 40 apart, and their midpoint at x 720 is 80 right of the centre.
            Touch(700, 740);
            Drag(view, Vector2.zero);
            // 80 of the content's 400 width moves the pivot from 0.5 to 0.7. The anchored position
            // moves by the same 80, so the content does not jump on screen.
            Assert.Equal(0.7f, content.pivot.x, 4);
            Assert.Equal(80, content.anchoredPosition.x, 3);

            GUIScrollRect scrollRect = view.CachedObj.GetComponent<GUIScrollRect>();
            scrollRect.OnBeginDrag(new PointerEventData());
            // The spread goes 40, then 60, then 80. Scale is expected to follow spread over
            // starting spread, so 80 / 40 gives 2, within the bounds of 1 and 4 set above.
            Touch(690, 750);
            scrollRect.OnDrag(new PointerEventData());
            RunFrames(3);
            Touch(680, 760);
            scrollRect.OnDrag(new PointerEventData());
            RunFrames(3);
            Assert.Equal(2, content.localScale.x, 3);

            // SetZoom eases to the new scale over frames; ResetZoom puts the pivot back at the
            // centre and the scale at 1.
            view.SetZoom(3);
            RunFrames(3);
            Assert.Equal(3, content.localScale.x, 3);
            view.ResetZoom();
            Assert.Equal((new Vector2(0.5f, 0.5f), 1f), (content.pivot, content.localScale.x));
        }

        [Fact]
        public void PinchIsClampedToItsBounds()
        {
            RectTransform content;
            DorsaVelScrollView view = View(null, out content);
            GUIScrollRect scrollRect = view.CachedObj.GetComponent<GUIScrollRect>();
            view.CanPinch(true);
            view.SetPinch(0.5f, 3, 10);
            // The spread starts at 100. It grows to 1000, a tenfold rise that is clamped to the
            // maximum of 3, then shrinks to 10, a tenth that is clamped to the minimum of 0.5.
            Touch(590, 690);
            scrollRect.OnBeginDrag(new PointerEventData());
            Touch(140, 1140);
            scrollRect.OnDrag(new PointerEventData());
            RunFrames(3);
            Assert.Equal(3, content.localScale.x, 3);

            Touch(590, 690);
            scrollRect.OnBeginDrag(new PointerEventData());
            Touch(635, 645);
            scrollRect.OnDrag(new PointerEventData());
            RunFrames(3);
            Assert.Equal(0.5f, content.localScale.x, 3);
        }

        [Fact]
        public void PanningIsHeldWhilePinchingAndFreeOnceTheFingersLift()
        {
            RectTransform content;
            DorsaVelScrollView view = View(null, out content);
            GUIScrollRect scrollRect = view.CachedObj.GetComponent<GUIScrollRect>();
            view.CanPinch(true);
            Touch(590, 690);
            scrollRect.OnBeginDrag(new PointerEventData());
            scrollRect.OnDrag(new PointerEventData());
            // One finger is left after a pinch, but its drags must not pan while the pinch is
            // still held.
            Touch(590);
            scrollRect.OnDrag(new PointerEventData { delta = new Vector2(10, 0) });
            scrollRect.OnDrag(new PointerEventData { delta = new Vector2(10, 0) });
            scrollRect.OnEndDrag(new PointerEventData());
            Assert.Equal(Vector2.zero, content.anchoredPosition);

            // Panning works again only after every finger has lifted and a frame has run.
            Touch();
            RunFrames(1);
            Touch(590);
            Drag(view, new Vector2(10, 0));
            Assert.Equal(new Vector2(10, 0), content.anchoredPosition);
        }

        [Fact]
        public void ASecondFingerJoiningADragStartsThePinchFromItsSpread()
        {
            RectTransform content;
            DorsaVelScrollView view = View(null, out content);
            GUIScrollRect scrollRect = view.CachedObj.GetComponent<GUIScrollRect>();
            view.CanPinch(true);
            // The drag starts with one finger; the second finger's arrival is expected to set the
            // starting spread at 100.
            Touch(590);
            scrollRect.OnBeginDrag(new PointerEventData());
            scrollRect.OnDrag(new PointerEventData());
            Touch(590, 690);
            scrollRect.OnDrag(new PointerEventData());
            Vector2 held = content.anchoredPosition;
            // A spread of 200 over the starting 100 gives scale 2.
            Touch(540, 740);
            scrollRect.OnDrag(new PointerEventData());
            RunFrames(3);
            Assert.Equal(2, content.localScale.x, 3);

            // Dropping to one finger mid-drag holds the content where the pinch left it.
            Touch(540);
            scrollRect.OnDrag(new PointerEventData { delta = new Vector2(10, 0) });
            Assert.Equal(held, content.anchoredPosition);
            // Two fingers again, now 50 apart: this becomes the new starting spread. Reaching 100
            // doubles the current scale of 2, giving 4.
            Touch(590, 640);
            scrollRect.OnDrag(new PointerEventData());
            Touch(565, 665);
            scrollRect.OnDrag(new PointerEventData());
            RunFrames(3);
            Assert.Equal(4, content.localScale.x, 3);
        }

        [Fact]
        public void WheelStepZoomsAroundThePointer()
        {
            RectTransform content;
            DorsaVelScrollView view = View(null, out content);
            view.CanPinch(true);
            // The pointer is 100 right of the centre, which moves the pivot by 100 / 400 to 0.75;
            // a wheel step of 0.1 gives scale 1.1.
            Input.mousePosition = new Vector3(740, 360);
            Input.SetMouseWheel(0.1f);
            RunFrames(3);
            Assert.Equal(1.1f, content.localScale.x, 3);
            Assert.Equal(0.75f, content.pivot.x, 4);
        }

        [Fact]
        public void NestedViewHandsCrossAxisDragsToItsParentAndKeepsItsOwn()
        {
            RectTransform outerContent;
            RectTransform innerContent;
            DorsaVelScrollView outer = View(null, out outerContent);
            DorsaVelScrollView inner = View(outerContent, out innerContent);
            // The outer view scrolls only vertically and the inner view only horizontally.
            outer.Horizontal = false;
            inner.Vertical = false;
            outer.RefreshChildDragToView();
            // Calling it twice must still leave exactly one ScrollViewItem, on the inner view and
            // not on the outer one.
            outer.RefreshChildDragToView();
            Assert.Null(outer.CachedObj.GetComponent<ScrollViewItem>());
            Assert.Single(inner.CachedObj.GetComponentsInChildren<ScrollViewItem>(true));

            // This drag is mostly vertical, so the outer content takes y 30 + 20 = 50.
            Drag(inner, new Vector2(2, 30), new Vector2(0, 20));
            Assert.Equal(new Vector2(0, 50), outerContent.anchoredPosition);
            // This drag is mostly horizontal, so it stays with the inner view. Its x, 32, adds up
            // the x moves of both drags (2 and 30), and the outer content is unchanged.
            Drag(inner, new Vector2(30, 2));
            Assert.Equal((new Vector2(0, 50), new Vector2(32, 0)), (outerContent.anchoredPosition, innerContent.anchoredPosition));
        }
    }
}
