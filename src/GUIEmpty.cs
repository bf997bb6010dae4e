using UnityEngine;
using UnityEngine.UI;

namespace DorsaVel
{
    /// <summary>
    /// Graphic that takes raycasts and draws nothing: it has no material to render with.
    /// </summary>
    public class GUIEmpty : MaskableGraphic
    {
        public override Material materialForRendering
        {
            get { return null; }
        }
    }
}
