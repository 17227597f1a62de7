/*
 * Base for components that localize content of type T: subclasses supply the path, load the
 * content asynchronously and apply it. The shared token source cancels a running load, and
 * useCommonData switches the path lookup to common data.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Seldalia.AppCommon.Localize
{
    public abstract class ABaseLocalizeContent<T> : MonoBehaviour
    {
        protected CancellationTokenSource CancelTokenSource { get; set; }

        protected bool useCommonData = false;

        /// <summary>ローカライズコンテンツのファイルパスを取得</summary>
        protected abstract string GetLocalizeContentFilePath();

        /// <summary>ローカライズコンテンツを読み込む</summary>
        protected abstract Task<T> LoadLocalizeContent(string path);

        /// <summary>ローカライズコンテンツを設定する</summary>
        protected abstract void SetLocalizeContent(T localizeData);
    }
}
