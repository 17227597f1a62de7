namespace Seldalia.AppCommon.RuntimeDevice
{
    /// <summary>デバイスモデルタイプ</summary>
    public enum DeviceModelType
    {
        /// <summary>
        /// -1 marks an unknown device so PC can keep 0; the three Xbox variants are told apart by
        /// resolution mode.
        /// </summary>
        None = -1,
        /// <summary>PC</summary>
        PC = 0,
        /// <summary>PlayStation</summary>
        PlayStation = 1,
        /// <summary>Xbox HD</summary>
        XboxHd = 2,
        /// <summary>Xbox Native UHD</summary>
        XboxNativeUhd = 3,
        /// <summary>Xbox Upscale UHD</summary>
        XboxUpscaleUhd = 4,
    }
}
