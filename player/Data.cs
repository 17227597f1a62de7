/*
 * Holds the Resources paths that the scene builders pass to SceneBuilder.Asset, which throws,
 * naming the path, when nothing loads there; paths are relative to a Resources folder and carry no
 * extension, as Resources.Load expects.
 */
namespace Seldalia.Player
{
    /// <summary>Resources paths of the assets that the scene files reference.</summary>
    public static class Data
    {
        /// <summary>
        /// The UI, input key and dialog paths read from English folders; the rest use _Common ones.
        /// </summary>
        public const string UIAtlas = "UsingMipMaps/LocalizedUI/English/UISpriteAtlas";
        public const string InputKeyAtlas = "UsingMipMaps/KeyGuide/English/InputKeySpriteAtlas";
        public const string CreditAtlas = "UsingMipMaps/Credit/_Common/PC/Normal/Credit_000";
        public const string CreditPageLayoutData = "Credit/MasterData/_Common/PC/CreditPageLayoutData";
        public const string DialogInfo = "Dialog/MasterData/English/DialogMasterData";
        public const string SoundtrackUIAtlas = "UsingMipMaps/Soundtrack/SoundNames/_Common/SoundNames";
        public const string SoundtrackBackgroundAtlas = "Soundtrack/Background/_Common/SoundtrackBackground_0";
        public const string SoundMasterData = "Soundtrack/MasterData/_Common/SoundMasterData";
        public const string CommonUIAtlas = "UsingMipMaps/LocalizedUI/_Common/CommonUISpriteAtlas";
    }
}
