/*
 * Turns serialized assets into path descriptors. Init reads only the name of each serialized atlas
 * or ScriptableObject and pairs it with a fixed folder. It passes the UI, input key, credit and
 * dialog descriptors to AssetPathManager and keeps the sound descriptors for its own getters. Each
 * getter joins a folder, the model's GetAssetPath segment and the asset name, so Init has to run
 * before any getter is called.
 */
using UnityEngine;
using UnityEngine.U2D;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.AssetLoader;

namespace Seldalia.FS03Common.System
{
    /// <summary>
    /// FS03で共通的なアセットのパスを管理するクラス
    /// </summary>
    public class FS03CommonAssetPathManager : SingletonMonoBehaviour<FS03CommonAssetPathManager> 
    {
        /// <summary>
        /// Passed to AssetPathManager.Init and prefixed only to the soundtrack UI atlas path; the
        /// credit sprite path repeats the same text literally.
        /// </summary>
        private const string UsingMipMapsPath = "UsingMipMaps";
        /// <summary>
        /// 共通的なUIのスプライトアトラスのパス
        /// </summary>
        private const string CommonUIPath = "LocalizedUI";
        /// <inheritdoc cref="CommonUIPath"/>
        [SerializeField]
        private SpriteAtlas targetUISpriteAtlas = default;

        /// <summary>
        /// 共通的な入力キーのスプライトアトラスのパス
        /// </summary>
        private const string CommonInputKeyPath = "KeyGuide";

        /// <summary>
        /// Init reads only the name of this atlas, so it has to be assigned.
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetInputKeySpriteAtlas = default;

        /// <summary>
        /// 共通的なクレジットのテクスチャのパス
        /// </summary>
        private readonly string commonCreditSpritePath = "UsingMipMaps/Credit";
        /// <summary>
        /// Its descriptor sets IsLocalize false and IsAffectedPlatform true, unlike the UI and
        /// input ones.
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetCreditSpriteAtlas = default;

        /// <summary>
        /// 共通的なクレジットページレイアウトデータのパス
        /// </summary>
        private const string CommonCreditPageLayoutDataPath = "Credit/MasterData";
        /// <summary>
        /// Init reads this object's name for the credit page layout descriptor, so it has to be
        /// assigned.
        /// </summary>
        [SerializeField]
        private ScriptableObject targetCreditPageLayoutData = default;

        /// <summary>
        /// 共通的なダイアログ情報のパス
        /// </summary>
        private const string CommonDialogInfoPath = "Dialog/MasterData";
        /// <summary>
        /// Only the name is used, paired with Dialog/MasterData.
        /// </summary>
        [SerializeField]
        private ScriptableObject targetDialogInfoScriptableObject = default;

        /// <summary>
        /// 共通的なサウンドトラックのUIのスプライト名のパス
        /// </summary>
        private const string SoundtrackUISpritePath = "Soundtrack/SoundNames";
        /// <summary>
        /// Its name becomes the last segment of GetSoundtrackUISpriteAtlasPath.
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetSoundtrackUIAtlas = default;

        /// <summary>
        /// 共通的なサウンドトラックの背景画像のパス
        /// </summary>
        private const string SoundtrackBackgroundSpriteAtlasPath = "Soundtrack/Background";
        /// <summary>
        /// The name needs an underscore, because GetSoundtrackBackgroundSpriteAtlasPath replaces
        /// everything after the last one with a number.
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetSoundtrackBackgroundSpriteAtlas = default;

        /// <summary>
        /// 共通的なサウンドマスターデータのパス
        /// </summary>
        private const string CommonSoundtrackDataPath = "Soundtrack/MasterData";

        /// <summary>
        /// 共通的な音源パス
        /// </summary>
        private const string CommonSoundSourcePath = "Soundtrack/SoundSources";

        /// <summary>
        /// 共通的なテキスト音源パス
        /// </summary>
        private const string CommonByteSoundSourcePath = "Soundtrack/ByteSoundSources";

        /// <summary>
        /// The sound master data's name ends GetSoundMasterDataPath.
        /// </summary>
        [SerializeField]
        private ScriptableObject targetSoundMasterData = default;

        /// <summary>
        /// サウンド情報のデータ
        /// </summary>
        private AssetDataModel SoundMasterData { get; set; }

        /// <summary>
        /// サウンドトラックのUIの文字情報のデータ
        /// </summary>
        private AssetDataModel SoundtrackUISpriteAtlasData { get; set; }

        /// <summary>
        /// サウンドトラックの背景情報のデータ
        /// </summary>
        private AssetDataModel SoundtrackBackgroundSpriteAtlasData { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Init()
        {
            // IsLocalize and IsAffectedPlatform are left at their defaults here and for the input
            // and dialog descriptors.
            var ui = new AssetDataModel()
            {
                CommonPath = CommonUIPath,
                Name = targetUISpriteAtlas.name
            };
            var input = new AssetDataModel()
            {
                CommonPath = CommonInputKeyPath,
                Name = targetInputKeySpriteAtlas.name
            };
            // Both credit parts set IsLocalize false and IsAffectedPlatform true, so their paths
            // are built the same way.
            var credit = new PaginationDataModel()
            {
                SpriteAtlasData = new AssetDataModel()
                {
                    CommonPath = commonCreditSpritePath,
                    Name = targetCreditSpriteAtlas.name,
                    IsLocalize = false,
                    IsAffectedPlatform = true
                },
                PageLayoutData = new AssetDataModel()
                {
                    CommonPath = CommonCreditPageLayoutDataPath,
                    Name = targetCreditPageLayoutData.name,
                    IsLocalize = false,
                    IsAffectedPlatform = true
                }
            };
            var dialog = new AssetDataModel()
            {
                CommonPath = CommonDialogInfoPath,
                Name = targetDialogInfoScriptableObject.name
            };
            // The sound descriptors below are not passed here; they are used only by this class's
            // getters.
            Singleton<AssetPathManager>.Instance.Init(UsingMipMapsPath, ui, input, credit, dialog);

            // サウンドのデータを初期化
            SoundMasterData = new AssetDataModel()
            {
                CommonPath = CommonSoundtrackDataPath,
                Name = targetSoundMasterData.name,
                IsLocalize = false
            };
            // IsLocalize is false for all three sound descriptors.
            SoundtrackUISpriteAtlasData = new AssetDataModel()
            {
                CommonPath = SoundtrackUISpritePath,
                Name = targetSoundtrackUIAtlas.name,
                IsLocalize = false
            };
            SoundtrackBackgroundSpriteAtlasData = new AssetDataModel()
            {
                CommonPath = SoundtrackBackgroundSpriteAtlasPath,
                Name = targetSoundtrackBackgroundSpriteAtlas.name,
                IsLocalize = false
            };
        }

        /// <summary>
        /// サウンドマスターデータアセットのパスを取得
        /// </summary>
        /// <returns>サウンドマスターデータアセットのパス</returns>
        public string GetSoundMasterDataPath()
        {
            // The result has no UsingMipMaps prefix: it is Soundtrack/MasterData, then the
            // GetAssetPath segment, then the name.
            return $"{SoundMasterData.CommonPath}/{SoundMasterData.GetAssetPath()}/{SoundMasterData.Name}";
        }

        /// <summary>
        /// 音源アセットのパスを取得
        /// </summary>
        /// <param name="soundName"></param>
        /// <returns></returns>
        public string GetSoundSourcePath(string soundName)
        {
            // This is a plain join with no GetAssetPath segment; for example, "Theme01" gives
            // "Soundtrack/SoundSources/Theme01".
            return $"{CommonSoundSourcePath}/{soundName}";
        }

        /// <summary>
        /// バイトとしての音源アセットのパスを取得
        /// </summary>
        /// <param name="soundName"></param>
        /// <returns></returns>
        public string GetByteSoundSourcePath(string soundName)
        {
            // The export class calls this to load a sound as a TextAsset.
            return $"{CommonByteSoundSourcePath}/{soundName}";
        }


        /// <summary>
        /// サウンドトラックUIのスプライトアトラスアセットのパスを取得
        /// </summary>
        /// <returns>サウンドトラックUIのスプライトアトラスアセットのパス</returns>
        public string GetSoundtrackUISpriteAtlasPath()
        {
           // Only this getter adds the UsingMipMaps prefix before the folder.
           return $"{UsingMipMapsPath}/{SoundtrackUISpriteAtlasData.CommonPath}/{SoundtrackUISpriteAtlasData.GetAssetPath()}/{SoundtrackUISpriteAtlasData.Name}";
        }


        /// <summary>
        /// サウンドトラック背景のスプライトアトラスアセットのパスを取得
        /// </summary>
        /// <param name="number">背景のインデックス</param>
        /// <returns>サウンドトラック背景のスプライトアトラスアセットのパス</returns>
        public string GetSoundtrackBackgroundSpriteAtlasPath(int number)
        {
            var backgroundName = SoundtrackBackgroundSpriteAtlasData.Name;
            // The last underscore marks where the number goes; a name without one returns null
            // below.
            var index = backgroundName.LastIndexOf("_");
            if (index < 0)
            {
                Debug.LogErrorFormat("対象のファイル名が正しくつけられていません。default値を返します。：{0}", backgroundName);
                return null;
            }

            // Remove keeps the underscore itself: "Background_0" becomes "Background_".
            backgroundName = backgroundName.Remove(index+1);
            // D1 pads to at least one digit, so 3 gives "Background_3" and 12 gives
            // "Background_12".
            return $"{SoundtrackBackgroundSpriteAtlasData.CommonPath}/{SoundtrackBackgroundSpriteAtlasData.GetAssetPath()}/{backgroundName}{number:D1}";
        }
    }
}
