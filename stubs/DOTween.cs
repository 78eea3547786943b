// Stand-in for the DOTween tweening library: tweens on transforms that run each frame by scaled time, going linearly from
// the value they find at their first step to the end value, then calling onComplete once.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode { Fast }

    public enum ShakeRandomnessMode { Full }

    public class Tween
    {
        static readonly List<Tween> Running = new List<Tween>();
        public int intId = -999;
        public TweenCallback onComplete;
        internal Component target;
        internal float duration, elapsed;
        internal bool speedBased, killed;
        // Reads the start value; gives back what sets the value at a progress of 0..1, and the distance to go.
        internal Func<(Action<float> apply, float distance)> begin;
        Action<float> _apply;

        static Tween() => Engine.Frame += Step;

        internal static T Run<T>(T tween) where T : Tween { Running.Add(tween); return tween; }

        void Start()
        {
            float distance;
            (_apply, distance) = begin();
            // Speed-based: the duration given was units per second.
            if (speedBased) duration = distance <= 0 ? 0 : duration > 0 ? distance / duration : Mathf.Infinity;
        }

        void Complete()
        {
            killed = true;
            try { onComplete?.Invoke(); }
            catch (Exception e) { Engine.Errors.Add(e); Debug.Log($"Tween onComplete threw {e.GetType().Name}: {e.Message}"); }
        }

        static void Step()
        {
            foreach (var t in Running.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { t.killed = true; continue; }
                if (t._apply == null) t.Start();
                t.elapsed += Time.deltaTime;
                var progress = t.duration > 0 ? Math.Min(1, t.elapsed / t.duration) : 1;
                t._apply(progress);
                if (progress >= 1) t.Complete();
            }
            Running.RemoveAll(t => t.killed);
        }

        internal static int Kill(Component target, bool complete)
        {
            var count = 0;
            foreach (var t in Running.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                count++;
                if (!complete) { t.killed = true; continue; }
                if (t._apply == null) t.Start();
                t._apply(1);
                t.Complete();
            }
            Running.RemoveAll(t => t.killed);
            return count;
        }
    }

    public class Tweener : Tween { }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => Tween.Kill(target, complete);

        static TweenerCore<T, TEnd, object> To<T, TEnd>(Component target, float duration, Func<(Action<float>, float)> begin) =>
            Tween.Run(new TweenerCore<T, TEnd, object> { target = target, duration = duration, begin = begin });

        /// <summary>
        /// Progress sets the value directly, with no easing. DOTween tweens ease with OutQuad by
        /// default, so values partway through a tween differ from DOTween's.
        /// </summary>
        static (Action<float>, float) Line(Vector3 start, Vector3 end, Action<Vector3> set) =>
            (k => set(k >= 1 ? end : Vector3.Lerp(start, end, k)), Vector3.Distance(start, end));

        public static TweenerCore<Vector3, Vector3, object> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            To<Vector3, Vector3>(target, duration, () => Line(target.position, endValue,
                v => target.position = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v));

        public static TweenerCore<Vector3, Vector3, object> DOScale(this Transform target, Vector3 endValue, float duration) =>
            To<Vector3, Vector3>(target, duration, () => Line(target.localScale, endValue, v => target.localScale = v));

        // The distance of a turn is its angle in degrees.
        public static TweenerCore<Quaternion, Vector3, object> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To<Quaternion, Vector3>(target, duration, () =>
            {
                Quaternion s = target.rotation, e = Quaternion.Euler(endValue);
                var angle = 2 * MathF.Acos(Math.Min(1, MathF.Abs(s.x * e.x + s.y * e.y + s.z * e.z + s.w * e.w))) * Mathf.Rad2Deg;
                return (k => target.rotation = k >= 1 ? e : Quaternion.Lerp(s, e, k), angle);
            });

        // Goes through `vibrato` offsets of up to `strength` about the start scale (shrinking if fadeOut) and back to it;
        // randomness 0..180 goes from alternating full-strength offsets to fully random ones.
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            // Here vibrato is the number of offsets in the whole shake, whatever its duration.
            // DOTween treats it as per second and takes vibrato times duration points, with at
            // least two.
            var n = Math.Max(1, vibrato);
            var points = new Vector3[n + 1];
            var r = Mathf.Clamp(randomness / 180f, 0, 1);
            for (var i = 1; i < n; i++)
            {
                var sign = i % 2 == 0 ? -1 : 1;
                float Axis() => sign * (1 - r) + r * Random.Range(-1f, 1f);
                points[i] = Vector3.Scale(strength, new Vector3(Axis(), Axis(), Axis())) * (fadeOut ? 1 - (float)i / n : 1);
            }
            return To<Vector3, Vector3>(target, duration, () =>
            {
                var s = target.localScale;
                return (k =>
                {
                    var i = Math.Min((int)(k * n), n - 1);
                    target.localScale = k >= 1 ? s : s + Vector3.Lerp(points[i], points[i + 1], k * n - i);
                }, strength.magnitude);
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetId<T>(this T t, int intId) where T : Tween { t.intId = intId; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
    }
}

namespace DG.Tweening.Core
{
    // A tween of a T1 value toward a T2 end value.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener { internal TweenerCore() { } }
}
