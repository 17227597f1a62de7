/*
 * Checks the soundtrack screen's rules: time formatting, wrapping at both ends of the list, the
 * ring of five cells, skip limits, background loading, volume limits and the end of the last
 * track. Selected, Top, Cells, Audio and Ui come from SoundtrackTests through using static. The
 * assertions fix twelve tracks with five shown at a time, from Top to Top + 4.
 */
using System.Linq;
using System.Threading.Tasks;
using Seldalia.FS03Common.Soundtrack;
using Seldalia.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Seldalia.Tests.SoundtrackTests;

namespace Seldalia.Tests
{
    /// <summary>The rules that the soundtrack screen rests on.</summary>
    public class SoundtrackRulesTests
    {
        [Fact]
        public void TimeIsShownAsWholeMinutesAndTwoDigitSeconds()
        {
            Game.Reset();
            GameObject go = SceneBuilder.UI("Time", null, typeof(Text));
            var viewer = SceneBuilder.Add<SoundtrackTimeViewer>(go, "timeText", go.GetComponent<Text>());

            // 65.9 s has its fraction dropped, giving 1 minute and 5 seconds, with the seconds
            // padded to two digits.
            viewer.UpdatePlayTime(65.9f);

            Assert.Equal("1:05", go.GetComponent<Text>().text);
        }

        [Fact]
        public void MovingPastEitherEndWrapsToTheOtherEnd()
        {
            Game.Open("SoundtrackScene");
            Game.Type("Navigate 0 1");
            // Up from track 0 wraps to 11 with Top at 7, so rows 7 to 11 are shown; down then
            // wraps back to (0, 0).
            Assert.Equal((11, 7), (Selected, Top));
            Game.Type("Navigate 0 -1");
            Assert.Equal((0, 0), (Selected, Top));
        }

        [Fact]
        public void TheRingOfCellsAlwaysHoldsTheShownTracksInTheirPlaces()
        {
            Game.Open("SoundtrackScene");
            foreach (int wheel in new[] { -120, -240, -1200, 360, 120, 1200 })
            {
                Game.Type("ScrollWheel 0 " + wheel);
                // After each wheel move the five cells hold Top to Top + 4 in some order, and each
                // cell sits at y = -(10 + 120 × index); for example, index 3 sits at -370.
                Assert.Equal(Enumerable.Range(Top, 5), Cells.Select(c => c.SoundIndex).OrderBy(i => i));
                Assert.All(Cells, c => Assert.Equal(-(10f + 120f * c.SoundIndex), c.GetComponent<RectTransform>().anchoredPosition.y));
            }
            Assert.Equal(0, Top);
        }

        [Fact]
        public void SkipStopsAtTheEndsAndKeepsTheSelectionOffTheEdgeRows()
        {
            Game.Open("SoundtrackScene");
            Game.Type("SkipNext");
            // A skip from track 0 lands on 8 with Top at 7, and a second skip changes nothing.
            Assert.Equal((8, 7), (Selected, Top));
            Game.Type("SkipNext");
            Assert.Equal((8, 7), (Selected, Top));
            Game.Type("Navigate 0 -1", "Navigate 0 -1", "Navigate 0 -1", "SkipPrevious");
            Assert.Equal((3, 0), (Selected, Top));
            // With the key guide toggled, a skip leaves the selection unchanged.
            Game.Type("KeyGuide", "SkipNext");
            Assert.Equal((3, 0), (Selected, Top));

            // With the list scrolled away from the selection, a skip selects a shown row.
            Game.Type("KeyGuide", "ScrollWheel 0 -600", "SkipNext");
            Assert.Equal((7, 7), (Selected, Top));
        }

        [Fact]
        public void BackgroundsAskedForTogetherEachLandInTheirOwnSlot()
        {
            Game.Open("SoundtrackScene");
            // Both loads start in the same frame, and each must fill its own index, 3 and 4.
            var loader = Game.Get<SoundtrackBackgroundSpriteAtlasLoader>(Game.Find<SoundtrackPlayViewer>(), "BackgroundSpriteAtlasLoader");
            Task both = null;
            EngineLoop.Post(() => both = Task.WhenAll(loader.LoadingBackground(3), loader.LoadingBackground(4)));
            Game.RunUntil(() => both != null && both.IsCompleted);
            Assert.Equal(("SoundtrackBackground3", "SoundtrackBackground4"), (loader.BackgroundSprites[3]?.name, loader.BackgroundSprites[4]?.name));
        }

        [Fact]
        public void VolumeStepsStayBetweenZeroAndOneAndAStepEndsMute()
        {
            Game.Open("SoundtrackScene");
            // Six steps up stop at 1; from mute, eleven steps down end at 0 with mute off.
            for (int i = 0; i < 6; i++) Game.Type("Navigate 1 0");
            Assert.Equal(1f, Audio.volume);
            Game.Type("Mute");
            for (int i = 0; i < 11; i++) Game.Type("Navigate -1 0");
            Assert.Equal((0f, false), (Audio.volume, Audio.mute));
        }

        [Fact]
        public void TheEndOfTheLastTrackStopsAndSelectsTheFirst()
        {
            Game.Open("SoundtrackScene");
            Game.Type("Navigate 0 1", "Submit");
            Game.RunUntil(() => Audio.clip != null);
            Game.Run(Audio.clip.length + 0.5f);
            // Half a second after the last track ends, playback has stopped, track 0 is selected
            // at the top, the button shows the play sprite, and no cell's play image is enabled.
            Assert.Equal((false, 0, 0, "SoundPlay"), (Audio.isPlaying, Selected, Top, Ui<Image>("PlayStateButton").sprite.name));
            Assert.All(Cells, c => Assert.False(Game.Get<Image>(c, "soundPlayImage").enabled));
        }
    }
}
