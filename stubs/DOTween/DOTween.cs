// Stand-in for DOTween (DG.Tweening): the DOTween entry points and the hidden "[DOTween]" object
// whose Update advances every running tween by Time.deltaTime.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Only a float overload exists here; DOTween also has To for vectors, colours and other
        /// types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(() => getter(), x => setter(x), TweenManager.Lerp, endValue, duration));
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> running = new List<Tween>();
        static TweenDriver driver;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (driver == null)
            {
                // A new world (first use, or the engine was reset): tweens of the old one are dropped.
                foreach (var old in running)
                {
                    old.active = false;
                    old.playing = false;
                }
                running.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            tween.createdFrame = Time.frameCount;
            running.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            running.Remove(tween);
        }

        internal static void Update(float deltaTime)
        {
            int frame = Time.frameCount;
            foreach (var tween in running.ToArray())
            {
                // A tween made during this frame starts moving on the next one.
                if (tween.active && tween.createdFrame != frame)
                {
                    tween.Advance(deltaTime);
                }
            }
        }

        internal static int KillTarget(object target)
        {
            int count = 0;
            foreach (var tween in running.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(false);
                    count++;
                }
            }
            return count;
        }

        internal static int CompleteTarget(object target)
        {
            int count = 0;
            foreach (var tween in running.ToArray())
            {
                if (tween.active && !tween.completed && ReferenceEquals(tween.target, target))
                {
                    tween.Complete();
                    count++;
                }
            }
            return count;
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    }

    internal sealed class TweenDriver : MonoBehaviour
    {
        void Update()
        {
            // Only this Update loop drives tweens here, with no global DOTween.timeScale and no
            // late, fixed or manual update types.
            TweenManager.Update(Time.deltaTime);
        }
    }
}
