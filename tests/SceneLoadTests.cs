/*
 * Checks the order of the scene-change hooks against the fade and the input hold, and the splash
 * screen's timing. Probe records each hook with the fade alpha and whether input is held, meaning
 * the current input model is a DeactiveInputViewer. OpenSplashWithProbeAsTop registers TopScene to
 * build a Probe after the splash is open, and clears Calls because that list is static and
 * outlives each test.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.UserInput;
using Seldalia.FS03Common.System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Jobs 2 and 3: the scene change around its fade, and the splash screen that leaves for the top scene.</summary>
    public class SceneLoadTests
    {
        private static SceneLoadManager Loader => SceneLoadManager.Instance;

        /// <summary>
        /// Reads the fade's alpha through two non-public members, the loader's fade controller and
        /// that controller's canvas group.
        /// </summary>
        private static float FadeAlpha => Game.Get<CanvasGroup>(Game.Get<UIFadeController>(Loader, "targetFadeController"), "targetCanvasGroup").alpha;

        private static bool InputHeld => Game.Get<object>(UserInputManager.Instance, "CurrentActiveUserInputActionModel") is DeactiveInputViewer;

        /// <summary>The top scene is empty: here it holds a scene that notes the fade and the input at each hook.</summary>
        private class Probe : ABaseScene
        {
            public static readonly List<string> Calls = new List<string>();

            public override string GetInputKeySceneName() => "Probe";

            private static void Note(string hook) => Calls.Add($"{hook} {FadeAlpha} {InputHeld}");

            public override void PreUnloadScene() => Note("PreUnload");

            public override void PreImmediatelyUnloadScene() => Note("PreImmediatelyUnload");

            public override Task PostImmediatelyLoadScene()
            {
                Note("PostImmediatelyLoad");
                return Task.CompletedTask;
            }

            public override void PostLoadScene() => Note("PostLoad");
        }

        private static void OpenSplashWithProbeAsTop()
        {
            Game.Open("SplashScreenScene");
            Probe.Calls.Clear();
            // From here on, loading TopScene builds only a Probe object.
            SceneManager.RegisterScene((int)FS03CommonConstant.SceneId.TopScene, "TopScene", () => new GameObject("Probe", typeof(Probe)));
        }

        [Fact]
        public void SceneChangeCoversUnloadsLoadsWithInputHeldAndUncovers()
        {
            OpenSplashWithProbeAsTop();
            EngineLoop.Post(() => Loader.LoadScene((int)FS03CommonConstant.SceneId.TopScene));
            Game.Run(0.1f);
            Game.RunUntil(() => !Game.IsLoading);
            // On the way in, PostImmediatelyLoad runs under full cover at alpha 1 and PostLoad
            // after the fade out at 0, with input free at both.
            Assert.Equal(new[] { "PostImmediatelyLoad 1 False", "PostLoad 0 False" }, Probe.Calls);

            Probe.Calls.Clear();
            // Two loads are asked for in one frame; the scene that ends up active is the splash,
            // the first one asked for.
            EngineLoop.Post(() =>
            {
                Loader.LoadScene((int)FS03CommonConstant.SceneId.SplashScreenScene);
                Loader.LoadScene((int)FS03CommonConstant.SceneId.CreditScene);
            });
            Game.Run(0.1f);
            Assert.True(InputHeld);
            Game.RunUntil(() => !Game.IsLoading);

            // On the way out, PreUnload runs before the cover at alpha 0 and PreImmediatelyUnload
            // under it at 1, with input held at both.
            Assert.Equal(new[] { "PreUnload 0 True", "PreImmediatelyUnload 1 True" }, Probe.Calls);
            Assert.Equal("SplashScreenScene", Game.ActiveScene);
            Assert.Equal(0f, FadeAlpha);
            Assert.False(InputHeld);
        }

        [Fact]
        public void SplashTakesNoInputBeforeItsWaitThenAnyInputLoadsTheTopScene()
        {
            Game.Open("SplashScreenScene");
            // Cancel before the wait is ignored: about 4 s after load, counting Open's half
            // second, the splash is still active, and a Cancel a second later leaves it.
            Game.Type("Cancel");
            Game.Run(3.5f);
            Assert.Equal("SplashScreenScene", Game.ActiveScene);

            Game.Run(1f);
            Game.Type("Cancel");
            Game.RunUntil(() => Game.ActiveScene == "TopScene" && !Game.IsLoading);
        }

        [Theory]
        [InlineData("MouseUpdate")]
        [InlineData("Submit")]
        public void SplashEndsOnTheMouseMovingAndOnSubmitAlone(string action)
        {
            Game.Open("SplashScreenScene");
            Game.Run(5f);
            // Presses the action on the PlayerInput's current map directly, rather than typing an
            // input command.
            Game.Find<PlayerInput>().currentActionMap[action].Press();
            Game.RunUntil(() => Game.ActiveScene == "TopScene");
        }

        [Fact]
        public void SplashWithoutInputLoadsTheTopSceneOnceAfterTheLongerWait()
        {
            OpenSplashWithProbeAsTop();
            // With Open's half second, the splash is still active at 14 s and gone by 15.5 s. The
            // 20 s after that show the hooks of a single load only.
            Game.Run(13.5f);
            Assert.Equal("SplashScreenScene", Game.ActiveScene);

            Game.Run(1.5f);
            Assert.Equal("TopScene", Game.ActiveScene);
            Game.Run(20f);
            Assert.Equal(new[] { "PostImmediatelyLoad 1 False", "PostLoad 0 False" }, Probe.Calls);
        }
    }
}
