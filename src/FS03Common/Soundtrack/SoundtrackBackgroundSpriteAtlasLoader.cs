/*
 * Loads the sprite atlases for a soundtrack's background one index at a time and caches the sprite
 * taken from each atlas in BackgroundSprites, so an index whose sprite is already set is not
 * fetched again. Init must run first to size the array. LoadingBackground sets the index and calls
 * LoadSpriteAtlas, which waits out a running load, asks the asset path manager for that index's
 * atlas and takes the sprite named by the base name plus the index. RemoveLoadedAssets cancels a
 * pending load, empties the cache and releases every atlas path recorded in LoadedAssetPaths.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.U2D;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.System;
using Seldalia.AppCommon.Extension;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackBackgroundSpriteAtlasLoader : ABaseSpriteAtlasLoader
    {
        private string BackgroundSpriteName { get; set; }
        
        /// <summary>
        /// ロードするSpriteの要素数
        /// </summary>
        private int LoadSpriteNumber { get; set; }
        
        /// <summary>
        /// サウンドトラックの背景に使用するSpriteたちを格納しているSpriteの配列
        /// </summary>
        public Sprite[] BackgroundSprites { get; private set; }

        /// <summary>
        /// スプライトの初期化
        /// </summary>
        /// <param name="backgroundSpriteName">サウンドトラックの背景に使用するSpriteの名前</param>
        /// <param name="spriteCount">サウンドトラック中のサウンドの数</param>
        public void Init(string backgroundSpriteName, int spriteCount)
        {
            BackgroundSpriteName = backgroundSpriteName;

            // The array is sized by spriteCount, so valid indices run from 0 to spriteCount - 1. A
            // larger index passed to LoadingBackground throws when the array is read.
            BackgroundSprites = new Sprite[spriteCount];
        }
        
        /// <summary>
        ///サウンドを再生している背景に使用するスプライトをロードする
        /// </summary>
        /// <returns></returns>
        public override async Task LoadSpriteAtlas()
        {
            if (IsLoading)
            {
                // Awaiting the iterator runs it as a coroutine, so a second call waits for the first
                // load.
                await WaitLoading();
            }

            // The number is kept here, since a later LoadingBackground call sets LoadSpriteNumber
            // while this load awaits.
            var loadSpriteNumber = LoadSpriteNumber;
            // Example: once index 2 has loaded, BackgroundSprites[2] is set, so a second request
            // for index 2 skips the load and returns at once.
            if (BackgroundSprites[loadSpriteNumber] == null)
            {
                CancelTokenSource = new CancellationTokenSource();
                
                IsLoading = true;

                var loadAssetPath = GetAssetPath();

                var loadedSpriteAtlas = await Singleton<AssetLoadManager>.Instance.LoadAsset<SpriteAtlas>(loadAssetPath, CancelTokenSource.Token);
                
                //読み込み途中で処理が終了した場合は読み込んだリソースを解放して終了
                if (CancelTokenSource.IsCancellationRequested)
                {
                    Debug.LogWarning("サウンドトラック背景読み込みがキャンセルされました");
                    
                    // The cancelled atlas is released here because it never reaches
                    // LoadedAssetPaths, the list that RemoveLoadedAssets releases.
                    Singleton<AssetLoadManager>.Instance.RemoveAssetReference(loadAssetPath);

                    return;
                }
                
                CancelTokenSource.Dispose();
                CancelTokenSource = null;
                
                LoadedAssetPaths.Add(loadAssetPath);
                
                // Example: a base name "bg" with index 3 gives the sprite name "bg3".
                var spriteName = $"{BackgroundSpriteName}{loadSpriteNumber}";
                
                BackgroundSprites[loadSpriteNumber] = loadedSpriteAtlas.GetSprite(spriteName);
                
                IsLoading = false;
            }
        }

        /// <summary>
        /// 背景を読み込んでいる最中の場合はスプライト読み込みの完了を待つ
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public async Task LoadingBackground(int number)
        {
            LoadSpriteNumber = number;
            
            await LoadSpriteAtlas();
        }

        /// <summary>
        /// Reads LoadSpriteNumber at call time. LoadSpriteAtlas calls this with no await after
        /// capturing the index, so the path matches the captured index.
        /// </summary>
        protected override string GetAssetPath()
        {
            return SingletonMonoBehaviour<FS03CommonAssetPathManager>.Instance
                .GetSoundtrackBackgroundSpriteAtlasPath(LoadSpriteNumber);
        }

        private global::System.Collections.IEnumerator WaitLoading()
        {
            yield return new WaitWhile(() => IsLoading);
        }
        
        /// <summary>
        /// ロード済みのアセットのリムーブ
        /// </summary>
        public void RemoveLoadedAssets()
        {
            // ロード中の場合はキャンセル
            if (CancelTokenSource != null)
            {
                // After cancellation, the running load releases its atlas itself instead of adding
                // it to LoadedAssetPaths.
                CancelTokenSource.Cancel();
            }

            for (var i = 0; i < BackgroundSprites.Length; i++)
            {
                BackgroundSprites[i] = null;
            }
            
            // The list is cleared after the release, so a second call releases nothing twice.
            foreach (string loadedAssetPath in LoadedAssetPaths)
            {
                Singleton<AssetLoadManager>.Instance.RemoveAssetReference(loadedAssetPath);
            }
            LoadedAssetPaths.Clear();
        }
    }
}
