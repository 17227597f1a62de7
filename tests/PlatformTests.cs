/*
 * Boots on PS4 and on the Linux player, and checks through log lines which capture restrictions
 * are set and ended and how the screen mode changer behaves on each. Terminated counts log lines
 * carrying the end-result text with result 0.
 */
using System.Linq;
using Seldalia.AppCommon.ScreenMode;
using UnityEngine;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Jobs 17 and 18: the capture restrictions on PS4, and the screen mode on PC.</summary>
    public class PlatformTests
    {
        private static int Terminated => Game.Log.Count(line => line.Contains("の終了結果：0"));

        [Fact]
        public void PS4RestrictsTheFourCapturesAtStartAndEndsThemOnQuitWithoutScreenModes()
        {
            Game.Start(platform: RuntimePlatform.PS4);
            Game.Run(0.5f);
            foreach (string forbidden in new[] { "録画機能", "ライブ配信", "SharePlay", "スクリーンショット" })
            {
                Assert.True(Game.Logged(forbidden + "を禁止した結果：0"), forbidden);
            }
            // Three such lines are logged by startup; quitting must add four more, reaching seven.
            Assert.Equal(3, Terminated);
            Game.Find<ScreenModeChanger>().ChangeScreenMode();
            Game.Run(0.1f);
            // On PS4 a screen mode change leaves full screen off.
            Assert.False(Screen.fullScreen);

            Application.Quit();
            Assert.Equal(7, Terminated);
        }

        [Fact]
        public void PCRestrictsNothingAndItsScreenModeTogglesFullScreenAndAMaximizedWindow()
        {
            Game.Start();
            Game.Run(1f);
            // On PC the game starts full screen with the cursor hidden, and each change toggles
            // both.
            Assert.True(Screen.fullScreen);
            Assert.False(Cursor.visible);

            var changer = Game.Find<ScreenModeChanger>();
            changer.ChangeScreenMode();
            Game.Run(0.1f);
            Assert.False(Screen.fullScreen);
            Assert.True(Cursor.visible);
            Assert.True(Game.Logged("ウィンドウモード"));

            changer.ChangeScreenMode();
            Game.Run(0.1f);
            Assert.True(Screen.fullScreen);
            Assert.False(Cursor.visible);
            Application.Quit();
            Assert.DoesNotContain(Game.Log, line => line.Contains("ライブラリ"));
        }
    }
}
