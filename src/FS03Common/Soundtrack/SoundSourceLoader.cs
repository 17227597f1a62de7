using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.System;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// Holds at most one current audio clip; replaced or cancelled loads are queued in a list and
    /// released only when RemoveUnnecessaryAssetReferense runs.
    /// </summary>
    public class SoundSourceLoader
    {
        /// <summary>
        /// ロードしたいアセットアドレスの取得、保持を行います
        /// </summary>
        private string LoadAssetPath { get; set; }
        
        /// <summary>
        /// ロードしたサウンドトラックのオーディオクリップ
        /// </summary>
        public AudioClip SoundSourceAudioClip { get; private set; }
        
        /// <summary>
        /// 破棄対象アセットパスリスト
        /// </summary>
        private List<string> RemoveAssetPathList { get; set; } = new List<string>();

        /// <summary>
        /// サウンドトラックをロードする
        /// </summary>
        /// <param name="soundName">サウンドソース名</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns></returns>
        public async Task LoadSoundSource(string soundName, CancellationToken token)
        {
            var loadAssetPath = SingletonMonoBehaviour<FS03CommonAssetPathManager>.Instance.GetSoundSourcePath(soundName);
            
            Debug.Log(loadAssetPath);
            
            // The token is not passed to the load, so a cancelled request still finishes loading
            // and must be released afterwards.
            var audioClip = await Singleton<AssetLoadManager>.Instance.LoadAsset<AudioClip>(loadAssetPath);

            //ロード途中でキャンセルされた場合はオーディオクリップを代入しない
            if (token.IsCancellationRequested)
            {
                Debug.Log("アセット読み込みの中断" + loadAssetPath);

                // A cancelled load keeps the current clip and path, but its reference is still
                // queued so it gets released.
                RemoveAssetPathList.Add(loadAssetPath);
                
                return;
            }
            
            //すでに読み込んでいた場合は破棄対象にする
            if (LoadAssetPath != null)
            {
                // The old path is queued before being overwritten so its reference is not lost.
                RemoveAssetPathList.Add(LoadAssetPath);
            }
            
            LoadAssetPath = loadAssetPath;

            SoundSourceAudioClip = audioClip;
        }

        /// <summary>
        /// 破棄対象のアセットを破棄する
        /// </summary>
        public void RemoveUnnecessaryAssetReferense()
        {
            foreach (var assetPath in RemoveAssetPathList)
            {
                Singleton<AssetLoadManager>.Instance.RemoveAssetReference(assetPath);
            }
            
            RemoveAssetPathList.Clear();
        }

        /// <summary>
        /// 全てのアセット参照を解放する
        /// </summary>
        public void RemoveAllAssetReferense()
        {
            // Null means nothing was loaded yet, so there is nothing extra to queue. The path is
            // forgotten once queued, so a later load or call does not release it again.
            if (LoadAssetPath != null)
            {
                RemoveAssetPathList.Add(LoadAssetPath);
                LoadAssetPath = null;
            }

            // The clip is cleared before the release so no caller keeps using an asset whose
            // reference has been dropped.
            SoundSourceAudioClip = null;
            
            RemoveUnnecessaryAssetReferense();
        }
    }
}
