// Stand-in for DOTween (DG.Tweening), not its code: the static entry points and the hidden frame driver.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>The easing curves the game uses (DOTween's default is OutQuad).</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InExpo,
        OutExpo,
        InBack
    }

    public delegate void TweenCallback();

    /// <summary>
    /// Keeps the running top-level tweens and advances them once a frame by Time.deltaTime, from a
    /// driver object made on first use. A tween starts moving in the frame after the one it was made in.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> sTweens = new List<Tween>();
        private static DOTweenRunner sRunner;

        /// <summary>A new empty sequence; it plays from the next frame.</summary>
        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        /// <summary>Kills every tween without completing it.</summary>
        public static void KillAll()
        {
            foreach (Tween tween in sTweens)
            {
                tween.mIsActive = false;
            }
            sTweens.Clear();
        }

        /// <summary>Kills the top-level tweens with this id without completing them.</summary>
        public static void Kill(object id)
        {
            foreach (Tween tween in sTweens.ToArray())
            {
                if (!tween.mIsNested && Equals(tween.mId, id))
                {
                    tween.Kill();
                }
            }
        }

        /// <summary>Kills the top-level tweens of a target, completing them first if asked.</summary>
        internal static void KillTarget(Object target, bool complete)
        {
            foreach (Tween tween in sTweens.ToArray())
            {
                if (!tween.mIsNested && ReferenceEquals(tween.mTarget, target))
                {
                    tween.Kill(complete);
                }
            }
        }

        internal static void Add(Tween tween)
        {
            if (sRunner == null)
            {
                // A new driver (first use, or the old one was destroyed): the old tweens were orphaned.
                sTweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                sRunner = go.AddComponent<DOTweenRunner>();
            }
            tween.mCreatedFrame = Time.frameCount;
            sTweens.Add(tween);
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in sTweens.ToArray())
            {
                if (tween.mIsActive && !tween.mIsNested && tween.mCreatedFrame != Time.frameCount)
                {
                    tween.Advance(deltaTime);
                }
            }
            sTweens.RemoveAll(t => !t.mIsActive || t.mIsNested);
        }
    }

    /// <summary>The hidden driver behaviour (on a DontDestroyOnLoad object).</summary>
    public sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
