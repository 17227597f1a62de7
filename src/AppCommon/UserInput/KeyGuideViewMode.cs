namespace Seldalia.AppCommon.UserInput
{
    /// <summary>キーガイド表示モード</summary>
    public enum KeyGuideViewMode
    {
        /// <summary>インスペクタ上で設定</summary>
        None,

        /// <summary>常に非表示</summary>
        NotShow,

        /// <summary>最後の入力操作を表示する</summary>
        ShowLatest,

        /// <summary>自分自身のModelにセットされている入力操作を表示する</summary>
        ShowSelf,
    }
}
