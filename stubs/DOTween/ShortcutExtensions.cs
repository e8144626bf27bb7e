// Stand-in for DOTween (not served by NuGet here): the shortcut tweens on transforms and UI, and DOKill.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcut(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        // endValue is in Euler angles. Fast takes the shortest way on each axis; FastBeyond360 turns by the plain difference
        // (so -359.9 is nearly a full turn). The axis-add modes turn by endValue from where the target is.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            System.Func<Vector3, Vector3, Vector3> endFromStart;
            switch (mode)
            {
                case RotateMode.Fast:
                    endFromStart = (start, end) => new Vector3(
                        start.x + Mathf.DeltaAngle(start.x, end.x),
                        start.y + Mathf.DeltaAngle(start.y, end.y),
                        start.z + Mathf.DeltaAngle(start.z, end.z));
                    break;
                // WorldAxisAdd and LocalAxisAdd share one path in this stub, adding endValue to
                // the Euler angles read from the target. DOTween instead turns the target about
                // the world axes for WorldAxisAdd and about its own local axes for LocalAxisAdd,
                // and the two give different results once the target is already rotated.
                case RotateMode.WorldAxisAdd:
                case RotateMode.LocalAxisAdd:
                    endFromStart = (start, end) => start + end;
                    break;
                default:
                    endFromStart = null;
                    break;
            }
            var tween = new ValueTweener<Vector3>(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, Lerp.Vec3, Lerp.Vec3Distance, endFromStart);
            tween.target = target;
            return TweenRunner.Add(tween);
        }

        // Kills the tweens started on this target; complete: jump them to their end first.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target, complete);
        }

        internal static Tweener Shortcut(Object target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var tween = new ValueTweener<Vector3>(getter, setter, endValue, duration, Lerp.Vec3, Lerp.Vec3Distance);
            tween.target = target;
            return TweenRunner.Add(tween);
        }

        internal static Tweener Shortcut(Object target, Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            var tween = new ValueTweener<float>(getter, setter, endValue, duration, Lerp.Float, Lerp.FloatDistance);
            tween.target = target;
            return TweenRunner.Add(tween);
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }

    // DOTween's UI module (and its TextMesh Pro one, through Graphic).
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Shortcut(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        // Tweens only the alpha of the graphic's colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Shortcut(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var tween = new ValueTweener<Color>(() => target.color, c => target.color = c, endValue, duration, Lerp.Col);
            tween.target = target;
            return TweenRunner.Add(tween);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return ShortcutExtensions.Shortcut(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        }
    }
}
