// Stand-in for DOTween (DG.Tweening), not its code: tweens, tweeners and sequences with loops, ease and kill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Base of tweeners and sequences. Time runs inside one loop from 0 to Duration; at the end a
    /// looping tween restarts from its start values (loops -1 = forever).
    /// </summary>
    public abstract class Tween
    {
        /// <summary>Float time steps (0.02f) are summed in double; this tolerance makes 115 of them reach 2.3.</summary>
        internal const double Eps = 1e-4;

        internal UnityEngine.Object mTarget;
        internal object mId;
        internal Ease mEase = Ease.OutQuad;
        internal int mLoops = 1;
        internal bool mIsActive = true;
        internal bool mIsNested;
        internal int mCreatedFrame;
        private double mPosition;
        private int mCompletedLoops;
        private bool mPlayed;

        internal abstract double Duration { get; }

        /// <summary>Shows the tween at time `to` of its loop; `from` &lt; 0 means the loop just began.
        /// Returns false when it must stop (its target was destroyed).</summary>
        internal abstract bool Render(double from, double to);

        /// <summary>Puts back the start values, for a loop restart.</summary>
        internal abstract void Rewind();

        /// <summary>Stops the tween; with complete it first jumps to its end (firing what is left).</summary>
        public void Kill(bool complete = false)
        {
            if (!mIsActive || mIsNested)
            {
                return;
            }
            if (complete)
            {
                Render(mPlayed ? mPosition : -1, Duration);
            }
            mIsActive = false;
        }

        internal void Advance(float deltaTime)
        {
            double from = mPlayed ? mPosition : -1;
            double to = mPosition + deltaTime;
            mPlayed = true;
            while (mIsActive)
            {
                double duration = Duration;
                bool loopEnds = to >= duration - Eps;
                if (!Render(from, loopEnds ? duration : to))
                {
                    mIsActive = false;
                    return;
                }
                if (!loopEnds)
                {
                    mPosition = to;
                    return;
                }
                mCompletedLoops++;
                if (!mIsActive || duration <= 0 || (mLoops >= 0 && mCompletedLoops >= mLoops))
                {
                    mIsActive = false;
                    return;
                }
                Rewind();
                to = Math.Max(0, to - duration);
                from = -1;
                mPosition = 0;
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InExpo:
                    return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InBack:
                    const float s = 1.70158f;
                    return t * t * ((s + 1) * t - s);
                default:
                    return t * (2 - t);
            }
        }
    }

    /// <summary>
    /// Moves one value of one target. The start value is read when it first plays; `startup` reads
    /// it and returns the setter for an eased progress (0 = start, 1 = end).
    /// </summary>
    public sealed class Tweener : Tween
    {
        private readonly float mDuration;
        private readonly Func<Action<float>> mStartup;
        private Action<float> mSetter;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            mTarget = target;
            mDuration = duration;
            mStartup = startup;
        }

        internal override double Duration
        {
            get { return mDuration; }
        }

        internal override bool Render(double from, double to)
        {
            if (mTarget == null)
            {
                return false;
            }
            if (mSetter == null)
            {
                mSetter = mStartup();
            }
            float progress = mDuration <= 0 || to >= mDuration - Eps ? 1f : (float)Math.Max(0, to / mDuration);
            mSetter(Evaluate(mEase, progress));
            return true;
        }

        internal override void Rewind()
        {
            if (mSetter != null && mTarget != null)
            {
                mSetter(Evaluate(mEase, 0));
            }
        }
    }

    /// <summary>
    /// A timeline of tweens and callbacks. Append (and AppendInterval/AppendCallback) go after the whole
    /// length so far, inserted tweens included; Join starts with the last appended tween; Insert puts a
    /// tween at an absolute time. Its nested tweens are driven only by it.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public double mStart;
            public Tween mTween;
            public TweenCallback mCallback;
        }

        private readonly List<Item> mItems = new List<Item>();
        private double mDuration;
        private double mLastAppendStart;

        internal Sequence()
        {
        }

        internal override double Duration
        {
            get { return mDuration; }
        }

        public Sequence Append(Tween tween)
        {
            mLastAppendStart = mDuration;
            return Insert((float)mLastAppendStart, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert((float)mLastAppendStart, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.mIsNested = true;
            AddItem(new Item { mStart = atPosition, mTween = tween });
            mDuration = Math.Max(mDuration, atPosition + tween.Duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            mDuration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            AddItem(new Item { mStart = mDuration, mCallback = callback });
            return this;
        }

        /// <summary>Keeps the items ordered by start time (same start: in the order added).</summary>
        private void AddItem(Item item)
        {
            int index = mItems.FindIndex(i => i.mStart > item.mStart);
            mItems.Insert(index < 0 ? mItems.Count : index, item);
        }

        internal override bool Render(double from, double to)
        {
            foreach (Item item in mItems)
            {
                if (item.mCallback != null)
                {
                    if (from < item.mStart - Eps && to >= item.mStart - Eps)
                    {
                        try
                        {
                            item.mCallback();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.ToString());
                        }
                        if (!mIsActive)
                        {
                            return true;
                        }
                    }
                    continue;
                }
                double end = item.mStart + item.mTween.Duration;
                bool reached = to >= item.mStart - Eps;
                bool notDoneBefore = from < end - Eps || from < 0;
                if (reached && notDoneBefore && !item.mTween.Render(from - item.mStart, to - item.mStart))
                {
                    return false;
                }
            }
            return true;
        }

        internal override void Rewind()
        {
            for (int i = mItems.Count - 1; i >= 0; i--)
            {
                mItems[i].mTween?.Rewind();
            }
        }
    }
}
