/*
 * Opens the credit scene and checks the first page's art images and that it has no input guide
 * list. It then turns pages with the Previous and Next actions, the scroll wheel and the previous
 * page button, reading the page from the runtime data singleton. Finally it checks that Cancel
 * returns to TopScene.
 */
using System.Linq;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine.UI;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Job 11: the credit pages, turned by keys, wheel and page buttons, and back to the top.</summary>
    public class CreditTests
    {
        private static int Page => Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage;

        [Fact]
        public void PagesShowTheirImagesAndTurnWithinTheCreditsUntilCancel()
        {
            Game.Open("CreditScene");
            Assert.Equal(new[] { "Credit000_01", "Credit000_02" }, Game.Find<PaginationArtImageViewer>().ArtImages
                .Where(image => image.gameObject.activeSelf).Select(image => image.GetComponent<Image>().sprite.name));
            Assert.Null(Game.Find<UserInputGuideListCellViewer>());

            // Previous on the first page leaves it at 0, so the single Next that follows gives
            // page 1.
            Game.Type("Previous", "Next");
            Assert.Equal(1, Page);
            Game.Type("ScrollWheel 0 -1", "Next");
            Assert.Equal(2, Page);
            // A positive wheel y turns back one page, here from 2 to 1.
            Game.Type("ScrollWheel 0 1");
            Assert.Equal(1, Page);

            // The click after the 3 second wait is expected to leave page 1, and only the click
            // 0.3 seconds later turns to page 0, so these timings are part of what is checked.
            Game.Run(3f);
            Game.Type("click PrevPageButton");
            Assert.Equal(1, Page);
            Game.Run(0.3f);
            Game.Type("click PrevPageButton");
            Assert.Equal(0, Page);

            Game.Type("Cancel");
            Game.RunUntil(() => Game.ActiveScene == "TopScene");
        }
    }
}
