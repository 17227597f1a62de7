/*
 * Exports the soundtrack as mp3 files to a folder the user picks through the native WindowsFS03
 * GetDirectoryPath. When the confirm dialog is accepted, SelectExportDirectory clears the cancel
 * and failure flags, runs the picker synchronously and then starts ExportSoundtrack.
 * PreExportSoundtrack returns early if the picker set either flag; otherwise it checks the free
 * space on the chosen drive. While IsOpeningSelectDirectoryDialog is set, ConfirmExport ignores
 * new requests.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Seldalia.AppCommon;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.System;
using UnityEngine;
using UnityEngine.Events;

namespace Seldalia.FS03Common.SoundtrackExport
{
    public class WindowsSoundtrackExport : ABaseSoundtrackExport
    {
        #region Plugin

        /// <summary>
        /// Unicode marshaling fills a buffer sized by the caller; no EntryPoint is given, so the
        /// symbol is found by this method name.
        /// </summary>
        [DllImport("WindowsFS03", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetDirectoryPath(StringBuilder path, int capacity);

        #endregion


        #region Private Variable

        /// <summary>
        /// The folder chosen in the picker; its first character is used as the drive name for the
        /// capacity check.
        /// </summary>
        private string ExportDirectoryPath { get; set; }
        private bool IsOpeningSelectDirectoryDialog { get; set; }
        private PCErrorType ErrorType { get; set; }

        #endregion


        #region Override ManageSoundtrackExport

        public override void ConfirmExport()
        {
            if (IsOpeningSelectDirectoryDialog)
            {
                Debug.LogWarning("すでにフォルダ選択を開いているため、処理しない");
                return;
            }

            //エクスポート確認ダイアログ
            var commonDialogModel = new CommonDialogModel(new UnityAction[]
            {
                () =>
                {
                    //エクスポートフォルダ選択
                    SelectExportDirectory();
                },
                () =>
                {
                }
            });

            SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(
                CommonDialogType.PCExportConfirm,
                commonDialogModel);
        }

        protected override string GetExportFilePath(string soundSourceName)
        {
            return $"{GetExportDirectoryPath(ExportDirectoryPath)}/{soundSourceName}.mp3";
        }

        protected override async Task PreExportSoundtrack()
        {
            // Returns before the base preparation when the picker was cancelled or failed.
            if (IsCancelled || IsFailed)
            {
                return;
            }

            await base.PreExportSoundtrack();
            ErrorType = PCErrorType.None;

            // The first character of the chosen path names the drive, so D:\Music gives D.
            var driveInfo = new global::System.IO.DriveInfo(ExportDirectoryPath.Substring(0, 1));
            IsFailed = !IsCapacityEnough((ulong) driveInfo.AvailableFreeSpace);
            Debug.LogFormat("指定先のドライブの空き容量：{0} Byte", (ulong) driveInfo.AvailableFreeSpace);

            if (IsFailed)
            {
                // IsFailed is already set here; this call records NotCapacity and picks the
                // PCNotCapacity dialog.
                SetFailedErrorType(PCErrorType.NotCapacity);
            }
        }

        #endregion


        private void SelectExportDirectory()
        {
            // Cleared so that a cancel or failure from an earlier attempt does not stop this one.
            IsCancelled = false;
            IsFailed = false;

            OpenSelectDirectoryDialog();
            // Runs even after a cancel or failure; PreExportSoundtrack sees the flags set by the
            // picker and returns early.
            ExportSoundtrack();
        }

        private void OpenSelectDirectoryDialog()
        {
            Debug.Log("フォルダ選択を開く");

            //マウスアイコン
            Cursor.visible = true;

            IsOpeningSelectDirectoryDialog = true;

            var path = new StringBuilder(1024);
            var result = GetDirectoryPath(path, path.Capacity);

            Debug.LogFormat("フォルダ選択結果:{0}", result.ToString());

            // Result codes: above 0 means the user cancelled, below 0 means failure, and 0 means a
            // path was written into the buffer.
            if (result > 0)
            {
                //キャンセル
                IsCancelled = true;
                IsOpeningSelectDirectoryDialog = false;
                return;
            }

            if (result < 0)
            {
                //失敗
                SetFailedErrorType(PCErrorType.Failed);
                IsOpeningSelectDirectoryDialog = false;
                return;
            }

            //成功
            ExportDirectoryPath = path.ToString();
            Debug.LogFormat("取得したファイルパス：{0}", ExportDirectoryPath);

            try
            {
                // Any exception from checking or creating the export folder is turned into a
                // Failed error instead of escaping to the dialog callback.
                if (!global::System.IO.Directory.Exists(GetExportDirectoryPath(ExportDirectoryPath)))
                {
                    global::System.IO.Directory.CreateDirectory(GetExportDirectoryPath(ExportDirectoryPath));
                }
            }
            catch (global::System.Exception e)
            {
                Debug.LogErrorFormat("ファイルエラー：{0}", e.Message);
                SetFailedErrorType(PCErrorType.Failed);
            }

            // The flag is cleared on every path out of this method, so ConfirmExport works again.
            IsOpeningSelectDirectoryDialog = false;
        }

        private void SetFailedErrorType(PCErrorType errorType)
        {
            IsFailed = true;
            ErrorType = errorType;

            Debug.LogErrorFormat("エラーが発生しました：{0}", ErrorType.ToString());
            var type = CommonDialogType.ExportFailed;

            switch (ErrorType)
            {
                case PCErrorType.NotCapacity:
                    type = CommonDialogType.PCNotCapacity;
                    break;
                case PCErrorType.Failed:
                    type = CommonDialogType.ExportFailed;
                    break;
                default:
                    type = CommonDialogType.UnknownError;
                    break;
            }

            FailedDialogType = type;
        }
    }
}
