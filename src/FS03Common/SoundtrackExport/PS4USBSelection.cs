/*
 * Shows the platform USB storage selection dialog through native PS4FS03 calls and reports how it
 * ended. SelectExportUSB initializes and opens the dialog, then polls UpdateUSBStorageDialog after
 * each await until the status is no longer Showing. Every return path, including the early init
 * and open failures, calls TerminatePlugin exactly once.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Seldalia.AppCommon.Extension;
using UnityEngine;

namespace Seldalia.FS03Common.SoundtrackExport
{
    public class PS4USBSelection
    {
        #region USBBackUp PluginFunctions

        [DllImport("PS4FS03", EntryPoint = "InitializeUSBStorageDialog")]
        private static extern int InitializeUSBStorageDialog();
        
        [DllImport("PS4FS03", EntryPoint = "OpenUSBStorageDialog")]
        private static extern int OpenUSBStorageDialog();
        
        [DllImport("PS4FS03", EntryPoint = "UpdateUSBStorageDialog")]
        private static extern int UpdateUSBStorageDialog();
        
        [DllImport("PS4FS03", EntryPoint = "TerminateUSBStorageDialog")]
        private static extern int TerminateUSBStorageDialog();

        #endregion
        
        #region Public Function
        
        /// <summary>
        /// Returns FinishSubmit, FinishCancel or Error; Showing is never returned, because the loop
        /// only exits on some other status.
        /// </summary>
        public async Task<PS4DialogStatus> SelectExportUSB()
        {
            //初期化
            var ret = InitializeUSBStorageDialog();
            // A failed init still runs the dialog shutdown before Error is returned.
            if (ret < 0)
            {
                Debug.LogErrorFormat("USB選択ダイアログ初期化エラー:{0}", ret);
                TerminatePlugin();
                return PS4DialogStatus.Error;
            }
            
            ret = OpenUSBStorageDialog();
            if (ret < 0)
            {
                Debug.LogErrorFormat("USB選択ダイアログ表示エラー:{0}", ret);
                TerminatePlugin();
                return PS4DialogStatus.Error;
            }

            var status = PS4DialogStatus.Showing;
            Debug.LogFormat("USB選択中:{0}", ret);
            // The loop ends on FinishSubmit, FinishCancel or any other code; only Showing keeps it
            // polling.
            while (status == PS4DialogStatus.Showing)
            {
                // One wait comes before every poll, including the first one.
                await WaitFrame();

                ret = UpdateUSBStorageDialog();
                // Enum.ToObject keeps codes that have no named member, so those codes reach the
                // default case.
                status = (PS4DialogStatus) Enum.ToObject(
                    typeof(PS4DialogStatus), ret);

                switch (status)
                {
                    case PS4DialogStatus.FinishSubmit:
                        Debug.LogFormat("USB選択成功:{0}", ret);
                        break;
                    case PS4DialogStatus.FinishCancel:
                        Debug.LogFormat("USB選択キャンセル:{0}", ret);
                        break;
                    case PS4DialogStatus.Showing:
                        break;
                    default:
                        Debug.LogErrorFormat("USB選択ダイアログエラー:{0}", ret);
                        status = PS4DialogStatus.Error;
                        break;
                }
            }

            TerminatePlugin();

            // Callers treat only Error and FinishCancel specially; an unknown status has become
            // Error above.
            return status;
        }

        #endregion
        
        #region Private Function

        /// <summary>
        /// Yields null once; SelectExportUSB awaits it between polls.
        /// </summary>
        private IEnumerator WaitFrame()
        {
            yield return null;
        }

        private void TerminatePlugin()
        {
            // A shutdown error is only logged and does not change the status that is returned.
            var ret = TerminateUSBStorageDialog();
            Debug.LogFormat("USBStorageDialogの終了結果：{0}", ret);
            if (ret < 0)
            {
                Debug.LogErrorFormat("USBStorageDialogの終了エラー：{0}", ret);
            }
        }

        #endregion
    }
}
