// Stand-in for Unity's MonoBehaviour and coroutines (not Unity's code): scripts whose Awake/Start/Update... the Engine calls by reflection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the game's scripts. Engine calls Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy...</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool mAwoken;
        [NonSerialized] internal bool mOnEnabled;
        [NonSerialized] internal bool mStarted;
        [NonSerialized] internal bool mStartQueued;
        [NonSerialized] internal readonly List<Coroutine> mRoutines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now; the engine resumes it later.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.mLive || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            mRoutines.Add(c);
            Engine.sCoroutines.Add(c);
            Engine.Resume(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in mRoutines.ToArray())
            {
                Engine.EndCoroutine(c);
            }
        }

    }

    /// <summary>Base of what a coroutine can yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal bool mDone;
        internal bool mRunning;
        internal object mWait;
        internal int mYieldFrame;
        internal double mWaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoutine = routine;
        }
    }

    /// <summary>Waits this many seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    /// <summary>Waits for the next fixed step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
