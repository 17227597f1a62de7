/*
 * Describes a source of user input actions. The action array and the long-hold state are
 * read-only, while callers can change the long-hold switch and the key-guide mode.
 */
namespace Seldalia.AppCommon.UserInput
{
    public interface IUserInputActionModel
    {
        /// <summary>入力データ</summary>
        UserInputAction[] UserInputActionArray { get; }

        /// <summary>長押し入力中か</summary>
        bool IsLongHoldInputProcess { get; }

        /// <summary>長押しの有効/無効</summary>
        bool IsEnableLongHoldInput { get; set; }

        /// <summary>キーガイドモードタイプ</summary>
        KeyGuideViewMode KeyGuideViewModeType { get; set; }
    }
}
