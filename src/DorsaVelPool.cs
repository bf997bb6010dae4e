using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorsaVel
{
    /// <summary>
    /// Gets prefabs from the host for the elements that host them, one request per owner at a
    /// time. ActorPool and ModelPool differ only in the owner's type.
    /// </summary>
    public class DorsaVelPool<T> where T : DorsaVelRect
    {
        private static readonly Dictionary<T, Action<string, object>> s_Pending = new Dictionary<T, Action<string, object>>();

        /// <summary>
        /// Asks the host for the prefab and calls back with an instance of it, or with null when
        /// the host has nothing of that name. A later Pop for the same owner replaces this one.
        /// </summary>
        public static void Pop(string name, T owner, Action<GameObject> callback)
        {
            Action<string, object> answer = null;
            answer = (assetName, asset) =>
            {
                Action<string, object> pending;
                if (!s_Pending.TryGetValue(owner, out pending) || pending != answer) return;
                s_Pending.Remove(owner);
                GameObject prefab = asset as GameObject;
                callback(prefab != null ? UnityEngine.Object.Instantiate(prefab) : null);
            };
            s_Pending[owner] = answer;
            DorsaVelManager.Operator.LoadAssetAsyn(name, null, typeof(GameObject), answer);
        }

        /// <summary>
        /// Drops the owner's pending request, so a late answer binds nothing to it.
        /// </summary>
        public static void Remove(T owner)
        {
            s_Pending.Remove(owner);
        }
    }

    public class ActorPool : DorsaVelPool<DorsaVelActor>
    {
    }

    public class ModelPool : DorsaVelPool<DorsaVelModel>
    {
    }
}
