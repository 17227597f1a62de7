/*
 * Checks that input reaches only the viewer that is currently active, that a dialog displaces that
 * viewer and later gives control back, and how the mouse, the gamepad, window focus and Steam
 * Input switch the control scheme. It also covers the held-key repeat and the key guide. Private
 * state of the input manager and the guide is read by field name through Game.Get, so renaming
 * those fields breaks these tests at run time.
 */
using System.Collections.Generic;
using System.Linq;
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.SplashScreen;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using Seldalia.FS03Common.RuntimeData;
using Steamworks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Jobs 4 and 5: input bound to the active viewer, the devices, the long hold, the key guide, and Steam Input.</summary>
    public class UserInputTests
    {
        private static UserInputManager Input => UserInputManager.Instance;

        private static object ActiveModel => Game.Get<object>(Input, "CurrentActiveUserInputActionModel");

        private static UserInputGuideListViewer Guide => Game.Get<UserInputGuideListViewer>(Input, "inputGuideViewer");

        /// <summary>
        /// The guide's opacity is read through two private fields: the guide's auto-visibility
        /// component and that component's canvas group.
        /// </summary>
        private static float GuideAlpha => Game.Get<CanvasGroup>(Game.Get<UIAutoVisibility>(Guide, "targetUIAutoVisibility"), "targetCanvasGroup").alpha;

        private static int Selected => Singleton<FS03RuntimeDataManager>.Instance.CurrentSelectedSoundtrackIndex;

        [Fact]
        public void ViewerIsBoundWhileActiveAndTheStackGivesInputBackToTheDisplacedOne()
        {
            Game.Open("SplashScreenScene");
            // The 5 s wait gives the splash screen time to take input before the dialog opens.
            Game.Run(5f);
            Assert.IsType<SplashScreenInputViewer>(ActiveModel);
            bool pressed = false;
            CommonDialogManager.Instance.Open(CommonDialogType.ApplicationQuit, new CommonDialogModel(() => pressed = true));
            Assert.IsType<CommonDialogInputViewer>(ActiveModel);

            // Cancel goes to the dialog, not to the splash screen, so the scene does not change.
            Game.Type("Cancel");
            Game.Run(0.5f);
            Assert.Equal("SplashScreenScene", Game.ActiveScene);

            // The button runs the dialog callback, and closing the dialog hands input back to the
            // splash viewer, so the next Cancel leaves for TopScene.
            Game.Type("click DialogButton1");
            Assert.True(pressed);
            Assert.IsType<SplashScreenInputViewer>(ActiveModel);
            Game.Type("Cancel");
            Game.RunUntil(() => Game.ActiveScene == "TopScene");
        }

        [Fact]
        public void MouseAndGamepadSwitchTheSchemeAndTheCursorAndLosingFocusCountsAsMouse()
        {
            Game.Open("SplashScreenScene");
            var player = Game.Find<PlayerInput>();
            Assert.True(Input.IsUsingGamepad);

            // Two hover events switch the scheme to Mouse and show the cursor, and gamepad input
            // switches back and hides it.
            Game.Type("hover SplashScreen", "hover SplashScreen");
            Assert.False(Input.IsUsingGamepad);
            Assert.True(Cursor.visible);
            Assert.Equal("Mouse", player.currentControlScheme);

            Game.Type("Cancel");
            Assert.True(Input.IsUsingGamepad);
            Assert.False(Cursor.visible);
            Assert.Equal("Gamepad", player.currentControlScheme);

            // Losing focus counts as the mouse, and gamepad input during that time does not switch
            // back; after focus returns, it does.
            EngineLoop.SendApplicationFocus(false);
            Assert.False(Input.IsUsingGamepad);
            Game.Type("Cancel");
            Assert.False(Input.IsUsingGamepad);
            EngineLoop.SendApplicationFocus(true);
            Game.Type("Cancel");
            Assert.True(Input.IsUsingGamepad);
        }

        [Fact]
        public void HeldNavigateRepeatsAfterItsDelayUntilReleasedOrDisplaced()
        {
            Game.Open("SoundtrackScene");
            Game.Type("hold Navigate 0 -1");
            // The first step comes at once, and no repeat arrives within 0.2 s. By 0.7 s three
            // repeats have taken the selection to 4, and release stops them.
            Game.Run(0.2f);
            Assert.Equal(1, Selected);
            Game.Run(0.5f);
            Assert.Equal(4, Selected);
            Game.Type("release Navigate");
            Game.Run(1f);
            Assert.Equal(4, Selected);

            Game.Type("hold Navigate 0 -1");
            // The second hold steps from 4 to 5, then the dialog displaces the list viewer, so the
            // held key no longer repeats.
            CommonDialogManager.Instance.Open(CommonDialogType.BackToTop, new CommonDialogModel(() => { }));
            Game.Run(1f);
            Assert.Equal(5, Selected);
        }

        [Fact]
        public void KeyGuideShowsTheSceneKeysOnTheGamepadAndKeyGuideTogglesIt()
        {
            Game.Open("SoundtrackScene");
            // Only active cells are compared, in order against the ten soundtrack keys, each with
            // the _XBOX sprite suffix.
            var cells = Game.Get<List<UserInputGuideListCellViewer>>(Guide, "InputGuideListCellViewerList").Where(c => c.gameObject.activeSelf);
            string[] keys = { "Submit", "Previous", "Next", "Vertical", "SkipPrevious", "Horizontal", "Mute", "KeyGuide", "Cancel", "Export" };
            Assert.Equal(keys.Select(k => "Soundtrack_" + k + "_XBOX"), cells.Select(c => Game.Get<Image>(c, "targetImage").sprite.name));
            Game.Type("Mute");
            Assert.Equal(1f, GuideAlpha);

            // After the guide is hidden by hand, gamepad input such as Mute does not bring it
            // back; toggling it again shows it.
            Input.SwitchShowUserInputGuideView();
            Game.Run(0.5f);
            Game.Type("Mute");
            Assert.Equal(0f, GuideAlpha);
            Input.SwitchShowUserInputGuideView();
            Game.Run(0.5f);
            Assert.Equal(1f, GuideAlpha);
            // Switching to the mouse fades the guide to 0 after the wait.
            Game.Type("hover SoundtrackTitle", "hover SoundtrackTitle");
            Game.Run(0.5f);
            Assert.Equal(0f, GuideAlpha);

            Game.Open("CreditScene");
            Game.Type("KeyGuide");
            // In the credit scene, KeyGuide toggles the gamepad-driven guide off and on.
            Assert.False(Guide.IsShowingByPad);
            Game.Type("KeyGuide");
            Assert.True(Guide.IsShowingByPad);
        }

        [Fact]
        public void SteamControllerEdgesReachTheActiveViewer()
        {
            Game.Open("SoundtrackScene");
            Game.Type("hover SoundtrackTitle", "hover SoundtrackTitle");
            Assert.False(Input.IsUsingGamepad);
            InputHandle_t pad = SteamInput.ConnectController();
            try
            {
                // A press of the Steam left-down action moves the selection one step and switches
                // to the gamepad, and release stops further steps.
                SteamInput.PressDigitalAction(pad, "pad_l_down");
                Game.Run(0.1f);
                Assert.Equal(1, Selected);
                Assert.True(Input.IsUsingGamepad);
                SteamInput.ReleaseDigitalAction(pad, "pad_l_down");
                Game.Run(0.5f);
                Assert.Equal(1, Selected);

                // Holding the right trigger fully for 0.5 s moves the selection from 1 to 8.
                SteamInput.SetAnalogAction(pad, "pad_r_trigger", 1f, 0f);
                Game.Run(0.5f);
                Assert.Equal(8, Selected);

                SteamInput.PressDigitalAction(pad, "pad_r_down");
                Game.Run(0.5f);
                Assert.True(Game.Find<AudioSource>().isPlaying);

                SteamInput.PressDigitalAction(pad, "pad_r_right");
                Game.Run(0.1f);
                Assert.Equal(CommonDialogType.BackToTopInSoundtrack, CommonDialogManager.Instance.OpeningDialogType);
            }
            finally
            {
                // The trigger is reset and all pressed actions released, so the virtual controller
                // state does not carry into later tests.
                SteamInput.SetAnalogAction(pad, "pad_r_trigger", 0f, 0f);
                foreach (string button in new[] { "pad_l_down", "pad_r_down", "pad_r_right" }) SteamInput.ReleaseDigitalAction(pad, button);
            }
        }
    }
}
