/*
 * A RawImage whose texture and material getters return null while no texture is assigned, and the
 * base values otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorsaVel
{
    public class GUITexture : RawImage
    {
        /// <summary>
        /// 主贴图
        /// </summary>
        public override Texture mainTexture
        {
            get
            {
                // A null texture returns before the base getter runs; materialForRendering below
                // does the same.
                if (texture == null)
                    return null;
                return base.mainTexture;
            }
        }

        /// <summary>
        /// 渲染贴图
        /// </summary>
        /// <value>The material for rendering.</value>
        public override Material materialForRendering
        {
            get
            {
                if (texture == null)
                    return null;
                return base.materialForRendering;
            }
        }
    }
}
