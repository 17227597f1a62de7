/*
 * Error codes for writing to PS4 USB storage. Small negative values cover failed writes, full
 * drives and missing drives. The unchecked casts are needed because those hex literals exceed
 * int.MaxValue, so they are stored as negative ints.
 */
using UnityEngine;

namespace Seldalia.FS03Common.SoundtrackExport
{
    /// <summary>PS4関連のエラー</summary>
    public enum PS4USBErrorType
    {
        None = 0,

        /// <summary>ファイル書き込み失敗</summary>
        Failed = -1,

        /// <summary>ドライヴに容量が足りない</summary>
        NotCapacity = -2,

        /// <summary>ドライヴが見つからない</summary>
        NotFound = -11,

        /// <summary>ドライヴが見つからない</summary>
        Inval = unchecked((int)0x80f40002),

        /// <summary>ドライヴが使用中</summary>
        Busy = unchecked((int)0x80f40003),

        /// <summary>ドライヴが接続されていない</summary>
        Nodev = unchecked((int)0x80f40007),
    }
}
