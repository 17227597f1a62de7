namespace Seldalia.AppCommon.UserInput
{

    /// <summary>InputActionで使用するアクションマップ列挙型</summary>
    public enum UserInputActionMap
    {
        /// <summary>未定義</summary>
        None = 0,
        /// <summary>Navigate</summary>
        Navigate,
        /// <summary>Submit</summary>
        Submit,
        /// <summary>Cancel</summary>
        Cancel,
        /// <summary>Next</summary>
        Next,
        /// <summary>Previous</summary>
        Previous,
        /// <summary>Mute</summary>
        Mute,
        /// <summary>Export</summary>
        Export,
        /// <summary>KeyGuide</summary>
        KeyGuide,
        /// <summary>ScrollWheel</summary>
        ScrollWheel,
        /// <summary>Any</summary>
        Any,
        /// <summary>スキップ戻る</summary>
        SkipPrevious,
        /// <summary>スキップ進む</summary>
        SkipNext,
        /// <summary>CloseUp画像のスクロール</summary>
        ScrollCloseUp,
        /// <summary>マウスの座標位置・デルタ更新</summary>
        MouseUpdate,
        /// <summary>スクリーンモードボタン押下</summary>
        ScreenMode,
        
    }

    /// <summary>InputActionで使用するキー定義</summary>
    public enum UserInputKey
    {
        /// <summary>未定義</summary>
        None = 0,
        /// <summary>カーソル移動</summary>
        MoveCursor,
        /// <summary>上下</summary>
        Vertical,
        /// <summary>左右</summary>
        Horizontal,
        /// <summary>決定左クリック</summary>
        Submit,
        /// <summary>キャンセル右クリック</summary>
        Cancel,
        /// <summary>Next</summary>
        Next,
        /// <summary>Previous</summary>
        Previous,
        /// <summary>Mute</summary>
        Mute,
        /// <summary>Export</summary>
        Export,
        /// <summary>KeyGuide</summary>
        KeyGuide,
        /// <summary>ScrollWheel</summary>
        ScrollWheel,
        /// <summary>Any</summary>
        Any,
        /// <summary>L1</summary>
        SkipPrevious,
        /// <summary>R1</summary>
        SkipNext,
        /// <summary>CloseUpImageスクロール</summary>
        ScrollCloseUp,
        /// <summary>マウスの座標位置・デルタ更新</summary>
        MouseUpdate,
        /// <summary>スクリーンモードボタン押下</summary>
        ScreenMode,

    }
}
