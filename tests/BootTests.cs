/*
 * Starts the game through InitScene and runs frames, checking the boot with and without a
 * confirmed purchase. Unpaid, the boot stays in InitScene with full screen and master data loaded,
 * logs the purchase failure, and leaves Steam Input off. Paid, it sets up Steam Input and the
 * audio configuration and reaches the splash screen. When started from another scene, it passes
 * through InitScene and then returns to that scene.
 */
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.Steam;
using Seldalia.AppCommon.System;
using UnityEngine;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Job 1: the boot through InitScene, stopped by the purchase check unless paid.</summary>
    public class BootTests
    {
        /// <summary>
        /// Reads the non-public InputInitialized member of the Steam input singleton by name.
        /// </summary>
        private static bool SteamInputInitialized => Game.Get<bool>(SingletonMonoBehaviour<SteamInputManager>.Instance, "InputInitialized");

        [Fact]
        public void UnpaidBootStopsAtThePurchaseCheck()
        {
            Game.Start();
            Game.Run(3f);

            Assert.Equal("InitScene", Game.ActiveScene);
            Assert.True(Screen.fullScreen);
            Assert.NotNull(Game.Get<object>(Game.Get<object>(SingletonMonoBehaviour<CommonDialogManager>.Instance, "targetMasterDataLoader"), "MasterData"));
            Assert.True(Game.Logged("Steamでの購入を確認できませんでした"));
            Assert.False(SteamInputInitialized);
            // This shows that the stop comes from the purchase check, not from an exception or a
            // scene that failed to load.
            Assert.DoesNotContain(Game.Log, line => line.StartsWith("Exception") || line.StartsWith("Error: Scene"));
        }

        [Fact]
        public void PaidBootInitialisesSteamInputAndAudioThenOpensTheSplashScreen()
        {
            Game.Start(paid: true);
            Game.RunUntil(() => Game.ActiveScene == "SplashScreenScene");

            Assert.True(SteamInputInitialized);
            Assert.Equal(96000, AudioSettings.GetConfiguration().sampleRate);
            Assert.Equal(2048, AudioSettings.GetConfiguration().dspBufferSize);
        }

        [Fact]
        public void PaidBootStartedFromAnotherSceneGoesThroughInitSceneBackToIt()
        {
            Game.Start("SoundtrackScene", paid: true);
            // InitScene is already active right after Start, before any frame runs, even though
            // another scene was asked for.
            Assert.Equal("InitScene", Game.ActiveScene);

            Game.RunUntil(() => Game.ActiveScene == "SoundtrackScene");
        }
    }
}
