/*
 * Base for a UI Image whose sprite loads asynchronously from a localized path, falling back once
 * to common data when that load gives null. SetLocalizeImageContent hides the image with zero
 * alpha while loading and restores full alpha only when a sprite arrives. A non-null
 * CancelTokenSource marks a load in progress. A new load waits for it to clear, and
 * RemoveLoadedAsset cancels it instead of releasing the asset.
 */
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Extension;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// ローカライズした画像のための基底クラス
    /// </summary>
    [RequireComponent(typeof(Image))]
    public abstract class ALocalizedImage : ABaseLocalizeContent<Sprite>
    {
        [SerializeField]
        protected Image targetImage;
        protected string LoadAssetPath { get; set; }

        private void Reset()
        {
            targetImage = GetComponent<Image>();
        }

        protected async Task SetLocalizeImageContent()
        {
            // 非同期処理中に非表示状態にされ、非同期処理の完了前に表示状態に戻った場合
            // 読み込み中扱いになり同時に読み込みする前の画像も表示できなかったため、読み込みを待機するようにした
            if (CancelTokenSource != null)
            {
                await WaitLoading();
            }

            CancelTokenSource = new CancellationTokenSource();
            // Keeps the RGB tint but makes the image fully transparent, so nothing shows while the
            // new sprite loads.
            targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, 0f);

            LoadAssetPath = GetLocalizeContentFilePath();
            Debug.LogFormat("Obj:{0} Path:{1}", gameObject.name, LoadAssetPath);
            var sprite = await LoadLocalizeContent(LoadAssetPath);
            if (sprite == null)
            {
                // The flag is set only around the path lookup, so just the fallback path comes
                // from common data and later lookups stay localized.
                useCommonData = true;
                LoadAssetPath = GetLocalizeContentFilePath();
                useCommonData = false;
                sprite = await LoadLocalizeContent(LoadAssetPath);
            }

            SetLocalizeContent(sprite);
            CancelTokenSource.Dispose();
            CancelTokenSource = null;

            if (sprite == null)
            {
                Debug.LogWarningFormat("読み込みが失敗したか、キャンセルされたため、透明状態で表示：{0}", LoadAssetPath);
                return;
            }
            
            targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, 1f);
        }

        protected override void SetLocalizeContent(Sprite localizeContent)
        {
            targetImage.sprite = localizeContent;
        }

        /// <summary>
        /// オブジェクトが破棄された際に実行する
        /// </summary>
        private void OnDestroy()
        {
            if (LoadAssetPath == null)
            {
                return;
            }
            
            RemoveLoadedAsset();
        }

        /// <summary>
        /// 読み込んだアセットメモリの解放処理
        /// ゲームオブジェクトが破棄または次のデータの読み込みが行われた際に行う
        /// </summary>
        protected void RemoveLoadedAsset()
        {
            // While a load runs, only cancelling happens; the sprite and the asset reference are
            // left as they are.
            if(CancelTokenSource != null)
            {
                CancelTokenSource.Cancel();
                Debug.LogWarningFormat("Task読み込みをキャンセルしました：{0}", LoadAssetPath);
            }
            else
            {
                targetImage.sprite = null;
                Singleton<AssetLoadManager>.Instance.RemoveAssetReference(LoadAssetPath);
            }
        }

        private IEnumerator WaitLoading()
        {
            yield return new WaitUntil(() => CancelTokenSource == null);
        }
    }
}
