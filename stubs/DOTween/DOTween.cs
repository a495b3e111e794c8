// Stand-in for DOTween: Transform.DOScale with SetEase and OnComplete, run over frames by a kept
// object as DOTween's own component is.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutBack,
    }

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal Ease ease;
        internal Action onComplete;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Moves on by one frame; true when done.</summary>
        internal bool Step(float deltaTime)
        {
            elapsed = Math.Min(duration, elapsed + deltaTime);
            float t = duration > 0 ? elapsed / duration : 1;
            if (ease == Ease.OutBack)
            {
                const float c1 = 1.70158f;
                t = 1 + (c1 + 1) * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
            }
            target.localScale = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
            return elapsed >= duration;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            if (DOTweenComponent.runner == null)
            {
                DOTweenComponent.runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(DOTweenComponent.runner);
            }
            // Without SetEase the tween stays Linear in this stub, while DOTween's default ease is
            // OutQuad, and only Linear and OutBack exist here.
            Tweener tween = new Tweener { target = target, from = target.localScale, to = endValue, duration = duration };
            DOTweenComponent.tweens.Add(tween);
            return tween;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        internal static DOTweenComponent runner;

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.Step(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
