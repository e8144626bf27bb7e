// Stand-in for DOTween (not served by NuGet here): Tween and Tweener, interpolating a value over the frames.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public TweenCallback onUpdate;
        public TweenCallback onComplete;

        // Live: playing or waiting for its delay; false once killed (a finished tween is killed unless kept).
        public bool active { get; internal set; }

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        internal bool isSpeedBased;

        private bool startupDone;
        private float elapsedDelay;
        private float position;
        private int completedLoops;

        internal Tween()
        {
            active = true;
        }

        // Takes the start values (after the delay, as DOTween does); false if the target is gone.
        internal abstract bool Startup();

        // Sets the target to the value at the given eased fraction (0 = start, 1 = end; may overshoot).
        internal abstract void Apply(float easedFraction);

        internal bool TargetIsGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal void Advance(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if (TargetIsGone)
            {
                active = false;
                return;
            }

            float dt = deltaTime * timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
            }
            if (!startupDone && !DoStartup())
            {
                return;
            }

            bool finished = false;
            if (duration <= 0f)
            {
                finished = true;
            }
            else
            {
                position += dt;
                while (position >= duration)
                {
                    if (loops >= 0 && completedLoops + 1 >= loops)
                    {
                        finished = true;
                        break;
                    }
                    position -= duration;
                    completedLoops++;
                }
            }

            if (finished)
            {
                GoToEnd();
                Finish();
                return;
            }

            ApplyAt(completedLoops, position / duration);
            if (active)
            {
                Invoke(onUpdate);
            }
        }

        internal void KillInternal(bool complete)
        {
            if (!active)
            {
                return;
            }
            // With complete set, a tween with infinite loops (negative loops) is still sent to the
            // end of its current loop and its onComplete runs. In DOTween, completing an
            // infinitely looping tween has no effect, so DOKill(true) only kills it.
            if (complete && !TargetIsGone && (startupDone || DoStartup()))
            {
                GoToEnd();
                Finish();
                return;
            }
            active = false;
        }

        private bool DoStartup()
        {
            startupDone = true;
            try
            {
                if (Startup())
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween safe mode: " + e.Message);
            }
            active = false;
            return false;
        }

        private void GoToEnd()
        {
            int lastLoop = loops > 0 ? loops - 1 : completedLoops;
            completedLoops = lastLoop;
            position = duration;
            ApplyAt(lastLoop, 1f);
            if (active)
            {
                Invoke(onUpdate);
            }
        }

        /// <summary>
        /// Every tween that reaches its end becomes inactive here, because this stub has no
        /// autoKill setting. In DOTween, SetAutoKill(false) keeps a completed tween alive so it can
        /// be rewound or restarted.
        /// </summary>
        private void Finish()
        {
            if (!active)
            {
                return;
            }
            active = false;
            Invoke(onComplete);
        }

        private void ApplyAt(int loopIndex, float fraction)
        {
            // Yoyo runs every other loop backwards, easing the mirrored time as DOTween does.
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float t = backwards ? 1f - fraction : fraction;
            try
            {
                Apply(EaseCurves.Evaluate(easeType, t));
            }
            catch (Exception e)
            {
                // DOTween's safe mode: a tween whose target fails is killed with a warning, and the game goes on.
                Debug.LogWarning("DOTween safe mode: " + e.Message);
                active = false;
            }
        }

        private static void Invoke(TweenCallback callback)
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
                Debug.LogWarning("DOTween safe mode: " + e.Message);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    // DOTween's TweenerCore<T1, T2, TPlugOptions> for the value types the scripts tween: a getter, a setter and an end value.
    // LoopType.Incremental runs like Restart here.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, float> distance;
        private readonly Func<T, T, T> endFromStart;
        private T startValue;
        private T endValue;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance = null, Func<T, T, T> endFromStart = null)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.distance = distance;
            this.endFromStart = endFromStart;
        }

        internal override bool Startup()
        {
            startValue = getter();
            if (endFromStart != null)
            {
                endValue = endFromStart(startValue, endValue);
            }
            if (isSpeedBased)
            {
                // The duration given was a speed in units per second.
                float speed = duration;
                float length = distance != null ? distance(startValue, endValue) : speed;
                duration = speed > 0f ? length / speed : 0f;
            }
            return true;
        }

        internal override void Apply(float easedFraction)
        {
            setter(lerp(startValue, endValue, easedFraction));
        }
    }

    // The ease curves, over a fraction of the loop from 0 to 1.
    internal static class EaseCurves
    {
        /// <summary>
        /// Back and Elastic eases always use this fixed overshoot and the fixed 0.3 period in
        /// InElastic. DOTween's SetEase overloads that take an overshoot, or an amplitude and a
        /// period, have no counterpart fields in this stub.
        /// </summary>
        private const float Overshoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2);
        private const float TwoPi = (float)(Math.PI * 2);

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - MathF.Cos(t * HalfPi);
                case Ease.OutSine:
                    return MathF.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.Unset:
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return Pow(t - 1f, 3) + 1f;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : Pow(2f * t - 2f, 3) / 2f + 1f;
                case Ease.InQuart:
                    return Pow(t, 4);
                case Ease.OutQuart:
                    return 1f - Pow(t - 1f, 4);
                case Ease.InOutQuart:
                    return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
                case Ease.InQuint:
                    return Pow(t, 5);
                case Ease.OutQuint:
                    return Pow(t - 1f, 5) + 1f;
                case Ease.InOutQuint:
                    return t < 0.5f ? 16f * Pow(t, 5) : Pow(2f * t - 2f, 5) / 2f + 1f;
                case Ease.InExpo:
                    return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc:
                    return 1f - MathF.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f
                        : (MathF.Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic:
                    return InElastic(t);
                case Ease.OutElastic:
                    return 1f - InElastic(1f - t);
                case Ease.InOutElastic:
                    return t < 0.5f ? InElastic(2f * t) / 2f : 1f - InElastic(2f - 2f * t) / 2f;
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    return 1f - InBack(1f - t);
                case Ease.InOutBack:
                    return t < 0.5f ? InBackInOut(2f * t) / 2f : 1f - InBackInOut(2f - 2f * t) / 2f;
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.INTERNAL_Zero:
                    return 1f;
                // DOTween's Flash eases swing the value back and forth, and a custom
                // AnimationCurve ease follows its curve. Here both fall through to linear.
                default:
                    // Flash eases and custom curves: plain linear.
                    return t;
            }
        }

        private static float Pow(float x, int n)
        {
            float r = 1f;
            for (int i = 0; i < n; i++)
            {
                r *= x;
            }
            return r;
        }

        private static float InElastic(float t)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            const float period = 0.3f;
            const float s = period / 4f;
            return -(MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1f - s) * TwoPi / period));
        }

        private static float InBack(float t)
        {
            return t * t * ((Overshoot + 1f) * t - Overshoot);
        }

        private static float InBackInOut(float t)
        {
            const float s = Overshoot * 1.525f;
            return t * t * ((s + 1f) * t - s);
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
