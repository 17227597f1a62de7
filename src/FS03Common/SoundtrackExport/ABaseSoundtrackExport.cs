/*
 * Runs a soundtrack export in fixed stages. SetSoundExportData stores the master data, the
 * required byte count and the target folder name, and ConfirmExport opens a confirm dialog whose
 * first callback starts ExportSoundtrack. ExportSoundtrack calls PreExportSoundtrack, opens the
 * Exporting dialog, then loads and writes each distinct sound source one at a time. IsCancelled
 * and IsFailed are shared state: the Exporting dialog's callback sets the cancel flag, the loop
 * checks it between files, and FailedExportSoundtrack sets the fail flag. Subclasses supply
 * GetExportFilePath and may override the pre, post, result and file-writing steps.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using CommonDialog = Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.Extension;
using Seldalia.AppCommon.System;
using CommonConstant = Seldalia.FS03Common.System.FS03CommonConstant;
using Seldalia.FS03Common.System;
using Soundtrack = Seldalia.FS03Common.Soundtrack;

namespace Seldalia.FS03Common.SoundtrackExport
{
    /// <summary>
    /// サウンドトラックをエクスポートする抽象クラス
    /// </summary>
    public abstract class ABaseSoundtrackExport
    {
        /// <summary>
        /// 取得が必要なデバイスの容量のバイト数を取得する
        /// </summary>
        private ulong RequiredByteCapacity { get; set; }

        /// <summary>
        /// 失敗したダイアログの種類を取得・更新
        /// </summary>
        protected CommonDialog.CommonDialogType FailedDialogType { get; set; } = CommonDialog.CommonDialogType.ExportFailed;

        /// <summary>
        /// エクスポート処理をキャンセル済かどうかを取得・更新する
        /// </summary>
        protected bool IsCancelled { get; set; }

        /// <summary>
        /// 失敗の結果を取得・更新する
        /// </summary>
        protected bool IsFailed { get; set; }

        /// <summary>
        /// SDカードまたはデバイスのストレージ内で、エクスポートするディレクトリ名
        /// </summary>
        protected string ExportDirectoryName { get; set; }

        /// <summary>
        /// サウンド情報のマスターデータ
        /// </summary>
        private Soundtrack.SoundInfoMasterData MasterData { get; set; }

        /// <summary>
        /// エクスポートで必要なデータを設定する
        /// </summary>
        public void SetSoundExportData(Soundtrack.SoundInfoMasterData masterData, uint mb)
        {
            // SetSoundExportData has to run before ExportSoundtrack, which reads
            // MasterData.TargetSoundInfoArray. The MB count is cast to ulong before it is
            // multiplied, so counts above 4095 do not wrap around as a uint product would.
            MasterData = masterData;
            // Example: 100 MB gives 104857600 bytes.
            RequiredByteCapacity = (ulong) mb * 1024 * 1024;
            // The folder name is read once, here, so later changes in FS03CommonDataManager only
            // take effect after this method is called again.
            ExportDirectoryName = Singleton<FS03CommonDataManager>.Instance.SoundtrackExportDirectoryName;
        }

        /// <summary>
        /// サウンドトラックをエクスポートする前に、ユーザーに確認
        /// </summary>
        public virtual void ConfirmExport()
        {
            Debug.Log("サウンドトラックエクスポート確認");
            // The first callback starts the export and the second does nothing.
            var model = new CommonDialog.CommonDialogModel(
                () => { ExportSoundtrack(); },
                () => { });
            SingletonMonoBehaviour<CommonDialog.CommonDialogManager>.Instance.Open(CommonDialog.CommonDialogType.PCExportConfirm, model);
        }

        /// <summary>
        /// サウンドトラックをエクスポートする
        /// </summary>
        protected async void ExportSoundtrack()
        {
            // PreExportSoundtrack resets both flags, and an override may set them again, which the
            // two checks below act on. It runs before the try, so an exception from it reaches
            // neither the catch nor PostExportSoundtrack.
            await PreExportSoundtrack();
            try
            {
                if (IsCancelled)
                {
                    CancelledExportSoundtrack();
                    return;
                }

                if (IsFailed)
                {
                    FailedExportSoundtrack();
                    return;
                }

                // エクスポート中のダイアログの処理
                {
                    // The dialog's callback is the only place in this class that sets IsCancelled
                    // to true during an export.
                    var model = new CommonDialog.CommonDialogModel(
                        () => { IsCancelled = true; }
                        );
                    SingletonMonoBehaviour<CommonDialog.CommonDialogManager>.Instance.Open(CommonDialog.CommonDialogType.Exporting, model);
                    // Waits until the dialog manager reports Exporting as the opening dialog, then
                    // clears the flag so that only a cancel after this point stops the loop.
                    await WaitOpenedDialog(CommonDialog.CommonDialogType.Exporting);
                    IsCancelled = false;
                }

                // 設定した全ての音源をエクスポートする
                var soundSourceNames = MasterData.TargetSoundInfoArray.Select(x => x.SoundSourceName).Distinct().ToArray();
                // The names come from Distinct over the target sound infos, so entries A, B, A
                // export A then B, each only once.
                foreach (var soundSourceName in soundSourceNames)
                {
                    // The flag is checked only between files, so a cancel pressed during a write
                    // takes effect after that file finishes.
                    if (IsCancelled)
                    {
                        CancelledExportSoundtrack();
                        return;
                    }

                    // Each file is awaited before the next one starts, so only one asset load is
                    // in progress at a time.
                    await ExportOneSoundtrack(soundSourceName);
                }

                // A cancel pressed while the last file was written.
                if (IsCancelled)
                {
                    CancelledExportSoundtrack();
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("エクスポート中のエラー：{0}", ex.Message);
                // Any exception resets the dialog type to ExportFailed, replacing any other type a
                // subclass set.
                FailedDialogType = CommonDialog.CommonDialogType.ExportFailed;
                FailedExportSoundtrack();
            }
            finally
            {
                // The finally block also runs on the early returns above, so PostExportSoundtrack
                // follows every path through the try.
                PostExportSoundtrack();
            }

            // The catch path reaches this point with IsFailed set by the base
            // FailedExportSoundtrack, so the completion dialog is skipped.
            if (IsCancelled || IsFailed)
            {
                return;
            }

            CompletedExportSoundtrack();
        }

        /// <summary>
        /// サウンドトラックの言語出力キャンセル時の後処理
        /// </summary>
        protected virtual void CancelledExportSoundtrack()
        {
            Debug.Log("エクスポートキャンセル");
            var model = new CommonDialog.CommonDialogModel(
                () => { });
            SingletonMonoBehaviour<CommonDialog.CommonDialogManager>.Instance.Open(CommonDialog.CommonDialogType.ExportCancelled, model);
        }

        /// <summary>
        /// サウンドトラックの言語出力失敗時の後処理
        /// </summary>
        protected virtual void FailedExportSoundtrack()
        {
            Debug.LogError("エクスポート失敗");
            // ExportSoundtrack reads this flag after the finally block to decide whether to show
            // completion.
            IsFailed = true;
            var model = new CommonDialog.CommonDialogModel(
                () => { });
            // Uses FailedDialogType, which subclasses can change before a failure to show a
            // different dialog.
            SingletonMonoBehaviour<CommonDialog.CommonDialogManager>.Instance.Open(FailedDialogType, model);
        }

        /// <summary>
        /// サウンドトラックの言語出力完了時の後処理
        /// </summary>
        protected virtual void CompletedExportSoundtrack()
        {
            Debug.Log("エクスポート完了");
            var model = new CommonDialog.CommonDialogModel(
                () => { });
            SingletonMonoBehaviour<CommonDialog.CommonDialogManager>.Instance.Open(CommonDialog.CommonDialogType.ExportCompleted, model);
        }

        /// <summary>
        /// サウンドトラックの言語出力前処理
        /// </summary>
        protected virtual async Task PreExportSoundtrack()
        {
            Debug.Log("エクスポート前");
            // Clears the flags from the previous run, so an override that skips base keeps the old
            // values.
            IsFailed = false;
            IsCancelled = false;
            // Completes at once, with no real wait, so overrides can add async work.
            await Task.CompletedTask;
        }

        /// <summary>
        /// サウンドトラックのエクスポート後処理
        /// </summary>
        protected virtual void PostExportSoundtrack()
        {
            Debug.Log("エクスポート後");
        }

        /// <summary>
        /// エクスポート先のディレクトリのパスを取得する
        /// </summary>
        /// <param name="exportDirectoryPath">エクスポートするディレクトリまでのパスの例：SDカードパス、アプリケーションが設置されているパス </param>
        /// <returns>エクスポート先のディレクトリのパス</returns>
        protected string GetExportDirectoryPath(string exportDirectoryPath)
        {
            // With ExportDirectoryName "Music", the argument "root" gives "root/Music".
            return $"{exportDirectoryPath}/{ExportDirectoryName}";
        }

        /// <summary>
        /// エクスポートしたい音源のファイルパスを取得する
        /// </summary>
        /// <param name="soundSourceName">サウンドのファイル名のファイルパス </param>
        /// <returns>エクスポートしたい音源のファイルパス</returns>
        protected abstract string GetExportFilePath(string soundSourceName);

        /// <summary>
        /// 音源のバイト配列を取得する
        /// </summary>
        /// <param name="soundSourceName">音源の名前</param>
        /// <returns>音源のバイト配列</returns>
        protected async Task<byte[]> GetSoundSourceBytes(string soundSourceName)
        {
            // The path is Soundtrack/ByteSoundSources plus the name; for example, "Theme01" gives
            // "Soundtrack/ByteSoundSources/Theme01".
            var loadAssetPath = SingletonMonoBehaviour<FS03CommonAssetPathManager>.Instance.GetByteSoundSourcePath(soundSourceName);
            var textAsset = await Singleton<AppCommon.AssetLoader.AssetLoadManager>.Instance.LoadAsset<TextAsset>(loadAssetPath);
            Debug.LogFormat("TextAssetの読み込み：{0}\n{1}", textAsset != null, loadAssetPath);
            var bytes = textAsset.bytes;
            // The bytes are taken before the asset reference is removed.
            Singleton<AppCommon.AssetLoader.AssetLoadManager>.Instance.RemoveAssetReference(loadAssetPath);
            return bytes;
        }

        /// <summary>
        /// 必要容量が足りているかの判定
        /// </summary>
        /// <param name="availableSpace">利用可能な容量</param>
        /// <returns>必要容量が足りているかの判定 足りている：true, 足りていない：false</returns>
        protected bool IsCapacityEnough(ulong availableSpace)
        {
            // The comparison is inclusive: with 100 MB required, exactly 104857600 available bytes
            // counts as enough. If SetSoundExportData was never called, the requirement is zero
            // and this returns true.
            return RequiredByteCapacity <= availableSpace;
        }

        /// <summary>
        /// サウンドトラックを一つずつエクスポートする
        /// </summary>
        /// <param name="soundSourceName">エクスポートする対象の音源名</param>
        private async Task ExportOneSoundtrack(string soundSourceName)
        {
            Debug.LogFormat("エクスポート開始：{0}", soundSourceName);
            // 音源を取得する
            var soundData = await GetSoundSourceBytes(soundSourceName);
            // ストレージに出力する
            ExportSoundtrackFile(soundSourceName, soundData);
            // GetExportFilePath is called again only to log the path just written.
            Debug.LogFormat("音源を出力します：{0}", GetExportFilePath(soundSourceName));
        }

        /// <summary>
        /// ダイアログ系の処理終了を待機する
        /// </summary>
        /// <param name="waitDialogType">待機するダイアログの種類</param>
        private IEnumerator WaitOpenedDialog(CommonDialog.CommonDialogType waitDialogType)
        {
            // WaitUntil checks the condition once per frame until the manager's opening dialog
            // type matches.
            yield return new WaitUntil(() => 
            { 
                return SingletonMonoBehaviour<CommonDialog.CommonDialogManager>.Instance.OpeningDialogType == waitDialogType; 
            });
        }

        /// <summary>
        /// 指定した音源をエクスポートする
        /// </summary>
        /// <param name="soundSourceName">音源の名前</param>
        /// <param name="bytes">バイト配列</param>
        protected virtual void ExportSoundtrackFile(string soundSourceName, byte[] bytes)
        {
            // File.WriteAllBytes creates or overwrites the file but throws if the folder does not
            // exist, and ExportSoundtrack's catch turns that exception into the failed dialog.
            File.WriteAllBytes(GetExportFilePath(soundSourceName), bytes);
        }
    }
}
