using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DorsaVel
{
    /// <summary>
    /// On a nested scroll view: a drag that runs more along the axis that the view does not scroll
    /// goes to the parent view, from begin through end.
    /// </summary>
    public class ScrollViewItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [NonSerialized]
        private DorsaVelScrollView m_View;
        [NonSerialized]
        private DorsaVelScrollView m_ParentView;
        [NonSerialized]
        private bool m_ToParent;

        /// <summary>
        /// A view registered with itself hands on nothing; a second call reuses the component.
        /// </summary>
        public static void Add(DorsaVelScrollView view, DorsaVelScrollView parentView)
        {
            if (view == parentView) return;
            GameObject obj = view._ScrollView.gameObject;
            ScrollViewItem item = obj.GetComponent<ScrollViewItem>();
            if (item == null) item = obj.AddComponent<ScrollViewItem>();
            item.m_View = view;
            item.m_ParentView = parentView;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            bool alongX = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
            m_ToParent = alongX ? !m_View.Horizontal : !m_View.Vertical;
            if (m_ToParent) m_ParentView._ScrollView.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_ToParent) m_ParentView._ScrollView.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_ToParent) m_ParentView._ScrollView.OnEndDrag(eventData);
            m_ToParent = false;
        }
    }
}
