using System;
using System.Collections.Generic;
using DorsaVel;
using LitJson;
using UnityEngine;

namespace DorsaVelExample
{
    /// <summary>
    /// The host's part, as a game plays it: its IJGuiOperator, the scene with the root canvas, and
    /// objects laid out as a loaded layout holds them. Assets load later, when the host answers.
    /// </summary>
    public class ExampleHost : IJGuiOperator
    {
        public readonly Dictionary<string, Font> Fonts = new Dictionary<string, Font>();
        public readonly Dictionary<string, GameObject> Moudles = new Dictionary<string, GameObject>();
        public readonly Dictionary<string, UnityEngine.Object> Assets = new Dictionary<string, UnityEngine.Object>();
        private readonly List<Action> m_Pending = new List<Action>();

        public Font Font { get { return GetFont(DorsaVelManager.DefaultFontName); } }
        public Material GrayMaterial { get; } = new Material { name = "Gray" };
        public Material SkeletonMaterial { get; } = new Material { name = "Skeleton" };
        public Material SkeletonGrayMaterial { get; } = new Material { name = "SkeletonGray" };
        public Material HoleMaterial { get; } = new Material { name = "Hole" };
        public Material HoleRectMaterial { get; } = new Material { name = "HoleRect" };
        public Material BlurMaterial { get; } = new Material { name = "Blur" };
        public Material DefaultTextureMaterial { get; } = new Material { name = "DefaultTexture" };

        public Font GetFont(string fontName)
        {
            Font font;
            Fonts.TryGetValue(fontName, out font);
            return font;
        }

        public GameObject LoadGuiMoudle(string name)
        {
            return Moudles[name];
        }

        public JsonData LoadIconConfig()
        {
            return JsonMapper.ToObject("{\"coin\":\"coin_0\"}");
        }

        /// <summary>
        /// This host has no tweens by name.
        /// </summary>
        public string LoadTweener(string tweenName)
        {
            return null;
        }

        public void LoadAssetAsyn(string assetName, string assetPath, Type type, Action<string, object> call)
        {
            m_Pending.Add(() => LoadAsset(assetName, assetPath, type, call));
        }

        public void LoadAsset(string assetName, string assetPath, Type type, Action<string, object> call)
        {
            UnityEngine.Object asset;
            Assets.TryGetValue(assetName, out asset);
            call(assetName, type.IsInstanceOfType(asset) ? asset : null);
        }

        /// <summary>
        /// Answers the asynchronous loads asked for so far.
        /// </summary>
        public void AnswerPending()
        {
            Action[] pending = m_Pending.ToArray();
            m_Pending.Clear();
            foreach (Action answer in pending) answer();
        }

        /// <summary>
        /// The scene that the engine would load: a 1280 x 720 root canvas with its DorsaVelRoot,
        /// its centre at the middle of the screen.
        /// </summary>
        public static DorsaVelRoot CreateScene()
        {
            DorsaVelCanvas canvas = NewElement<DorsaVelCanvas, Canvas>("UIRoot", null);
            canvas.SizeDelta = new Vector2(1280, 720);
            canvas.CachedTran.localPosition = new Vector3(640, 360);
            canvas.WorldCamera = NewObject("UICamera", null).AddComponent<Camera>();
            return canvas.CachedObj.AddComponent<DorsaVelRoot>();
        }

        public static GameObject NewObject(string name, Transform parent)
        {
            var obj = new GameObject(name);
            obj.transform.SetParent(parent, false);
            return obj;
        }

        /// <summary>
        /// An element on a new object with its Unity component in m_Widget.
        /// </summary>
        public static T NewElement<T, TWidget>(string name, Transform parent) where T : DorsaVelRect, new() where TWidget : Component, new()
        {
            GameObject obj = NewObject(name, parent);
            TWidget widget = obj.AddComponent<TWidget>();
            T element = obj.AddComponent<T>();
            Engine.SetField(element, "m_Widget", widget);
            return element;
        }
    }
}
