// Stand-in for DOTween (DG.Tweening), which NuGet does not serve: a small working replacement of
// what DorsaVel calls. Tweens run linearly on the engine stand-in's frames, by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear }
    public enum ScrambleMode { None }
    public delegate void TweenCallback();

    public class Tweener
    {
        private static readonly List<Tweener> s_Running = new List<Tweener>();
        private readonly float m_Duration;
        private readonly Action<float> m_Apply;
        private float m_Elapsed;
        private object m_Target;
        private TweenCallback m_OnComplete;

        /// <summary>
        /// apply is given the share of the duration that has passed, from 0 to 1.
        /// </summary>
        internal Tweener(object target, float duration, Action<float> apply)
        {
            m_Target = target;
            m_Duration = duration;
            m_Apply = apply;
            s_Running.Add(this);
        }

        public Tweener SetEase(Ease ease) { return this; }
        public Tweener SetTarget(object target)
        {
            m_Target = target;
            return this;
        }
        public Tweener OnComplete(TweenCallback action)
        {
            m_OnComplete = action;
            return this;
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tweener t in s_Running.ToArray())
            {
                if (!s_Running.Contains(t)) continue;
                t.m_Elapsed += deltaTime;
                if (t.m_Elapsed < t.m_Duration) t.m_Apply(t.m_Elapsed / t.m_Duration);
                else t.Complete();
            }
        }

        internal static int Kill(object target, bool complete)
        {
            List<Tweener> killed = s_Running.FindAll(t => t.m_Target == target);
            foreach (Tweener t in killed)
            {
                if (complete) t.Complete();
                else s_Running.Remove(t);
            }
            return killed.Count;
        }

        private void Complete()
        {
            s_Running.Remove(this);
            m_Apply(1);
            if (m_OnComplete != null) m_OnComplete();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return new Tweener(target, duration, p => target.localPosition = Vector3.Lerp(start, endValue, p));
        }

        /// <summary>
        /// Stops the tweens whose target is target; with complete, they end at their end values.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return Tweener.Kill(target, complete);
        }
    }

    public static class ShortcutExtensions46
    {
        /// <summary>
        /// Shows endValue a share of its characters at a time.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            return new Tweener(target, duration, p => target.text = endValue.Substring(0, (int)(endValue.Length * p)));
        }
    }
}
