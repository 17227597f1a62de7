/*
 * Lets callers outside coroutines, such as Rx chains, run a coroutine on this persistent singleton
 * and get a callback when it ends: RegisterCoroutione starts ProcessCoroutine, which waits for the
 * target and then invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Seldalia.AppCommon.System
{
    /// <summary>
    /// UniRXについて逐一コルーチンを使用せずに落ち着かせたい場合に使用する。
    /// ゲームごとにメソッドがRxにより、追いづらくなっているのが問題になることがあるので
    /// 開発ポリシーに基づいて実装・使用すること。
    /// --- 例 ---
    /// コルーチン開始>>直列処理(直列に書けて追いやすい＝稼働の安定＝運用しやすい)
    /// Rx開始>>コルーチン>>コルーチン完了>ライフサイクル完了>(コールバック)追っかけ一貫性がない>>Rx完了
    /// ---------
    /// </summary>
    public class CoroutineInsteadManager : SingletonMonoBehaviour<CoroutineInsteadManager>
    {
        /// Rx等からコールされたとき、引数のコルーチンを動かした後、コールバックメソッドを起動させる
        /// コールバック先での処理群にまとめる方針
        public void RegisterCoroutione(IEnumerator targetCoroutine, Action callback)
        {
            StartCoroutine(ProcessCoroutine(targetCoroutine, callback));

        }

        /// 対象のコルーチンの完了を待ってからコールバックを呼び出す
        private IEnumerator ProcessCoroutine(IEnumerator targetCoroutine, Action callback)
        {
            yield return targetCoroutine;
            // A null callback throws here, after the target has already run to its end.
            callback();
        }

    }

}
