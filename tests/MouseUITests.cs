/*
 * Checks the credit scene's mouse UI: the side panels fade out after a few seconds without the
 * pointer and return when it hovers, and the back button leaves the scene only while its panel is
 * visible. The page buttons show that the first page is open, with previous inactive and next
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Job 19: the side panels of the mouse UI, its back button and page buttons.</summary>
    public class MouseUITests
    {
        private static float Alpha(string side) => GameObject.Find(side).GetComponent<CanvasGroup>().alpha;

        private static string Sprite(string button) => GameObject.Find(button).GetComponent<Image>().sprite.name;

        [Fact]
        public void SidePanelsShowOnPointerAndHideAndTheBackButtonWorksOnlyWhileShown()
        {
            Game.Open("CreditScene");
            Assert.Equal(1f, Alpha("RightSideUI"));
            Assert.Equal("prevButtonInactiveSprite", Sprite("PrevPageButton"));
            Assert.Equal("nextButtonActiveSprite", Sprite("NextPageButton"));

            Game.Run(3.5f);
            Assert.Equal(0f, Alpha("LeftSideUI"));
            // The left panel is hidden after 3.5 s idle, so this click leaves the scene where it
            // is.
            Game.Type("click BackToTopSceneButton");
            Game.Run(1f);
            Assert.Equal("CreditScene", Game.ActiveScene);

            // Hovering shows only the left panel; leaving starts the same hide wait again.
            Game.Type("hover LeftSideUI", "leave LeftSideUI");
            Game.Run(0.3f);
            Assert.Equal(1f, Alpha("LeftSideUI"));
            Assert.Equal(0f, Alpha("RightSideUI"));
            Game.Run(3.5f);
            Assert.Equal(0f, Alpha("LeftSideUI"));

            Game.Type("hover LeftSideUI");
            Game.Run(0.3f);
            Game.Type("click BackToTopSceneButton");
            Game.RunUntil(() => Game.ActiveScene == "TopScene");
        }
    }
}
