// Stand-in for the DOTween library (DG.Tweening): DOFade on Image and Text and DOColor on Image, moving the
// colour over the engine's frames from the next frame on. Every fade runs linear;
// SetEase accepts an ease and changes nothing.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Flash
    }

    public class Tweener
    {
        public Tweener SetEase(Ease ease)
        {
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = target.color;
            return Start(duration, t => target.color = Color.Lerp(start, endValue, t));
        }

        /// <summary>
        /// Only the alpha moves; the colour's other channels stay as they are each frame.
        /// </summary>
        private static Tweener Fade(Graphic target, float endValue, float duration)
        {
            float start = target.color.a;
            return Start(duration, t =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * t;
                target.color = c;
            });
        }

        private static Tweener Start(float duration, Action<float> apply)
        {
            Engine.Run(Run(duration, apply));
            return new Tweener();
        }

        private static IEnumerator Run(float duration, Action<float> apply)
        {
            for (float elapsed = Time.deltaTime; elapsed < duration; elapsed += Time.deltaTime)
            {
                apply(elapsed / duration);
                yield return null;
            }
            apply(1f);
        }
    }
}
