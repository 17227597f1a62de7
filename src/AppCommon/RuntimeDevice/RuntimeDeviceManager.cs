/*
 * Sorts the running platform into a device model: DeviceModel maps Unity's Application.platform to
 * a DeviceModelType, and IsRuntimeOnPC and IsRuntimeOnXbox compare their results against it.
 * Nothing is cached, so every check reads the platform again.
 */
using UnityEngine;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.RuntimeDevice
{
    /// <summary>実行中のデバイスを判定するマネージャークラス</summary>
    public class RuntimeDeviceManager : Singleton<RuntimeDeviceManager>
    {
        /// <summary>
        /// Read from Application.platform on each access; editors count as their desktop
        /// platform.
        /// </summary>
        public DeviceModelType DeviceModel
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.LinuxPlayer:
                    case RuntimePlatform.LinuxEditor:
                        return DeviceModelType.PC;
                    case RuntimePlatform.PS4:
                    case RuntimePlatform.PS5:
                        return DeviceModelType.PlayStation;
                    // The older Xbox One player and both GameCore targets all give the same XboxHd
                    // model.
                    case RuntimePlatform.XboxOne:
                    case RuntimePlatform.GameCoreXboxOne:
                    case RuntimePlatform.GameCoreXboxSeries:
                        return DeviceModelType.XboxHd;
                    // Any platform not listed here gives None, so both IsRuntimeOnPC and
                    // IsRuntimeOnXbox return false for it.
                    default:
                        return DeviceModelType.None;
                }
            }
        }

        /// <summary>PCで実行中か</summary>
        public bool IsRuntimeOnPC()
        {
            return DeviceModel == DeviceModelType.PC;
        }

        /// <summary>Xboxで実行中か</summary>
        public bool IsRuntimeOnXbox()
        {
            // The property is read once into a local, so its switch runs a single time for the
            // three comparisons below.
            DeviceModelType deviceModel = DeviceModel;
            return deviceModel == DeviceModelType.XboxHd
                || deviceModel == DeviceModelType.XboxNativeUhd
                || deviceModel == DeviceModelType.XboxUpscaleUhd;
        }
    }
}
