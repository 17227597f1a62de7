namespace Seldalia.AppCommon.Pagination
{
    /// <summary>表示する画像のカテゴリー</summary>
    public enum ImageCategory
    {
        /// <summary>
        /// The sizes in the comments are image pixels; only Normal and CloseUp are used as path
        /// folders.
        /// </summary>
        None = -1,

        /// <summary> 小さめ 1336 × 1002 </summary>
        Normal,
        /// <summary>四角 424 × 424 </summary>
        Cursor,
        /// <summary>大きめ 1536 × 1152 </summary>
        CloseUp,
        /// <summary> 背景 1920 × 1080 </summary>
        Background,
    }
}
