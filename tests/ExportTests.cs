using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.Soundtrack;
using Seldalia.FS03Common.SoundtrackExport;
using Seldalia.FS03Common.System;
using Seldalia.Player;
using UnityEngine;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Jobs 8 and 9: export from the soundtrack screen on PC and PlayStation, into a temp folder.</summary>
    public class ExportTests : IDisposable
    {
        // The native stand-ins read getenv, which Environment.SetEnvironmentVariable does not reach.
        [DllImport("libc")] private static extern int setenv(string name, string value, int overwrite);
        [DllImport("libc")] private static extern int unsetenv(string name);

        private const string PickerFolder = "FS03_EXPORT_DIRECTORY", UsbDrive = "PS4_USB_STORAGE";
        /// <summary>
        /// A fresh GUID per instance, and xUnit makes one instance per test, so parallel or
        /// repeated tests never write into the same folder.
        /// </summary>
        private readonly string drive = Path.Combine(Path.GetTempPath(), "fs03-export", Guid.NewGuid().ToString("N"));

        public ExportTests() => Directory.CreateDirectory(drive);

        public void Dispose()
        {
            unsetenv(PickerFolder);
            unsetenv(UsbDrive);
            // The delete is recursive, so it also removes the OST or MUSIC/OST subfolders, the
            // blocking file and the dangling link.
            Directory.Delete(drive, true);
        }

        private static CommonDialogType Dialog => SingletonMonoBehaviour<CommonDialogManager>.Instance.OpeningDialogType;

        /// <summary>
        /// Files are searched in all subfolders, since PC exports land under OST and PS4 exports
        /// under MUSIC/OST.
        /// </summary>
        private string[] Written => Directory.GetFiles(drive, "*.mp3", SearchOption.AllDirectories);

        /// <summary>Opens the screen paid, with the export viewer's capacity and the shared folder name set before its Init reads them.</summary>
        private static void Open(RuntimePlatform platform, uint megaBytes = 1)
        {
            Game.Start("SoundtrackScene", true, platform);
            // This name becomes the export subfolder, OST, which the paths checked below expect.
            Singleton<FS03CommonDataManager>.Instance.SoundtrackExportDirectoryName = "OST";
            Game.RunUntil(() => Game.Find<SoundtrackExportViewer>() != null);
            // The capacity is set after the viewer exists but before the scene finishes loading,
            // so the value that Init reads is this one.
            SceneBuilder.Set(Game.Find<SoundtrackExportViewer>(), "requiredMegaByteCapacity", megaBytes);
            Game.RunUntil(() => Game.ActiveScene == "SoundtrackScene" && !Game.IsLoading);
        }

        /// <summary>Confirms the export: Export (action or button), then the confirm dialog's first button.</summary>
        private static void Confirm(string command = "Export", CommonDialogType confirm = CommonDialogType.PCExportConfirm)
        {
            Game.Type(command);
            // Submit presses the first button of whichever dialog is open, so the confirm dialog
            // is checked first.
            Assert.Equal(confirm, Dialog);
            Game.Type("Submit");
        }

        [Theory]
        [InlineData(RuntimePlatform.LinuxPlayer, "click ExportButton", PickerFolder, "OST")]
        [InlineData(RuntimePlatform.PS4, "Export", UsbDrive, "MUSIC/OST")]
        public void ExportWritesOneMp3PerSourceThenCompletes(RuntimePlatform platform, string command, string variable, string folder)
        {
            setenv(variable, drive, 1);
            Open(platform);
            Confirm(command, platform == RuntimePlatform.PS4 ? CommonDialogType.PS4ExportConfirm : CommonDialogType.PCExportConfirm);
            Game.RunUntil(() => Dialog == CommonDialogType.ExportCompleted);

            // Several sound entries can share one source, and one file is written per distinct
            // source, so the distinct names give the expected count.
            string[] sources = Game.Find<SoundInfoMasterDataLoader>().MasterData.TargetSoundInfoArray.Select(x => x.SoundSourceName).Distinct().ToArray();
            Assert.Equal(sources.Length, Written.Length);
            foreach (string source in sources)
            {
                // Each file must hold exactly the bytes of the source's asset under
                // ByteSoundSources.
                Assert.Equal(Resources.Load<TextAsset>("Soundtrack/ByteSoundSources/" + source).bytes, File.ReadAllBytes(Path.Combine(drive, folder, source + ".mp3")));
            }
            Assert.True(Game.Logged("ダイアログを開きました：Exporting"));
            if (platform == RuntimePlatform.PS4)
            {
                Assert.True(Game.Logged("ダイアログを開きました：PS4Mount") && Game.Logged("USB選択成功") && Game.Logged("ダイアログを開きました：PS4Export"));
                Assert.True(Game.Logged("USBStorageのアンマップ結果：0") && Game.Logged("USBStorageの終了結果：0"));
            }
        }

        [Theory]
        [InlineData(null, CommonDialogType.ExportCancelled)]
        [InlineData("missing", CommonDialogType.ExportFailed)]
        [InlineData("blocked", CommonDialogType.ExportFailed)]
        public void PickerCancelOrFailureWritesNothing(string picked, CommonDialogType expected)
        {
            // With null the picker variable stays unset and the picker reports a cancel. With
            // missing it names a folder that does not exist.
            if (picked != null) setenv(PickerFolder, Path.Combine(drive, picked), 1);
            // A plain file named OST inside the blocked folder stops the export from making its
            // OST folder there.
            if (picked == "blocked") File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(drive, picked)).FullName, "OST"), "");
            Open(RuntimePlatform.LinuxPlayer);
            Confirm();
            Game.Run(0.5f);

            Assert.Equal(expected, Dialog);
            Assert.Empty(Written);
        }

        [Theory]
        [InlineData(RuntimePlatform.LinuxPlayer, CommonDialogType.PCNotCapacity)]
        [InlineData(RuntimePlatform.PS4, CommonDialogType.PS4NotCapacity)]
        public void NotEnoughSpaceShowsItsDialogAndWritesNothing(RuntimePlatform platform, CommonDialogType expected)
        {
            setenv(PickerFolder, drive, 1);
            // Both variables are set, so either platform reaches the space check instead of
            // stopping at picking a folder or finding a drive.
            setenv(UsbDrive, drive, 1);
            // uint.MaxValue megabytes is about 4.3 million gigabytes, more than any drive offers,
            // so the space check always fails.
            Open(platform, uint.MaxValue);
            Confirm(confirm: platform == RuntimePlatform.PS4 ? CommonDialogType.PS4ExportConfirm : CommonDialogType.PCExportConfirm);
            Game.Run(0.5f);

            Assert.Equal(expected, Dialog);
            Assert.Empty(Written);
        }

        [Fact]
        public void CancelOnTheExportingDialogKeepsTheFilesWrittenSoFar()
        {
            setenv(PickerFolder, drive, 1);
            Open(RuntimePlatform.LinuxPlayer);
            Confirm();
            Assert.Equal(CommonDialogType.Exporting, Dialog);
            // Submit on the Exporting dialog cancels the export partway through.
            Game.Type("Submit");
            Game.Run(0.5f);

            Assert.Equal(CommonDialogType.ExportCancelled, Dialog);
            // At least one file was written and at least one entry was not; files already written
            // are kept.
            Assert.InRange(Written.Length, 1, Game.Find<SoundInfoMasterDataLoader>().MasterData.TargetSoundInfoArray.Length - 1);
        }

        [Theory]
        [InlineData(null, CommonDialogType.PS4USBConnection)]
        [InlineData("MUSIC", CommonDialogType.ConnectError)]
        public void UsbDeviceErrorsShowTheirDialog(string dangling, CommonDialogType expected)
        {
            // With null the USB variable stays unset, so no drive is found and the connection
            // dialog is expected.
            if (dangling != null)
            {
                // A dangling link where the map folder goes: the folder cannot be made (invalid).
                setenv(UsbDrive, drive, 1);
                File.CreateSymbolicLink(Path.Combine(drive, dangling), Path.Combine(drive, "gone"));
            }
            Open(RuntimePlatform.PS4);
            Confirm(confirm: CommonDialogType.PS4ExportConfirm);
            Game.Run(0.5f);

            Assert.Equal(expected, Dialog);
            Assert.Empty(Written);
            // Both error paths still end the USB storage with result 0.
            Assert.True(Game.Logged("USBStorageの終了結果：0"));
        }

        /// <summary>Codes the USB stand-in does not give: the dialog that SetFailedErrorType chooses, opened by the failed step.</summary>
        [Theory]
        [InlineData(PS4USBErrorType.Busy, CommonDialogType.PS4NotFoundUSB)]
        [InlineData(PS4USBErrorType.Failed, CommonDialogType.ExportFailed)]
        [InlineData(PS4USBErrorType.NotFound, CommonDialogType.PS4USBConnection)]
        [InlineData(PS4USBErrorType.None, CommonDialogType.UnknownError)]
        public void UsbErrorCodeChoosesItsDialog(PS4USBErrorType code, CommonDialogType expected)
        {
            Open(RuntimePlatform.PS4);
            // Takes the viewer's non-public SoundtrackExport object, which the PS4 platform makes
            // a PS4SoundtrackExport.
            object export = Game.Get<object>(Game.Find<SoundtrackExportViewer>(), "SoundtrackExport");
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(PS4SoundtrackExport).GetMethod("SetFailedErrorType", flags).Invoke(export, new object[] { (int)code });
            typeof(ABaseSoundtrackExport).GetMethod("FailedExportSoundtrack", flags).Invoke(export, null);

            Assert.Equal(expected, Dialog);
        }
    }
}
