using Seldalia.AppCommon.System;

namespace Seldalia.FS03Common.RuntimeData
{
    /// <summary>
    /// FS03のアプリ実行中に保持するデータを管理する（シーンをまたいで保持し、保存はしない）
    /// </summary>
    public class FS03RuntimeDataManager : Singleton<FS03RuntimeDataManager>
    {
        /// <summary>
        /// 選択中のサウンドトラックのIndex
        /// </summary>
        public int CurrentSelectedSoundtrackIndex { get; set; }

        /// <summary>
        /// サウンドトラックを一度でも再生したかどうか
        /// </summary>
        public bool HasPlayedSoundtrack { get; set; }
    }
}
