using UnityEngine;

namespace DorsaVel
{
    /// <summary>
    /// Holds the host's IJGuiOperator and the calls shared by the elements: fonts, skeleton
    /// materials, parenting, and loading and saving modules (layouts).
    /// </summary>
    public static class DorsaVelManager
    {
        public const string DefaultFontName = "Arial";

        private static IJGuiOperator s_Operator;

        /// <summary>
        /// Called once by the host at its start.
        /// </summary>
        public static void Init(IJGuiOperator guiOperator)
        {
            s_Operator = guiOperator;
        }

        internal static IJGuiOperator Operator
        {
            get { return s_Operator; }
        }

        public static Font GetFont(string fontName)
        {
            return s_Operator.GetFont(fontName);
        }

        public static Material SkeletonMaterial
        {
            get { return s_Operator.SkeletonMaterial; }
        }

        public static Material SkeletonGrayMaterial
        {
            get { return s_Operator.SkeletonGrayMaterial; }
        }

        public static void ChangeParent(Transform child, Transform parent)
        {
            child.SetParent(parent, false);
        }

        /// <summary>
        /// The transform itself first, then up its parents.
        /// </summary>
        public static T GetComponentInParent<T>(Transform tran) where T : Component
        {
            for (Transform t = tran; t != null; t = t.parent)
            {
                T comp = t.GetComponent<T>();
                if (comp != null) return comp;
            }
            return null;
        }

        /// <summary>
        /// Loads a module through the host and inits every element in it, inactive ones too.
        /// </summary>
        public static GameObject LoadMoudle(string moudleName)
        {
            GameObject moudle = s_Operator.LoadGuiMoudle(moudleName);
            foreach (DorsaVelRect rect in moudle.GetComponentsInChildren<DorsaVelRect>(true)) rect.OnMoudleInit();
            return moudle;
        }

        /// <summary>
        /// Readies a module for saving: fonts kept by name, dynamic texts emptied, textures and
        /// hosted objects dropped.
        /// </summary>
        public static void ToMoudleResources(GameObject moudle)
        {
            foreach (DorsaVelRect rect in moudle.GetComponentsInChildren<DorsaVelRect>(true)) rect.OnToMoudleResources();
        }

        public static void ToMoudleEditor(GameObject moudle)
        {
            foreach (DorsaVelRect rect in moudle.GetComponentsInChildren<DorsaVelRect>(true)) rect.OnToMoudleEditor();
        }
    }
}
