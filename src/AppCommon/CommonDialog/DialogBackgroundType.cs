/*
 * Chooses a small or large dialog background; None is -1, which keeps Small and Large at 0 and 1.
 */
namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>ダイアログ背景の種類</summary>
    public enum DialogBackgroundType
    {
        None = -1,

        /// <summary>小さめのダイアログ背景</summary>
        Small = 0,

        /// <summary>大きめのダイアログ背景</summary>
        Large = 1,
    }
}
