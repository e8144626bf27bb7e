// Stand-in for DOTween (not served by NuGet here): DOTween.To, ManualUpdate and KillAll, and the tweens' run over the frame loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only the float, int and Vector3 overloads of To exist here, and each returns a plain
    /// Tweener. DOTween itself also has To for other types, such as Color, Vector2 and Quaternion,
    /// and returns the more specific TweenerCore&lt;T1, T2, TPlugOptions&gt;.
    /// </summary>
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<float>(getter, setter, endValue, duration, Lerp.Float, Lerp.FloatDistance));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<int>(getter, setter, endValue, duration, Lerp.Int, Lerp.IntDistance));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, Lerp.Vec3, Lerp.Vec3Distance));
        }

        // Advances the tweens set to UpdateType.Manual (only they), by deltaTime, or unscaledDeltaTime for independent ones.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            TweenRunner.Update(UpdateType.Manual, deltaTime, unscaledDeltaTime);
        }

        // Kills every live tween (complete: jumps them to their end first), as when the player quits.
        public static int KillAll(bool complete = false)
        {
            return TweenRunner.Kill(null, complete, true);
        }
    }

    // Keeps the live tweens and advances each on its update: Normal after the Update calls, Late after LateUpdate,
    // Fixed after each fixed step, Manual on DOTween.ManualUpdate.
    internal static class TweenRunner
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static bool hooked;

        public static T Add<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.AfterUpdate += () => Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
                EngineLoop.AfterLateUpdate += () => Update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
                EngineLoop.AfterFixedUpdate += () => Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
            }
            Tweens.Add(tween);
            return tween;
        }

        public static void Update(UpdateType updateType, float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in Tweens.ToArray())
            {
                if (tween.active && tween.updateType == updateType)
                {
                    tween.Advance(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
            Tweens.RemoveAll(t => !t.active);
        }

        public static int Kill(object target, bool complete, bool all = false)
        {
            int killed = 0;
            foreach (Tween tween in Tweens.ToArray())
            {
                if (tween.active && (all || ReferenceEquals(tween.target, target)))
                {
                    tween.KillInternal(complete);
                    killed++;
                }
            }
            Tweens.RemoveAll(t => !t.active);
            return killed;
        }
    }

    internal static class Lerp
    {
        public static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static float FloatDistance(float a, float b)
        {
            return System.Math.Abs(b - a);
        }

        public static int Int(int a, int b, float t)
        {
            return (int)System.Math.Round(a + (b - a) * (double)t);
        }

        public static float IntDistance(int a, int b)
        {
            return System.Math.Abs(b - a);
        }

        public static Vector3 Vec3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static float Vec3Distance(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b);
        }

        public static Color Col(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}
