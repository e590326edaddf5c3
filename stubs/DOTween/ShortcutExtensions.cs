// Stand-in for DOTween (DG.Tweening), not its code: the DO… shortcuts and tween settings that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>SetEase, SetLoops and SetId, returning the same tween for chaining.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.mEase = ease;
            return tween;
        }

        /// <summary>loops -1 repeats forever; each loop restarts from the start values.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.mLoops = loops;
            return tween;
        }

        /// <summary>The id that DOTween.Kill(id) finds the tween by.</summary>
        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween.mId = id;
            return tween;
        }
    }

    /// <summary>The DO… shortcuts: each makes a tweener from the target's value when it starts playing.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Create(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return p => target.localScale = new Vector3(
                    Lerp(start.x, endValue, p), Lerp(start.y, endValue, p), Lerp(start.z, endValue, p));
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Create(target, duration, () =>
            {
                float start = target.localPosition.x;
                return p =>
                {
                    Vector3 position = target.localPosition;
                    position.x = Lerp(start, endValue, p);
                    target.localPosition = position;
                };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Create(target, duration, () =>
            {
                float start = target.localPosition.y;
                return p =>
                {
                    Vector3 position = target.localPosition;
                    position.y = Lerp(start, endValue, p);
                    target.localPosition = position;
                };
            });
        }

        /// <summary>
        /// Swings the rotation around its start by up to `strength` degrees per axis, `vibrato` times
        /// over the duration (shrinking to nothing when fadeOut), and ends at the start rotation.
        /// randomness is accepted but the swing is regular.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength,
            int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Tweener tweener = Create(target, duration, () =>
            {
                Quaternion start = target.rotation;
                return p =>
                {
                    float amount = p >= 1 ? 0 : (float)Math.Sin(p * vibrato * 2 * Math.PI) * (fadeOut ? 1 - p : 1);
                    target.rotation = start * Quaternion.Euler(strength.x * amount, strength.y * amount, strength.z * amount);
                };
            });
            return tweener.SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Create(target, duration, () =>
            {
                float start = target.fillAmount;
                return p => target.fillAmount = Lerp(start, endValue, p);
            });
        }

        /// <summary>Kills this target's tweens; with complete they first jump to their end.</summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.KillTarget(target, complete);
        }

        private static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue,
            float duration)
        {
            return Create(target, duration, () =>
            {
                float start = get().a;
                return p =>
                {
                    Color color = get();
                    color.a = Lerp(start, endValue, p);
                    set(color);
                };
            });
        }

        private static Tweener Create(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            Tweener tweener = new Tweener(target, duration, startup);
            DOTween.Add(tweener);
            return tweener;
        }

        private static float Lerp(float from, float to, float p)
        {
            return from + (to - from) * p;
        }
    }
}
