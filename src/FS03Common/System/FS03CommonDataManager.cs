using Seldalia.AppCommon.System;

namespace Seldalia.FS03Common.System
{
    /// <summary>
    /// FS03のアプリを通して、共通的なデータの管理をする
    /// </summary>
    public class FS03CommonDataManager : Singleton<FS03CommonDataManager>
    {
        /// <summary>
        /// サウンドトラックを出力するディレクトリ名
        /// </summary>
        public string SoundtrackExportDirectoryName { get; set;} = "";
    }
}
