using System;
using UnityEngine;

namespace DorsaVel
{
    /// <summary>
    /// Base of every DorsaVel element: caches its RectTransform and GameObject on Awake and holds
    /// the sizing, destroy and module hooks that the elements override.
    /// </summary>
    public class DorsaVelRect : MonoBehaviour
    {
        [NonSerialized]
        private RectTransform m_CachedTran;
        [NonSerialized]
        protected GameObject m_CachedObj;

        void Awake()
        {
            m_CachedTran = (RectTransform)transform;
            m_CachedObj = gameObject;
        }

        public RectTransform CachedTran
        {
            get { return m_CachedTran; }
        }
        public GameObject CachedObj
        {
            get { return m_CachedObj; }
        }
        public string Name
        {
            get { return m_CachedObj.name; }
        }
        public Vector2 SizeDelta
        {
            get { return m_CachedTran.sizeDelta; }
            set { m_CachedTran.sizeDelta = value; }
        }

        /// <summary>
        /// Stretches the rect over its parent, addSize larger in width and in height.
        /// </summary>
        public virtual void SetFullSize(int addSize = 0)
        {
            m_CachedTran.anchorMin = Vector2.zero;
            m_CachedTran.anchorMax = Vector2.one;
            m_CachedTran.anchoredPosition = Vector2.zero;
            m_CachedTran.sizeDelta = new Vector2(addSize, addSize);
        }

        /// <summary>
        /// A plain rect has no content to take a size from, so it keeps its size.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }

        public virtual void DestroyChildren()
        {
            for (int i = m_CachedTran.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(m_CachedTran.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// A plain rect has no graphic: it takes no raycasts and has nothing to redraw.
        /// </summary>
        public virtual bool RaycastTarget
        {
            get { return false; }
            set { }
        }
        public virtual void SetAllDirty()
        {
        }

        internal virtual bool IsCanvas
        {
            get { return false; }
        }

        /// <summary>
        /// Module hooks, called on every element of a module by DorsaVelManager.
        /// </summary>
        internal virtual void OnToMoudleEditor()
        {
        }
        internal virtual void OnToMoudleResources()
        {
        }
        internal virtual void OnMoudleInit()
        {
        }
    }
}
