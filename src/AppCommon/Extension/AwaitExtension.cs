/*
 * Lets a coroutine or a ResourceRequest be awaited directly, through extension GetAwaiter methods
 * that return the matching awaiter.
 */
using System.Collections;
using UnityEngine;

namespace Seldalia.AppCommon.Extension
{
    /// <summary>
    /// コルーチンとリソース読み込みをawaitできるようにする拡張
    /// </summary>
    public static class AwaitExtension
    {
        /// <summary>
        /// コルーチンをCoroutineInsteadManager上で動かし、終了したら再開する
        /// </summary>
        public static CoroutineAwaiter GetAwaiter(this IEnumerator coroutine)
        {
            // Creating the awaiter starts the coroutine at once, before anything awaits it.
            return new CoroutineAwaiter(coroutine);
        }

        /// <summary>
        /// リソースの読み込み完了を待ち、読み込んだアセットを返す
        /// </summary>
        public static ResourceRequestAwaiter GetAwaiter(this ResourceRequest resourceRequest)
        {
            return new ResourceRequestAwaiter(resourceRequest);
        }
    }
}
