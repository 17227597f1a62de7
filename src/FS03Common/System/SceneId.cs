/*
 * Holds constants shared across FS03 scenes: a scene ID enum nested in a static class, and an m:ss
 * format whose seconds pad to two digits, so minutes 3 and seconds 5 give "3:05".
 */
namespace Seldalia.FS03Common.System
{
    public static class FS03CommonConstant
    {
        /// <summary>Sceneで使用するネーム空間の重複を回避する</summary>
        public enum SceneId
        {
            None = -1,
            /// <summary>初期化シーン</summary>
            InitScene = 0,
            /// <summary>スプラッシュスクリーン</summary>
            SplashScreenScene,
            /// <summary>
            /// Falls between the splash screen and the soundtrack scene, so its value is 2.
            /// </summary>
            TopScene,
            /// <summary>楽曲画面</summary>
            SoundtrackScene,
            /// <summary>クレジット画面</summary>
            CreditScene,
            /// <summary>アートワーク画面</summary>
            ArtWorkScene,
        }

        /// <summary>m:ss形式</summary>
        public const string TimeFormatMSS = "{0}:{1:D2}";

    }
}
