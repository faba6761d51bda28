// Stand-in for DOTween (DG.Tweening): tweens run on the frame loop over their duration with their
// ease and delay; a Sequence plays its appended tweens one after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Loops, pausing, per-tween time scale and update types are absent here; DOTween's tweens
    /// support all of them.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool playing = true;
        internal bool completed;
        internal bool startedUp;
        internal bool sequenced;
        internal int createdFrame;
        internal float elapsed;

        internal float FullDuration => delay + duration;

        /// <summary>Captures the start values (at the first update after the delay).</summary>
        internal abstract void Startup();

        /// <summary>Applies the eased progress: 0 is the start, 1 the end value.</summary>
        internal abstract void Apply(float easedProgress);

        /// <summary>Moves to the given time since start (delay included); true once it completes.</summary>
        internal bool Goto(float time)
        {
            elapsed = time;
            if (completed || elapsed < delay)
            {
                return false;
            }
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            float t = duration > 0f ? Math.Min((elapsed - delay) / duration, 1f) : 1f;
            Apply(t >= 1f ? 1f : Easing.Evaluate(ease, t));
            if (t >= 1f)
            {
                completed = true;
                playing = false;
                Fire(onComplete);
                return true;
            }
            return false;
        }

        /// <summary>One frame of a root tween.</summary>
        internal void Advance(float deltaTime)
        {
            if (!active || !playing)
            {
                return;
            }
            if (target is UnityEngine.Object unityObject && unityObject == null)
            {
                // The target was destroyed: the tween is dropped, as DOTween's safe mode does.
                Kill(false);
                return;
            }
            bool done;
            try
            {
                done = Goto(elapsed + deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Kill(false);
                return;
            }
            if (done && autoKill)
            {
                Kill(false);
            }
        }

        internal void Complete()
        {
            if (!active || completed)
            {
                return;
            }
            Goto(FullDuration);
            if (autoKill)
            {
                Kill(false);
            }
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
                if (!active)
                {
                    return;
                }
            }
            active = false;
            playing = false;
            TweenManager.Remove(this);
            OnKilled();
            Fire(onKill);
        }

        internal virtual void OnKilled()
        {
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // DOTween logs an error inside a tween callback and goes on.
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool fromApplied;

        /// <summary>Swaps start and end and jumps to the new start (From()).</summary>
        internal abstract void ApplyFrom();
    }

    /// <summary>A tween between a value read by a getter and an end value, written by a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        T start;
        T end;

        internal ValueTweener(Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            if (fromApplied)
            {
                return;
            }
            start = getter();
            end = endValue;
        }

        internal override void Apply(float easedProgress)
        {
            setter(easedProgress == 1f ? end : lerp(start, end, easedProgress));
        }

        internal override void ApplyFrom()
        {
            end = getter();
            start = endValue;
            fromApplied = true;
            startedUp = true;
            setter(start);
        }
    }

    /// <summary>Adds its change to the current value each update, so several such tweens blend.</summary>
    internal sealed class BlendTweener : Tweener
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        Vector3 from;
        Vector3 to;
        Vector3 applied;

        internal BlendTweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 by, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            to = by;
            this.duration = duration;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float easedProgress)
        {
            Vector3 value = easedProgress == 1f ? to : from + (to - from) * easedProgress;
            setter(getter() + (value - applied));
            applied = value;
        }

        internal override void ApplyFrom()
        {
            from = to;
            to = Vector3.zero;
            fromApplied = true;
            startedUp = true;
            setter(getter() + from);
            applied = from;
        }
    }

    /// <summary>Moves away from the start by an offset that depends on the progress, and back to the start at the end.</summary>
    internal sealed class OffsetTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, float, T> offsetAt;
        T start;

        internal OffsetTweener(Func<T> getter, Action<T> setter, Func<T, float, T> offsetAt, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.offsetAt = offsetAt;
            this.duration = duration;
            ease = Ease.Linear;
        }

        internal override void Startup()
        {
            start = getter();
        }

        internal override void Apply(float easedProgress)
        {
            setter(easedProgress == 1f ? start : offsetAt(start, easedProgress));
        }

        internal override void ApplyFrom()
        {
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> startTimes = new List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        /// <summary>
        /// Appending is the only way to fill a sequence here; DOTween also offers Join, Insert,
        /// Prepend, AppendInterval and AppendCallback.
        /// </summary>
        internal void AppendChild(Tween t)
        {
            if (t == null || t.sequenced || !t.active)
            {
                return;
            }
            TweenManager.Remove(t);
            t.sequenced = true;
            children.Add(t);
            startTimes.Add(duration);
            duration += t.FullDuration;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float easedProgress)
        {
            float position = easedProgress * duration;
            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                if (position < startTimes[i] && !(easedProgress == 1f))
                {
                    break;
                }
                if (child.completed || !child.active)
                {
                    continue;
                }
                child.Goto(easedProgress == 1f ? child.FullDuration : Math.Min(position - startTimes[i], child.FullDuration));
            }
        }

        internal override void OnKilled()
        {
            foreach (var child in children)
            {
                if (child.active)
                {
                    child.active = false;
                    child.playing = false;
                    Fire(child.onKill);
                }
            }
        }
    }

    /// <summary>
    /// Only five eases exist here; DOTween's Ease has many more, such as InOutQuad and the cubic,
    /// elastic and bounce families.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutSine,
        InQuad,
        OutQuad,
        OutBack
    }

    internal static class Easing
    {
        const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            const float halfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * halfPi);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return u * u * ((Overshoot + 1f) * u + Overshoot) + 1f;
                }
                default:
                    // OutQuad: DOTween's default ease.
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
