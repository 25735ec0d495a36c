// Stand-in for the DOTween plugin (DG.Tweening): tweens driven once a frame by a hidden
// DontDestroyOnLoad object. Start values are taken when a tween starts (after its delay); the
// default ease is OutQuad; a tween whose target is destroyed is killed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these three eases exist here, where DOTween defines many more, and this stub runs every
    /// value except Linear as OutQuad.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
    }

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action start;
        internal Action<float> apply;
        internal bool started;
        internal bool completed;
        internal bool killed;

        /// <summary>
        /// Only sets a flag, so the tween applies no further values and leaves the list on the
        /// driver's next update; DOTween's Kill also takes a complete argument, which this stub
        /// lacks.
        /// </summary>
        public void Kill() => killed = true;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static GameObject driver;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var from = 0f;
            return Add(null, duration, () => from = getter(), t => setter(from + (endValue - from) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            var from = 0;
            return Add(null, duration, () => from = getter(), t => setter((int)Math.Round(from + (endValue - from) * t)));
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            if (driver == null)
            {
                tweens.Clear();
                driver = new GameObject("[DOTween]");
                driver.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(driver);
            }
            var tween = new Tweener { target = target, duration = duration, start = start, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToList())
            {
                if (!(tween.target is null) && tween.target == null)
                {
                    tween.killed = true;
                }
                if (tween.killed || tween.completed)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                if (tween.elapsed < tween.delay)
                {
                    continue;
                }
                if (!tween.started)
                {
                    tween.started = true;
                    tween.start();
                }
                var t = tween.duration <= 0 ? 1 : Math.Min(1, (tween.elapsed - tween.delay) / tween.duration);
                tween.apply(tween.ease == Ease.Linear ? t : 1 - (1 - t) * (1 - t));
                tween.completed = t >= 1;
            }
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Ends when the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween tween) => new WaitUntil(() => tween.completed || tween.killed);
    }

    public static class ShortcutExtensions
    {
        private static Tweener Run<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            var from = default(T);
            return DOTween.Add(target, duration, () => from = get(), t => set(lerp(from, end, t)));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Run(target, duration, () => target.color, v => target.color = v, endValue, Color.Lerp);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            Run(target, duration, () => target.color, v => target.color = v, endValue, Color.Lerp);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Run(target, duration, () => target.alpha, v => target.alpha = v, endValue, (a, b, t) => a + (b - a) * t);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Run(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue, (a, b, t) => a + (b - a) * t);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Run(target, duration, () => target.position, v => target.position = v, endValue, Vector3.Lerp);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Run(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, Vector3.Lerp);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Run(target, duration, () => target.localScale, v => target.localScale = v, endValue, Vector3.Lerp);

        /// <summary>Shakes along punch, dying out, and ends where it started.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration) =>
            Run(target, duration, () => target.localPosition, v => target.localPosition = v, punch,
                (from, p, t) => t >= 1 ? from : from + p * (float)(Math.Sin(t * Math.PI * 4) * (1 - t)));

        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration) =>
            Run(target, duration, () => target.anchorMin, v => target.anchorMin = v, endValue, Vector2.Lerp);

        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration) =>
            Run(target, duration, () => target.anchorMax, v => target.anchorMax = v, endValue, Vector2.Lerp);

        /// <summary>Types the text in.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration) =>
            Run(target, duration, () => target.text, v => target.text = v, endValue,
                (from, end, t) => end.Substring(0, (int)Math.Round(end.Length * t)));
    }
}
