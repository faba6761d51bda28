// Stand-in for DOTween (DG.Tweening): the Transform and Rigidbody shortcuts the game calls (move,
// rotate, scale, punch, shake, blendable move) and DOKill/DOComplete by target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// A fixed seed makes every run shake the same way; DOTween draws from UnityEngine.Random.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(12345);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.position.z, x =>
            {
                var p = target.position;
                p.z = x;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localPosition.y, x =>
            {
                var p = target.localPosition;
                p.y = x;
                target.localPosition = p;
            }, endValue, duration);
        }

        /// <summary>World rotation to the given Euler angles, each axis the short way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DORotate also takes a RotateMode argument, which this stub lacks.
            return MakeEuler(target, () => target.rotation, x => target.rotation = x, endValue, duration);
        }

        /// <summary>Local rotation to the given Euler angles, each axis the short way round.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return MakeEuler(target, () => target.localRotation, x => target.localRotation = x, endValue, duration);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return MakeQuaternion(target, () => target.rotation, x => target.rotation = x, endValue, duration);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return MakeQuaternion(target, () => target.localRotation, x => target.localRotation = x, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.x, x =>
            {
                var s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, x =>
            {
                var s = target.localScale;
                s.y = x;
                target.localScale = s;
            }, endValue, duration);
        }

        /// <summary>Swings the local rotation towards start + punch and back in fading half-swings; ends at the start.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 startEuler = Vector3.zero;
            var tween = new OffsetTweener<Quaternion>(() =>
            {
                startEuler = target.localEulerAngles;
                return target.localRotation;
            }, x => target.localRotation = x, (start, t) =>
            {
                float wave = (float)Math.Sin(Math.PI * Math.Max(vibrato, 1) * t);
                if (wave < 0f)
                {
                    wave *= elasticity;
                }
                return Quaternion.Euler(startEuler + punch * (wave * (1f - t)));
            }, duration);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        /// <summary>Shakes the local position by random offsets within strength that fade out; ends at the start.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength)
        {
            // Ten shake points per second of duration, at least two, replace DOTween's vibrato,
            // randomness, snapping and fadeOut arguments, which this stub lacks.
            int segments = Math.Max(2, (int)Math.Round(10 * Math.Max(duration, 0f)));
            var points = new Vector3[segments + 1];
            for (int i = 1; i < segments; i++)
            {
                float fade = 1f - (float)i / segments;
                points[i] = new Vector3(
                    strength.x * Signed() * fade,
                    strength.y * Signed() * fade,
                    strength.z * Signed() * fade);
            }
            var tween = new OffsetTweener<Vector3>(() => target.localPosition, x => target.localPosition = x, (start, t) =>
            {
                float f = t * segments;
                int i = Math.Min((int)f, segments - 1);
                return start + TweenManager.Lerp(points[i], points[i + 1], f - i);
            }, duration);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        /// <summary>Moves the local position by the given amount, added each update so it blends with other moves.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            var tween = new BlendTweener(() => target.localPosition, x => target.localPosition = x, byValue, duration);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes a complete flag; here tweens are always killed where
            // they stand.
            return TweenManager.KillTarget(target);
        }

        public static int DOComplete(this Component target)
        {
            return TweenManager.CompleteTarget(target);
        }

        static float Signed() => (float)(shakeRandom.NextDouble() * 2.0 - 1.0);

        internal static Tweener Make(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            var tween = new ValueTweener<float>(getter, setter, TweenManager.Lerp, endValue, duration);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        internal static Tweener Make(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            var tween = new ValueTweener<Vector3>(getter, setter, TweenManager.Lerp, endValue, duration);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        internal static Tweener MakeQuaternion(object target, Func<Quaternion> getter, Action<Quaternion> setter, Quaternion endValue, float duration)
        {
            var tween = new ValueTweener<Quaternion>(getter, setter, Quaternion.SlerpUnclamped, endValue, duration);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        /// <summary>Euler angles from the current ones, each axis turning by less than 180 degrees.</summary>
        internal static Tweener MakeEuler(object target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration)
        {
            var tween = new ValueTweener<Vector3>(() => getter().eulerAngles, x => setter(Quaternion.Euler(x)), (a, b, t) =>
            {
                return new Vector3(a.x + Wrap(b.x - a.x) * t, a.y + Wrap(b.y - a.y) * t, a.z + Wrap(b.z - a.z) * t);
            }, endValue, duration);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        static float Wrap(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }
    }

    public static class DOTweenModulePhysics
    {
        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.position, x => target.MovePosition(x), endValue, duration);
        }

        public static Tweener DORotate(this Rigidbody target, Vector3 endValue, float duration)
        {
            return ShortcutExtensions.MakeEuler(target, () => target.rotation, x => target.MoveRotation(x), endValue, duration);
        }
    }
}
