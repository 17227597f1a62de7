/*
 * Drives the soundtrack scene through scripted input and checks the list, the player and the
 * back-to-top dialog by reading scene state after each step. Every test opens the scene fresh with
 * Game.Open, feeds input with Game.Type, advances time with Game.Run or Game.RunUntil, and then
 * reads the helper properties below, which look up live objects each time they are read.
 */
using System.Linq;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.FS03Common.RuntimeData;
using Seldalia.FS03Common.Soundtrack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>
    /// The soundtrack screen's jobs with the player's input: the list (five of the twelve tracks
    /// show, a wheel step is one 120 high row), playback, and back to the top.
    /// </summary>
    public class SoundtrackTests
    {
        internal static SoundtrackListViewer List => Game.Find<SoundtrackListViewer>();
        internal static int Top => List.TopViewSoundtrackIndex;
        internal static int Selected => FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex;
        /// <summary>
        /// Reads the list viewer's non-public cell array by field name, so renaming that field
        /// breaks these tests at run time, not at compile time.
        /// </summary>
        internal static SoundtrackListCellViewer[] Cells => Game.Get<SoundtrackListCellViewer[]>(List, "TargetSoundtrackListCellViewers");
        internal static AudioSource Audio => Game.Find<AudioSource>();
        /// <summary>
        /// Finds a scene object by its exact name, so it only works while that name is unique in
        /// the open scene.
        /// </summary>
        internal static T Ui<T>(string name) => GameObject.Find(name).GetComponent<T>();

        [Fact]
        public void ListMovesScrollsSkipsSelectsByPointerAndOpensAndCloses()
        {
            Game.Open("SoundtrackScene");
            // Four downs from index 0 select 4, and the top row moves to 1 although index 4 would
            // still fit in the first five rows.
            Game.Type("Navigate 0 -1", "Navigate 0 -1", "Navigate 0 -1", "Navigate 0 -1");
            Assert.Equal((4, 1), (Selected, Top));
            // One up selects 3, and the skip button jumps the selection to 9 with the top row at
            // 7.
            Game.Type("Navigate 0 1", "click SkipNextButton");
            Assert.Equal((9, 7), (Selected, Top));
            Game.Type("SkipPrevious");
            Assert.Equal((2, 0), (Selected, Top));
            // A wheel delta of -600 is five rows of 120, so the top moves from 0 to 5.
            Game.Type("ScrollWheel 0 -600");
            Assert.Equal(5, Top);

            // The pointer selects the top row; back on the gamepad the selection leaves that edge.
            Game.Type("hover SoundtrackListCell(Clone)", "hover SoundtrackListCell(Clone)");
            Assert.Equal((5, 5), (Cells[0].SoundIndex, Selected));
            // After the wait, any gamepad input moves the selection one row down, from 5 to 6,
            // away from the top edge.
            Game.Run(0.5f);
            Game.Type("Any");
            Assert.Equal(6, Selected);

            // With the list hidden by KeyGuide, Navigate leaves the selection at 6.
            Game.Type("KeyGuide", "Navigate 0 -1");
            Assert.Equal((false, 6), (List.IsShowingSoundtrackList(), Selected));
            Game.Type("KeyGuide");
            Assert.True(List.IsShowingSoundtrackList());
            Game.Type("click ListCloseButton");
            Assert.False(List.IsShowingSoundtrackList());
            Game.Type("click ListFrame");
            Assert.True(List.IsShowingSoundtrackList());
        }

        [Fact]
        public void PlaybackPlaysPausesCuesSkipsAndFollowsTheList()
        {
            Game.Open("SoundtrackScene");
            // Submit starts track 0, and the 1.2 s wait lets the elapsed-time text reach 0:01.
            Game.Type("Submit");
            Game.Run(1.2f);
            Assert.True(Audio.isPlaying && Game.Logged("Soundtrack/SoundSources/Track01"));
            // A "0:02" length fits the seek check below: half of a 2.1 s clip is 1.05 s.
            Assert.Equal(("Track01", "SoundStop", "SoundTitle01", "SoundtrackBackground0", "0:01", "0:02"),
                (Audio.clip.name, Ui<Image>("PlayStateButton").sprite.name, Ui<Image>("SoundName").sprite.name,
                 Ui<Image>("Background").sprite.name, Ui<Text>("PlayingTimeText").text, Ui<Text>("FinishedTimeText").text));
            Game.Type("Submit");
            Assert.Equal((false, "SoundPlay"), (Audio.isPlaying, Ui<Image>("PlayStateButton").sprite.name));
            // Submit resumes playback, then Previous restarts the same track near time 0.
            Game.Type("Submit", "Previous");
            Assert.True(Audio.isPlaying && Audio.time < 0.1f);

            Game.Type("Next");
            Game.Run(0.2f);
            Assert.Equal(("Track02", "SoundtrackBackground1", 1), (Audio.clip.name, Ui<Image>("Background").sprite.name, Selected));
            // A right press sets the volume to 0.6, the level that unmuting restores on the
            // slider.
            Game.Type("Navigate 1 0");
            Assert.Equal(0.6f, Audio.volume, 3);
            Game.Type("Mute");
            Assert.Equal((true, 0f), (Audio.mute, Ui<Slider>("VolumeSlider").value));
            Game.Type("Mute");
            Assert.Equal((false, 0.6f), (Audio.mute, Ui<Slider>("VolumeSlider").value));
            // Setting the slider value directly moves the audio time to that fraction of the clip.
            Ui<Slider>("SeekSlider").value = 0.5f;
            Assert.Equal(1.05f, Audio.time, 2);

            // When the track finishes, the player moves on to Track03 and the list selection
            // follows to index 2.
            Game.RunUntil(() => Audio.clip.name == "Track03");
            Assert.Equal(2, Selected);
        }

        [Fact]
        public void CancelAsksBeforeGoingBackToTheTop()
        {
            Game.Open("SoundtrackScene");
            Game.Type("Cancel");
            Assert.Equal(CommonDialogType.BackToTopInSoundtrack, CommonDialogManager.Instance.OpeningDialogType);
            // While the dialog is open, Navigate and Submit go to the dialog, so closing it leaves
            // the list selection at 0.
            Game.Type("Navigate 0 -1", "Submit");
            Assert.Equal((CommonDialogType.None, 0), (CommonDialogManager.Instance.OpeningDialogType, Selected));
            Game.Run(0.5f);
            Assert.Equal(1f, Ui<CanvasGroup>("LeftSideUI").alpha);
            Game.Type("Navigate 0 -1");
            Assert.Equal(1, Selected);

            // DialogButton1 confirms the dialog, and the scene then changes to TopScene.
            Game.Type("Cancel", "click DialogButton1");
            Game.RunUntil(() => Game.ActiveScene == "TopScene");
        }
    }
}
