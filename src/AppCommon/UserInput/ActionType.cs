namespace Seldalia.AppCommon.UserInput
{
    /// <summary>InputActionに関数登録する型</summary>
    public enum ActionType
    {
        /// <summary>未定義</summary>
        None = -1,
        /// <summary>開始時</summary>
        Started = 0,
        /// <summary>実行できる時</summary>
        Performed = 1,
        /// <summary>キャンセル時</summary>
        Canceled = 2,
    }
}
