// Stand-in for DOTween (DG.Tweening), the tween library, which can't be had here: a small working
// replacement with the one tween src/ starts. The host's part is DOTween.Update, once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tweener> running = new List<Tweener>();

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            var tween = new Tweener(getter, setter, endValue, duration);
            running.Add(tween);
            return tween;
        }

        /// <summary>Advances every running tween by Time.deltaTime.</summary>
        public static void Update()
        {
            foreach (var tween in running.ToArray())
            {
                if (tween.Advance(Time.deltaTime))
                {
                    running.Remove(tween);
                }
            }
        }
    }

    /// <summary>
    /// Moves a value in a straight line from what the getter gives at its first update to the end
    /// value, ends exactly on it, then calls the OnComplete action.
    /// </summary>
    public class Tweener
    {
        readonly Func<Vector2> getter;
        readonly Action<Vector2> setter;
        readonly Vector2 endValue;
        readonly float duration;
        Vector2? startValue;
        float elapsed;
        Action onComplete;

        internal Tweener(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Returns true once the tween has ended.</summary>
        internal bool Advance(float deltaTime)
        {
            var start = startValue ??= getter();
            elapsed += deltaTime;
            if (elapsed < duration)
            {
                setter(start + (endValue - start) * (elapsed / duration));
                return false;
            }

            setter(endValue);
            onComplete?.Invoke();
            return true;
        }
    }
}
