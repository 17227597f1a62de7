namespace Seldalia.Player
{
    /// <summary>Resources paths of the assets that the scene files reference.</summary>
    public static class Data
    {
        public const string UIAtlas = "TODO";
        public const string InputKeyAtlas = "TODO";
        public const string CreditAtlas = "TODO";
        public const string CreditPageLayoutData = "TODO";
        public const string DialogInfo = "TODO";
        public const string SoundtrackUIAtlas = "TODO";
        public const string SoundtrackBackgroundAtlas = "TODO";
        public const string SoundMasterData = "TODO";
        public const string MouseUIAtlas = "TODO";
    }
}
