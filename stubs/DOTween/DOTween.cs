// Stand-in for DOTween (not DOTween): tweens that move, scale or rotate a Transform over the
// engine's frames in scaled time and then call their OnComplete; DOKill stops a target's tweens
// without completing them. Eases other than linear are not modelled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public abstract class ABSSequentiable { }

    public class Tween : ABSSequentiable
    {
        static readonly List<Tween> running = new List<Tween>();
        internal object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal Ease ease;

        internal static T Start<T>(T tween) where T : Tween
        {
            if (!Engine.frameHooks.Contains(StepAll)) Engine.frameHooks.Add(StepAll);
            running.Add(tween);
            return tween;
        }

        static void StepAll()
        {
            foreach (var t in running.ToList())
            {
                if (t.target is UnityEngine.Object o && o == null) { running.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.apply(k);
                if (k < 1) continue;
                running.Remove(t);
                t.onComplete?.Invoke();
            }
        }

        internal static int Kill(object target)
        {
            int n = running.RemoveAll(t => t.target == target);
            return n;
        }
    }

    public class Tweener : Tween { }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var from = target.position;
            return Tween.Start(new Tweener { target = target, duration = duration, apply = k => target.position = Vector3.Lerp(from, endValue, k) });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localScale;
            return Tween.Start(new Tweener { target = target, duration = duration, apply = k => target.localScale = Vector3.Lerp(from, endValue, k) });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.eulerAngles;
            return Tween.Start(new Tweener { target = target, duration = duration, apply = k => target.eulerAngles = Vector3.Lerp(from, endValue, k) });
        }

        /// <summary>
        /// The complete argument is ignored: killed tweens never jump to their end or call
        /// OnComplete, whereas DOTween with complete set to true finishes them first.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => Tween.Kill(target);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is stored but never applied, so every tween runs linear, unlike DOTween, whose
        /// default ease is OutQuad.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
