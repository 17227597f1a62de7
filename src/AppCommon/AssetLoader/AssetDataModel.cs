using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;

namespace Seldalia.AppCommon.AssetLoader
{
    /// <summary>アセットのパスを組み立てるためのデータモデル</summary>
    public class AssetDataModel
    {
        /// <summary>言語フォルダの前に置く共通のパス</summary>
        public string CommonPath { get; set; }
        /// <summary>アセット名</summary>
        public string Name { get; set; }
        /// <summary>言語ごとのフォルダに置かれているか</summary>
        public bool IsLocalize { get; set; } = true;
        /// <summary>言語フォルダの下にデバイスごとのフォルダがあるか</summary>
        public bool IsAffectedPlatform { get; set; } = false;

        /// <summary>
        /// The folder between CommonPath and Name: the selected language ("Japanese") or "_Common"
        /// when not localized, then "/PC" and so on when platform dependent.
        /// </summary>
        public string GetAssetPath()
        {
            string path = IsLocalize ? Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage.ToString() : "_Common";
            if (IsAffectedPlatform)
            {
                path = $"{path}/{Singleton<RuntimeDeviceManager>.Instance.DeviceModel}";
            }

            return path;
        }
    }
}
