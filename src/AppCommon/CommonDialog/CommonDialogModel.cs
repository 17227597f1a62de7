using UnityEngine.Events;

namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>ダイアログを開く際に渡すデータ</summary>
    public class CommonDialogModel
    {
        /// <summary>
        /// One action per button, in button order; a press closes the dialog, then runs it.
        /// </summary>
        public UnityAction[] ButtonActions { get; private set; }

        public CommonDialogModel(params UnityAction[] buttonActions)
        {
            ButtonActions = buttonActions;
        }
    }
}
