using UnityEngine;

namespace DorsaVel
{
    /// <summary>
    /// On the root canvas of the host's scene, beside its DorsaVelCanvas.
    /// </summary>
    public class DorsaVelRoot : MonoBehaviour
    {
        public static DorsaVelRoot Inst { get; private set; }

        void Awake()
        {
            Inst = this;
        }

        public DorsaVelCanvas RootCanvas
        {
            get { return GetComponent<DorsaVelCanvas>(); }
        }
        public Vector2 Size
        {
            get { return ((RectTransform)transform).rect.size; }
        }
        public Camera Camera
        {
            get { return RootCanvas._Canvas.worldCamera; }
        }
    }
}
