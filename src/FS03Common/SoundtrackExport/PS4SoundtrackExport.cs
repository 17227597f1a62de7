/*
 * Exports the soundtrack as mp3 files to USB storage through the native PS4FS03 plugin.
 * PreExportSoundtrack runs a setup chain: plugin init, device setup with the user's choice of USB
 * device, connect, capacity check, map, and mount path lookup. Every step after init returns early
 * once IsCancelled or IsFailed is set. PostExportSoundtrack unmaps and shuts down only what
 * succeeded, as tracked by IsMap and IsInitializedPlugin. Each recorded failure goes through
 * SetFailedErrorType, which marks the export as failed and turns the native return code into the
 * dialog type stored in FailedDialogType.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon;
using Seldalia.AppCommon.Extension;
using Seldalia.AppCommon.System;
using UnityEngine;
using UnityEngine.Events;

namespace Seldalia.FS03Common.SoundtrackExport
{
    public class PS4SoundtrackExport : ABaseSoundtrackExport
    {
        #region Define

        /// <summary>
        /// This directory is passed to RequestMap and RequestUnmap; the file paths are built from
        /// the mount path returned by GetMapDirectoryPath instead.
        /// </summary>
        private const string ExportDirectoryPath = "/MUSIC";

        #endregion


        #region Plugin

        [DllImport("PS4FS03", EntryPoint = "InitializeUSBStorage")]
        private static extern int InitializeUSBStorage();

        [DllImport("PS4FS03", EntryPoint = "SetUSBDevice")]
        private static extern int SetUSBDevice();

        [DllImport("PS4FS03", EntryPoint = "ConnectUSBDevice")]
        private static extern int ConnectUSBDevice();

        [DllImport("PS4FS03", EntryPoint = "GetStorageSpace")]
        private static extern ulong GetStorageSpace();

        [DllImport("PS4FS03", EntryPoint = "RequestMap")]
        private static extern int RequestMap(string exportDirectoryPath);

        /// <summary>
        /// No EntryPoint is given, so the native symbol is found by this method name. The path
        /// comes back as ANSI text in a StringBuilder sized by the caller, and the bool return is
        /// marshaled as a 4-byte BOOL.
        /// </summary>
        [DllImport("PS4FS03", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GetMapDirectoryPath(StringBuilder path, int bufsize);


        [DllImport("PS4FS03", EntryPoint = "RequestUnmap")]
        private static extern int RequestUnmap(string exportDirectoryPath);

        [DllImport("PS4FS03", EntryPoint = "TerminateUSBStorage")]
        private static extern int TerminateUSBStorage();

        #endregion


        #region Private Variable

        /// <summary>
        /// True only when InitializeUSBStorage returned 0 or more; otherwise TerminatePlugin skips
        /// the native shutdown.
        /// </summary>
        private bool IsInitializedPlugin { get; set; }
        /// <summary>
        /// True only when RequestMap succeeded; otherwise UnmapUSB does nothing.
        /// </summary>
        private bool IsMap { get; set; }
        /// <summary>
        /// Empty after a cancel, an earlier failure or a failed mount path lookup.
        /// </summary>
        private string MapDirectoryPath { get; set; }

        /// <summary>
        /// Reset to None at the start of each PreExportSoundtrack.
        /// </summary>
        private PS4USBErrorType ErrorType { get; set; }

        private PS4USBSelection USBSelection { get; set; } = new PS4USBSelection();

        #endregion


        #region Override ManageSoundtrackExport

        public override void ConfirmExport()
        {
            Debug.Log("サウンドトラックエクスポート確認");

            //エクスポート確認ダイアログ
            var commonDialogModel = new CommonDialogModel(new UnityAction[]
            {
                () =>
                {
                    //エクスポート
                    ExportSoundtrack();
                },
                () =>
                {
                }
            });

            // Only the first action starts the export; the second does nothing.
            SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(
                IsPS5AndJapanese() ? CommonDialogType.PS5ExportConfirm : CommonDialogType.PS4ExportConfirm,
                commonDialogModel);
        }

        protected override async Task PreExportSoundtrack()
        {
            await base.PreExportSoundtrack();

            Debug.LogFormat("MapPath:{0}", ExportDirectoryPath);

            ErrorType = PS4USBErrorType.None;
            // InitializePlugin does not check IsCancelled or IsFailed, but each later step does,
            // so the first failure or cancel skips the rest of the chain.
            IsInitializedPlugin = InitializePlugin();
            await SettingUSBDevice();

            // MapUSB returns false when it is skipped, so IsMap stays false and no unmap is
            // attempted.
            IsMap = MapUSB();
            MapDirectoryPath = GetMountDirectoryPath();
        }

        protected override void PostExportSoundtrack()
        {
            base.PostExportSoundtrack();

            // The unmap runs before the plugin is terminated, which is the reverse of the setup
            // order.
            UnmapUSB();
            TerminatePlugin();
        }

        protected override string GetExportFilePath(string soundSourceName)
        {
            // Example: soundSourceName track01 gives the export directory for MapDirectoryPath
            // followed by /track01.mp3.
            return $"{GetExportDirectoryPath(MapDirectoryPath)}/{soundSourceName}.mp3";
        }

        #endregion


        #region Active

        private bool InitializePlugin()
        {
            // The only action of this mount dialog marks the export as cancelled; any step that
            // checks the flag after that returns early.
            var commonDialogModel = new CommonDialogModel(new UnityAction[]
            {
                () =>
                {
                    //キャンセル
                    IsCancelled = true;
                    Debug.LogWarning("USB接続キャンセル");
                }
            });

            SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(
                IsPS5AndJapanese() ? CommonDialogType.PS5Mount : CommonDialogType.PS4Mount,
                commonDialogModel);

            Debug.Log("ダイアログ表示：USB接続中");

            //プラグイン初期化
            var ret = InitializeUSBStorage();
            Debug.LogFormat("USBStorageの初期化結果：{0}", ret);
            // A negative return code means failure; the code itself is passed on so
            // SetFailedErrorType can pick a matching dialog.
            if (ret < 0)
            {
                Debug.LogErrorFormat("USBStorageの初期化エラー：{0}", ret);
                SetFailedErrorType(ret);
                return false;
            }

            return true;
        }

        private async Task SettingUSBDevice()
        {
            if (IsCancelled || IsFailed)
            {
                return;
            }

            //USBのドライブ設定
            var ret = SetUSBDevice();
            Debug.LogFormat("USBStorageのデバイス設定結果：{0}", ret);
            if (ret < 0)
            {
                Debug.LogErrorFormat("USBStorageのデバイス設定エラー：{0}", ret);
                SetFailedErrorType(ret);
                return;
            }

            //バックアップするデバイスの選択（ユーザーインタラクション）
            if (!await SelectExportUSB())
            {
                // SelectExportUSB has already set IsFailed or IsCancelled before returning false,
                // so nothing more is recorded here.
                return;
            }

            //接続確定
            ret = ConnectUSBDevice();
            if (ret < 0)
            {
                Debug.LogErrorFormat("USBStorageのデバイス接続エラー：{0}", ret);
                SetFailedErrorType(ret);
                return;
            }

            //ストレージ容量
            var availableSpace = GetStorageSpace();
            Debug.LogFormat("USBの空き容量:{0} byte", availableSpace);

            // IsCapacityEnough is inherited. A shortfall is reported as NotCapacity, cast to int
            // so it goes through the same code mapping as native results.
            if (!IsCapacityEnough(availableSpace))
            {
                SetFailedErrorType((int)PS4USBErrorType.NotCapacity);
            }
        }

        private bool MapUSB()
        {
            if (IsCancelled || IsFailed)
            {
                return false;
            }

            var commonDialogModel = new CommonDialogModel(new UnityAction[]
            {
                () =>
                {
                    //キャンセル
                    IsCancelled = true;
                    Debug.LogWarning("USBアクセスキャンセル");
                }
            });

            SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(
                IsPS5AndJapanese() ? CommonDialogType.PS5Export : CommonDialogType.PS4Export,
                commonDialogModel);

            Debug.Log("ダイアログ表示：USBアクセス中");

            //Map
            var ret = RequestMap(ExportDirectoryPath);
            Debug.LogFormat("USBStorageのマップ結果：{0}", ret);
            if (ret < 0)
            {
                Debug.LogErrorFormat("USBStorageのマップエラー：{0}", ret);
                SetFailedErrorType(ret);
                return false;
            }

            return true;
        }

        private string GetMountDirectoryPath()
        {
            if (IsCancelled || IsFailed)
            {
                return "";
            }

            //マウントパスの取得
            var path = new StringBuilder(256);
            if (GetMapDirectoryPath(path, path.Capacity))
            {
                string mountPath = path.ToString();
                Debug.LogFormat("マウントパス：{0}", mountPath);

                // Creates the export directory under the mount path if it is missing;
                // CreateDirectory also creates any missing parent directories.
                if (!global::System.IO.Directory.Exists(GetExportDirectoryPath(mountPath)))
                {
                    //フォルダがなければ作成
                    global::System.IO.Directory.CreateDirectory(GetExportDirectoryPath(mountPath));
                    Debug.LogFormat("フォルダがなかったため、作成：{0}", GetExportDirectoryPath(mountPath));
                }

                return mountPath;
            }

            Debug.LogErrorFormat("マウントパスの取得に失敗");
            // No native code is available here, so 0 is passed, and the switch in
            // SetFailedErrorType decides which dialog that value gets.
            SetFailedErrorType(0);
            return "";
        }

        #endregion


        #region Deactive

        private void UnmapUSB()
        {
            // Skipped whenever mapping never succeeded, including after an early cancel or
            // failure.
            if (!IsMap)
            {
                return;
            }

            //Unmap
            var ret = RequestUnmap(ExportDirectoryPath);
            Debug.LogFormat("USBStorageのアンマップ結果：{0}", ret);
            if (ret < 0)
            {
                Debug.LogErrorFormat("USBStorageのアンマップエラー：{0}", ret);
                // An unmap error also sets IsFailed and FailedDialogType.
                SetFailedErrorType(ret);
            }
        }

        private void TerminatePlugin()
        {
            if (!IsInitializedPlugin)
            {
                return;
            }

            var ret = TerminateUSBStorage();
            Debug.LogFormat("USBStorageの終了結果：{0}", ret);
            // A shutdown error is only logged; IsFailed and the dialog type stay as they were.
            if (ret < 0)
            {
                Debug.LogErrorFormat("USBStorageの終了エラー：{0}", ret);
            }
        }

        #endregion


        private async Task<bool> SelectExportUSB()
        {
            // Error marks the export as failed and FinishCancel marks it as cancelled; any other
            // status lets setup continue.
            var statusType = await USBSelection.SelectExportUSB();
            if (statusType == PS4DialogStatus.Error)
            {
                Debug.LogError("USBStorageのデバイス選択エラー");
                SetFailedErrorType(0);
                return false;
            }

            if (statusType == PS4DialogStatus.FinishCancel)
            {
                Debug.Log("USBStorageのデバイス選択キャンセル");
                IsCancelled = true;
                return false;
            }

            return true;
        }

        private void SetFailedErrorType(int ret)
        {
            IsFailed = true;

            try
            {
                // Enum.ToObject accepts values that have no named member, so an unlisted native
                // code is kept as a number and reaches the default case, which picks UnknownError.
                ErrorType = (PS4USBErrorType) Enum.ToObject(
                    typeof(PS4USBErrorType), ret);
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("設定されていないエラーが発生しました\n{0}", e.Message);
                ErrorType = PS4USBErrorType.None;
            }

            Debug.LogErrorFormat("エラーが発生しました：{0}", ErrorType.ToString());
            var type = CommonDialogType.ExportFailed;

            // Example: Busy picks the NotFoundUSB dialog, while NotFound and Nodev both pick
            // USBConnection.
            switch (ErrorType)
            {
                case PS4USBErrorType.NotFound:
                case PS4USBErrorType.Nodev:
                    type = IsPS5AndJapanese() ? CommonDialogType.PS5USBConnection : CommonDialogType.PS4USBConnection;
                    break;
                case PS4USBErrorType.Inval:
                    type = CommonDialogType.ConnectError;
                    break;
                case PS4USBErrorType.Busy:
                    type = IsPS5AndJapanese() ? CommonDialogType.PS5NotFoundUSB : CommonDialogType.PS4NotFoundUSB;
                    break;
                case PS4USBErrorType.NotCapacity:
                    type = IsPS5AndJapanese() ? CommonDialogType.PS5NotCapacity : CommonDialogType.PS4NotCapacity;
                    break;
                case PS4USBErrorType.Failed:
                    type = CommonDialogType.ExportFailed;
                    break;
                default:
                    type = CommonDialogType.UnknownError;
                    break;
            }

            FailedDialogType = type;
        }

        /// <summary>
        /// Returns false, so every IsPS5AndJapanese choice in this class resolves to the PS4 dialog
        /// type.
        /// </summary>
        private bool IsPS5AndJapanese()
        {
            return false;
        }
    }
}
