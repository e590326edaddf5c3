// Stand-in for the ET framework's ETTask (namespace ET), not its code: an awaitable task for async methods, completed synchronously.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace ET
{
    /// <summary>
    /// A task without a result. Continuations run at once, on the caller of SetResult/SetException
    /// (no threads, no SynchronizationContext).
    /// </summary>
    [AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder))]
    public sealed class ETTask : ICriticalNotifyCompletion
    {
        private bool mIsCompleted;
        private Exception mException;
        private Action mContinuation;

        /// <summary>A pending task, finished later by SetResult or SetException.</summary>
        public static ETTask Create()
        {
            return new ETTask();
        }

        public bool IsCompleted
        {
            get { return mIsCompleted; }
        }

        public ETTask GetAwaiter()
        {
            return this;
        }

        /// <summary>Rethrows the task's exception, if it failed.</summary>
        public void GetResult()
        {
            if (mException != null)
            {
                ExceptionDispatchInfo.Capture(mException).Throw();
            }
        }

        public void OnCompleted(Action continuation)
        {
            UnsafeOnCompleted(continuation);
        }

        public void UnsafeOnCompleted(Action continuation)
        {
            if (mIsCompleted)
            {
                continuation();
                return;
            }
            mContinuation += continuation;
        }

        public void SetResult()
        {
            Finish(null);
        }

        public void SetException(Exception exception)
        {
            Finish(exception ?? new ArgumentNullException(nameof(exception)));
        }

        /// <summary>
        /// Starts the task without awaiting it; an exception inside is written with Debug.LogError.
        /// </summary>
        public void Coroutine()
        {
            UnsafeOnCompleted(() =>
            {
                if (mException != null)
                {
                    UnityEngine.Debug.LogError(mException.ToString());
                }
            });
        }

        private void Finish(Exception exception)
        {
            if (mIsCompleted)
            {
                throw new InvalidOperationException("ETTask is already completed");
            }
            mIsCompleted = true;
            mException = exception;
            Action continuation = mContinuation;
            mContinuation = null;
            continuation?.Invoke();
        }
    }

    /// <summary>The builder the compiler uses for `async ETTask` methods.</summary>
    public struct ETAsyncTaskMethodBuilder
    {
        private ETTask mTask;

        public static ETAsyncTaskMethodBuilder Create()
        {
            return new ETAsyncTaskMethodBuilder { mTask = ETTask.Create() };
        }

        public ETTask Task
        {
            get { return mTask; }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
            mTask.SetResult();
        }

        public void SetException(Exception exception)
        {
            mTask.SetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            IAsyncStateMachine box = stateMachine;
            awaiter.OnCompleted(box.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            IAsyncStateMachine box = stateMachine;
            awaiter.UnsafeOnCompleted(box.MoveNext);
        }
    }
}
