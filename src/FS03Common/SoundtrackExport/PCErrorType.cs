namespace Seldalia.FS03Common.SoundtrackExport
{
    /// <summary>PCエクスポートのエラー</summary>
    public enum PCErrorType
    {
        /// <summary>エラーなし</summary>
        None = 0,

        /// <summary>エラー失敗</summary>
        Failed = -1,

        /// <summary>帯域不足</summary>
        NotCapacity = -2,
    }
}
