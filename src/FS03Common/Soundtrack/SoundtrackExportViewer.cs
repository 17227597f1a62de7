/*
 * Picks an export implementation for the running device and wires the export button to its
 * confirmation step. Init must run before the button or ConfirmExportAction does anything. On
 * devices other than PC and PlayStation the object is deactivated and no exporter is created.
 */
using Seldalia.AppCommon.RuntimeDevice;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.SoundtrackExport;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackExportViewer : MonoBehaviour
    {
        [SerializeField] private Button exportButton;
        
        /// <summary>
        /// Passed, along with the master data, to the exporter as the required capacity in
        /// megabytes.
        /// </summary>
        [SerializeField] private uint requiredMegaByteCapacity;

        /// <summary>
        /// エクスポート
        /// </summary>
        private ABaseSoundtrackExport SoundtrackExport { get; set; }

        /// <summary>
        /// エクスポートする際のアクション
        /// </summary>
        public global::System.Action ConfirmExportAction
        {
            get
            {
                // The null-conditional call makes this action do nothing before Init or on
                // unsupported devices, where no exporter exists.
                return () => SoundtrackExport?.ConfirmExport();
            }
        }

        public void Init(SoundInfoMasterData masterData)
        {
            switch (Singleton<RuntimeDeviceManager>.Instance.DeviceModel)
            {
                case DeviceModelType.PC:
                    SoundtrackExport = new WindowsSoundtrackExport();
                    break;
                
                case DeviceModelType.PlayStation:
                    SoundtrackExport = new PS4SoundtrackExport();
                    break;
                
                default:
                    gameObject.SetActive(false);
                    return;
            }
            
            SoundtrackExport.SetSoundExportData(masterData,requiredMegaByteCapacity);

            exportButton.onClick.AddListener(() => SoundtrackExport.ConfirmExport());
        }
    }
}
