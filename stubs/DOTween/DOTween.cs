// Small working replacement of DOTween (DG.Tweening), written from the game's calls: not DOTween's
// code. Tweens advance each frame by Time.deltaTime from the frame after they are made, wait their
// delay, read their start value when they start, follow their ease and call OnComplete once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Unset takes the default ease, OutQuad.
    /// </summary>
    public enum Ease
    {
        /// <summary>
        /// This stub has only these five eases, while DOTween's Ease has many more, Linear among
        /// them.
        /// </summary>
        Unset, InQuad, OutQuad, InOutQuad, OutBack
    }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal readonly int createdFrame = Time.frameCount;
        private readonly UnityEngine.Object target;
        private readonly Func<Action<float>> start;
        private readonly float duration;
        private Action<float> apply;
        private float elapsed;
        private float delay;
        private Ease ease;
        private TweenCallback onComplete;

        /// <param name="start">Reads the start value and returns what moves the value to a point of the way.</param>
        internal Tweener(UnityEngine.Object target, Func<Action<float>> start, float duration)
        {
            this.target = target;
            this.start = start;
            this.duration = duration;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Returns true when the tween has ended, or its target has been destroyed.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            if (!ReferenceEquals(target, null) && target == null)
            {
                return true;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return false;
            }
            apply ??= start();
            float t = duration > 0 ? Math.Min((elapsed - delay) / duration, 1) : 1;
            apply(Evaluate(t));
            if (t < 1)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }

        private float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.OutBack:
                    return 1 + 2.70158f * (t - 1) * (t - 1) * (t - 1) + 1.70158f * (t - 1) * (t - 1);
                default:
                    return t * (2 - t);
            }
        }
    }

    public static class DOTween
    {
        private static DOTweenComponent runner;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration);
        }

        internal static Tweener To(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Play(target, () =>
            {
                float from = getter();
                return t => setter(from + (endValue - from) * t);
            }, duration);
        }

        internal static Tweener To(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Play(target, () =>
            {
                Vector3 from = getter();
                return t => setter(from + (endValue - from) * t);
            }, duration);
        }

        private static Tweener Play(UnityEngine.Object target, Func<Action<float>> start, float duration)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            var tween = new Tweener(target, start, duration);
            runner.tweens.Add(tween);
            return tween;
        }
    }

    /// <summary>
    /// Advances every tween in the frame's Update.
    /// </summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tweener> tweens = new List<Tweener>();

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.createdFrame < Time.frameCount && tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.position, value => target.position = value, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.x,
                              x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, value => target.localScale = value, endValue, duration);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.orthographicSize, size => target.orthographicSize = size, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(target, () => target.anchoredPosition, value => target.anchoredPosition = value, endValue, duration);
        }
    }
}
