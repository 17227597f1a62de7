using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.Extension
{
    /// <summary>
    /// The coroutine starts when the awaiter is made and runs on CoroutineInsteadManager, so it
    /// does not stop with the object that awaits it.
    /// </summary>
    public class CoroutineAwaiter : INotifyCompletion
    {
        /// <summary>コルーチン終了後に再開する処理</summary>
        private Action Continuation { get; set; }

        /// <summary>コルーチンが終了したかどうか</summary>
        public bool IsCompleted { get; private set; }

        public CoroutineAwaiter(IEnumerator coroutine)
        {
            SingletonMonoBehaviour<CoroutineInsteadManager>.Instance.RegisterCoroutione(coroutine, Complete);
        }

        public void OnCompleted(Action continuation)
        {
            // The coroutine may already have ended while it was being started.
            if (IsCompleted)
            {
                continuation();
                return;
            }

            Continuation = continuation;
        }

        public void GetResult()
        {
        }

        /// <summary>コルーチン終了時に呼ばれる</summary>
        private void Complete()
        {
            IsCompleted = true;
            Action continuation = Continuation;
            Continuation = null;
            continuation?.Invoke();
        }
    }
}
