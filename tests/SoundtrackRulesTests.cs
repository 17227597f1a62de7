using Seldalia.FS03Common.Soundtrack;
using Seldalia.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>The rules that the soundtrack screen rests on.</summary>
    public class SoundtrackRulesTests
    {
        [Theory]
        [InlineData(0f, "0:00")]
        [InlineData(75.9f, "1:15")]
        [InlineData(600f, "10:00")]
        public void TimeIsShownAsMinutesAndTwoDigitSeconds(float seconds, string shown)
        {
            Game.Reset();
            GameObject go = SceneBuilder.UI("Time", null, typeof(Text));
            var viewer = SceneBuilder.Add<SoundtrackTimeViewer>(go, "timeText", go.GetComponent<Text>());

            viewer.UpdatePlayTime(seconds);

            Assert.Equal(shown, go.GetComponent<Text>().text);
        }
    }
}
