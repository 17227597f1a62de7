/*
 * Holds one dialog's type, background and message as serialized fields that code can only read.
 * CommonDialogManager looks entries up by DialogType.
 */
using UnityEngine;

namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>
    /// ダイアログ1種類分の情報
    /// </summary>
    [global::System.Serializable]
    public class CommonDialogMaster
    {
        /// <summary>ダイアログの種類</summary>
        [SerializeField] private CommonDialogType dialogType;
        public CommonDialogType DialogType
        {
            get { return dialogType; }
        }

        /// <summary>ダイアログ背景の種類</summary>
        [SerializeField] private DialogBackgroundType backgroundType;
        /// <summary>
        /// Its numeric value is used as an index into the manager's background images.
        /// </summary>
        public DialogBackgroundType BackgroundType
        {
            get { return backgroundType; }
        }

        /// <summary>表示するメッセージ</summary>
        [SerializeField] private string message;
        public string Message
        {
            get { return message; }
        }
    }
}
