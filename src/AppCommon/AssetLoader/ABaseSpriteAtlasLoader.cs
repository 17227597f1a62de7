/*
 * Loads one sprite atlas through the shared AssetLoadManager and records each path it loaded, so
 * RemoveSpriteAtlas gives back exactly as many references as were taken. Subclasses supply only
 * the path through GetAssetPath. LoadSpriteAtlas may be called more than once, and each call adds
 * one entry.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.U2D;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.AssetLoader
{
    /// <summary>
    /// スプライトアトラスを読み込むための基底クラス
    /// </summary>
    public abstract class ABaseSpriteAtlasLoader
    {
        /// <summary>読み込んだスプライトアトラス</summary>
        public SpriteAtlas SpriteAtlasData { get; private set; }

        /// <summary>読み込み中かどうか</summary>
        protected bool IsLoading { get; set; }

        /// <summary>読み込みのキャンセル用</summary>
        protected CancellationTokenSource CancelTokenSource { get; set; }

        /// <summary>
        /// One entry per completed load, so RemoveSpriteAtlas gives back each reference taken.
        /// </summary>
        protected List<string> LoadedAssetPaths { get; private set; } = new List<string>();

        /// <summary>読み込むスプライトアトラスのパス</summary>
        protected abstract string GetAssetPath();

        /// <summary>スプライトアトラスを読み込む</summary>
        public virtual async Task LoadSpriteAtlas()
        {
            string loadAssetPath = GetAssetPath();
            SpriteAtlasData = await Singleton<AssetLoadManager>.Instance.LoadAsset<SpriteAtlas>(loadAssetPath);
            // Added once per finished call, even for a path already in the list, because each
            // LoadAsset call takes its own reference.
            LoadedAssetPaths.Add(loadAssetPath);
        }

        /// <summary>読み込んだスプライトアトラスを全て解放する</summary>
        public void RemoveSpriteAtlas()
        {
            foreach (string loadedAssetPath in LoadedAssetPaths)
            {
                Singleton<AssetLoadManager>.Instance.RemoveAssetReference(loadedAssetPath);
            }

            // Clearing after the loop means a second RemoveSpriteAtlas gives back nothing more.
            LoadedAssetPaths.Clear();
            SpriteAtlasData = null;
        }
    }
}
