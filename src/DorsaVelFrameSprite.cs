/*
 * Update shows the current entry once Time.time passes m_NextTime, schedules the next change by
 * that entry's time, and moves the index on. Set rebuilds the list with one shared interval, while
 * IsUpdating pauses cycling without resetting the position.
 */
using Spine;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorsaVel
{
    /// <summary>
    /// Cycles a DorsaVelImage on the same object through named sprites, each shown for its own
    /// time.
    /// </summary>
    public class DorsaVelFrameSprite : MonoBehaviour
    {
        [SerializeField]
        [Serializable]
        public struct FrameSprite
        {
            [SerializeField]
            public string spriteName;

            [SerializeField]
            public float time;
        }

        [NonSerialized]
        private int m_SpriteIndex = 0;

        [NonSerialized]
        private DorsaVelImage m_Image = null;

        /// <summary>
        /// Starting at 0 makes the first Update show the first frame straight away.
        /// </summary>
        [NonSerialized]
        private float m_NextTime = 0;

        [NonSerialized]
        private bool m_IsUpdating = true;

        [SerializeField]
        private FrameSprite[] m_Sprites = null;

        public FrameSprite[] Sprites
        {
            get
            {
                return m_Sprites;
            }

            set
            {
                m_Sprites = value;
            }
        }

        public DorsaVelImage Target
        {
            get
            {
                // The lookup result is cached; when no DorsaVelImage exists the field stays null
                // and the lookup is tried again next time.
                if (m_Image == null) m_Image = GetComponent<DorsaVelImage>();
                return m_Image;
            }
        }

        public bool IsUpdating
        {
            get
            {
                return m_IsUpdating;
            }

            set
            {
                m_IsUpdating = value;
            }
        }

        void Update()
        {
            if (m_IsUpdating)
            {
                if (Time.time > m_NextTime)
                {
                    if (m_Sprites != null && m_Sprites.Length != 0)
                    {
                        // Wraps at the end, also when the array was shortened past the index.
                        if (m_SpriteIndex >= m_Sprites.Length) m_SpriteIndex = 0;
                        FrameSprite sprite = m_Sprites[m_SpriteIndex];
                        // An entry with no name leaves m_NextTime unchanged, so the next Update
                        // moves on to the following entry at once.
                        if (!string.IsNullOrEmpty(sprite.spriteName))
                        {
                            Target.SpriteName = sprite.spriteName;
                            // A time of 0 or less makes the sprite change on the next frame.
                            m_NextTime = Time.time + sprite.time;
                        }

                        m_SpriteIndex += 1;
                    }
                }
            }
        }

        /// <summary>
        /// The index and timer are not reset, so the new list takes over when the current frame's
        /// time runs out, continuing from the current index or wrapping to the start.
        /// </summary>
        public void Set(string[] sprites, float spaceTime)
        {
            m_Sprites = new FrameSprite[sprites.Length];

            FrameSprite s;
            for (int i = 0; i < sprites.Length; i++)
            {
                s = new FrameSprite();
                s.spriteName = sprites[i];
                s.time = spaceTime;
                m_Sprites[i] = s;
            }
        }
    }
}
