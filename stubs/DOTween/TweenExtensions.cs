// Stand-in for DOTween (DG.Tweening): the settings chained on a tween (ease, delay, From, callbacks,
// Sequence.Append) and the controls called on a running tween (Kill, IsActive, WaitForCompletion).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.ease = ease;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.sequenced)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>The given end becomes the start: the target jumps there now and tweens back to its current value.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && t.active && !t.startedUp)
            {
                t.ApplyFrom();
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onKill = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.startedUp)
            {
                s.AppendChild(t);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Kill(false) drops the tween where it is without OnComplete; OnKill always runs.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.sequenced)
            {
                return;
            }
            t.Kill(complete);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        /// <summary>For coroutines: waits until the tween has completed or was killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitUntil(() => t == null || !t.active || t.completed);
        }
    }
}
