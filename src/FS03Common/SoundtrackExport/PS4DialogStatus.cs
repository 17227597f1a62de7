namespace Seldalia.FS03Common.SoundtrackExport
{
    /// <summary>PSダイアログ状態</summary>
    public enum PS4DialogStatus
    {
        /// <summary>なし</summary>
        None = -2,

        /// <summary>エラー</summary>
        Error = -1,

        /// <summary>ダイアログクローズ後</summary>
        FinishSubmit = 0 ,

        /// <summary>キャンセルされた</summary>
        FinishCancel = 1,

        /// <summary>ダイアログ表示中</summary>
        Showing = 2,
    }
}
