/*
 * Loads one ScriptableObject master data asset through AssetLoadManager and holds a single loaded
 * path at a time. LoadMasterData resolves the path and returns early if it is unchanged. Otherwise
 * it releases the previous asset reference, then loads and stores the new asset. OnDestroy either
 * cancels a load still running or releases the loaded reference.
 */
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;
using System.Threading;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// マスターデータをロードするための基底クラス
    /// </summary>
    public abstract class ABaseMasterDataLoader<T> : ABaseLocalizeContent<T> where T : ScriptableObject
    {
        /// <summary>マスターデータ</summary>
        public T MasterData { get; private set; }
        /// <summary>読み込んだ際のアセットパス</summary>
        private string LoadAssetPath { get; set; }

        protected override async Task<T> LoadLocalizeContent(string path)
        {
            return await Singleton<AssetLoadManager>.Instance.LoadAsset<T>(path, CancelTokenSource.Token);
        }

        protected override void SetLocalizeContent(T localizeData)
        {
            MasterData = localizeData;
        }

        /// <summary>マスターデータを読み込む</summary>
        public async Task LoadMasterData()
        {
            // The token source exists only while LoadMasterData runs. Both the early return and
            // the normal finish dispose it, which is how OnDestroy tells a running load from a
            // finished one.
            CancelTokenSource = new CancellationTokenSource();

            string newLoadAssetPath = GetLocalizeContentFilePath();
            // 同じデータの場合は読み込まずに処理を完了させる
            if (LoadAssetPath != null)
            {
                if (LoadAssetPath == newLoadAssetPath)
                {
                    Debug.LogFormat("同じデータのため、読み込み処理は行わない:{0}", newLoadAssetPath);
                    DisposeCancelTokenSource();
                    return;
                }

                // The old asset is released before the new path loads, so switching data never
                // holds both references.
                RemoveLoadedAsset();
            }

            // The path is stored before the await, so if the object is destroyed mid-load,
            // OnDestroy sees a path plus a live token and cancels instead of releasing.
            LoadAssetPath = newLoadAssetPath;
            Debug.Log(LoadAssetPath);
            SetLocalizeContent(await LoadLocalizeContent(LoadAssetPath));
            DisposeCancelTokenSource();
        }

        /// <summary>キャンセルトークンソースを破棄する</summary>
        private void DisposeCancelTokenSource()
        {
            if (CancelTokenSource == null)
            {
                return;
            }

            CancelTokenSource.Dispose();
            CancelTokenSource = null;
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

            if (CancelTokenSource != null)
            {
                CancelTokenSource.Cancel();
                Debug.LogWarningFormat("Task読み込みをキャンセルしました：{0}", LoadAssetPath);
            }
            else
            {
                RemoveLoadedAsset();
            }
        }

        /// <summary>
        /// 読み込んだアセットメモリの解放処理
        /// ゲームオブジェクトが破棄または次のデータの読み込みが行われた際に行う
        /// </summary>
        private void RemoveLoadedAsset()
        {
            MasterData = default;
            Singleton<AssetLoadManager>.Instance.RemoveAssetReference(LoadAssetPath);
        }
    }
}
