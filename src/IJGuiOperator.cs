/*
 * Defines the services GUI code relies on: fonts, module prefabs by name, an icon config as JSON,
 * tween definitions as strings, synchronous and asynchronous asset loads that report through a
 * callback, and a fixed set of shared materials.
 */
using LitJson;
using System;
using UnityEngine;

namespace DorsaVel
{
    public interface IJGuiOperator
    {
        Font Font { get; }
        Font GetFont(string fontName);
        GameObject LoadGuiMoudle(string name);
        JsonData LoadIconConfig();
        string LoadTweener(string tweenName);
        void LoadAssetAsyn(string assetName, string assetPath,Type type, Action<string, object> call);
        void LoadAsset(string assetName, string assetPath, Type type, Action<string, object> call);
        Material GrayMaterial { get; }		
		Material SkeletonMaterial { get; }
		Material SkeletonGrayMaterial { get; }
		Material HoleMaterial { get; }
		Material HoleRectMaterial { get; }
		Material BlurMaterial { get; }
		Material DefaultTextureMaterial { get; }
    }
}
