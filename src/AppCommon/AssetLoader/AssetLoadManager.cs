using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.AssetLoader
{
    /// <summary>
    /// Resourcesからのアセット読み込みを、パスごとに参照数を数えて共有するマネージャークラス
    /// </summary>
    public class AssetLoadManager : Singleton<AssetLoadManager>
    {
        /// <summary>パスごとの読み込み済みアセット</summary>
        private Dictionary<string, ResourceCacheModel> ResourceCaches { get; set; } = new Dictionary<string, ResourceCacheModel>();

        /// <summary>
        /// Each call adds one reference to the path, to be given back with RemoveAssetReference.
        /// A load whose token is cancelled by the time it completes gives its reference back
        /// itself and returns null; a missing asset also returns null.
        /// </summary>
        public async Task<T> LoadAsset<T>(string path, CancellationToken token = default) where T : Object
        {
            if (!ResourceCaches.TryGetValue(path, out ResourceCacheModel resourceCache))
            {
                resourceCache = new ResourceCacheModel();
                ResourceCaches.Add(path, resourceCache);
            }

            await resourceCache.LoadAsset(path);

            if (token.IsCancellationRequested)
            {
                Debug.LogWarningFormat("読み込みがキャンセルされたため、参照を解放します：{0}", path);
                RemoveAssetReference(path);
                return null;
            }

            return resourceCache.Asset as T;
        }

        /// <summary>参照を一つ減らし、参照がなくなったら解放する</summary>
        public void RemoveAssetReference(string path)
        {
            if (path == null || !ResourceCaches.TryGetValue(path, out ResourceCacheModel resourceCache))
            {
                Debug.LogWarningFormat("読み込まれていないアセットです：{0}", path);
                return;
            }

            resourceCache.RemoveAssetReference();
            if (resourceCache.ReferenceCount <= 0)
            {
                ResourceCaches.Remove(path);
            }
        }
    }
}
