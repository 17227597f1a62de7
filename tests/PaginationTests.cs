/*
 * Checks cursor movement, close-ups and page turns of the art pagination, using the credit scene's
 * pagination objects fed with art data from the test data folder. xUnit makes a new instance for
 * each test, so the constructor boots the top scene before every test. It then points Resources at
 * the test data, registers scene 5, which builds the credit scene with its controller disabled and
 * the local controller added, and loads it. The local controller gives AssetPathManager the art
 * data and starts the PaginationController, whose callback loads scene 2.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.System;
using Seldalia.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Job 12 and the pagination rules, with the art layouts of tests/Data/Resources/ArtWork.</summary>
    public class PaginationTests
    {
        /// <summary>Stands in for the art work scene's controller: it hands in the art data, as the credits hand in theirs.</summary>
        private class ArtWorkSceneController : ABaseScene
        {
            public override string GetInputKeySceneName() => string.Empty;

            public override Task PostImmediatelyLoadScene()
            {
                Singleton<AssetPathManager>.Instance.SetArtWorkData(new PaginationDataModel
                {
                    SpriteAtlasData = new AssetDataModel { CommonPath = "ArtWork", Name = "Art_000" },
                    PageLayoutData = new AssetDataModel { CommonPath = "ArtWork", Name = "ArtLayout", IsLocalize = false },
                });
                // The hook returns Init's task as its own, passing a callback that loads scene 2.
                return FindObjectOfType<PaginationController>().Init(() => SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene(2), true);
            }
        }

        /// <summary>The credit scene's pagination objects with the art data, loaded after the boot.</summary>
        public PaginationTests()
        {
            Game.Open("TopScene");
            Resources.RootPath = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
            // The credit scene's own controller is turned off, so only the art controller answers
            // the scene hooks.
            SceneManager.RegisterScene(5, "ArtWorkScene", () =>
            {
                Scenes.CreditScene();
                GameObject.Find("CreditSceneController").SetActive(false);
                new GameObject("ArtWorkSceneController", typeof(ArtWorkSceneController));
            });
            SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene(5);
            // Waits for both the scene and its fade, then runs half a second more, as Game.Open
            // does.
            Game.RunUntil(() => Game.ActiveScene == "ArtWorkScene" && !Game.IsLoading);
            Game.Run(0.5f);
        }

        private static PaginationArtImageViewer Viewer => Game.Find<PaginationArtImageViewer>();

        private static int Page => Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage;

        private static Vector2 Cursor => GameObject.Find("Cursor").GetComponent<RectTransform>().anchoredPosition;

        private static float CursorAlpha => GameObject.Find("Cursor").GetComponent<CanvasGroup>().alpha;

        /// <summary>
        /// First throws when no image has that sprite name, so a missing layout entry fails the
        /// test at once.
        /// </summary>
        private static LocalizedArtImage Image(string sprite) => Viewer.ArtImages.First(image => image.TargetArtImageLayout.SpriteName == sprite);

        [Fact]
        public void CursorMovesByNeighboursAndSubmitShowsTheCloseUpUntilCancel()
        {
            // The cursor starts at (-400, 200). Down moves it to (0, -200), up then right reaches
            // (400, 200), and left then up returns it to the start.
            Assert.Equal("Art000_01", Image("Art000_01").GetComponent<Image>().sprite.name);
            Assert.Equal(new Vector2(-400, 200), Cursor);
            Game.Type("Navigate 0 -1");
            Assert.Equal(new Vector2(0, -200), Cursor);
            Game.Type("Navigate 0 1", "Navigate 1 0");
            Assert.Equal(new Vector2(400, 200), Cursor);
            Game.Type("Navigate -1 0", "Navigate 0 1");
            Assert.Equal(new Vector2(-400, 200), Cursor);

            Game.Run(0.3f);
            // While the close-up is shown, Navigate leaves the cursor in place; after Cancel
            // closes the panel, the same input moves it again.
            Game.Type("Submit", "Navigate 1 0");
            Assert.Equal("Art000_01_CloseUp", GameObject.Find("CloseUpArtImage").GetComponent<Image>().sprite.name);
            Assert.Equal(new Vector2(-400, 200), Cursor);

            Game.Type("Cancel", "Navigate 1 0");
            Assert.Null(GameObject.Find("CloseUpPanel"));
            Assert.Equal(new Vector2(400, 200), Cursor);
            Assert.Equal("ArtWorkScene", Game.ActiveScene);

            // The pointer on an image shows the cursor there while it stays, and the cursor hides once it leaves.
            Game.Run(4f);
            // After 4 s without input the cursor is hidden.
            Assert.Equal(0f, CursorAlpha);
            Game.Type("hover ArtImage(Clone)");
            Game.Run(0.5f);
            Assert.Equal(new Vector2(-400, 200), Cursor);
            Assert.Equal(1f, CursorAlpha);
            // The cursor stays visible for as long as the pointer stays on the image, here 4 s.
            Game.Run(4f);
            Assert.Equal(1f, CursorAlpha);
            Game.Type("leave ArtImage(Clone)");
            Game.Run(4f);
            Assert.Equal(0f, CursorAlpha);
        }

        /// <summary>
        /// Previous on the first page keeps page 0. Page 1 has nothing to select, so Submit opens
        /// no close-up and the cursor stays hidden. Three turns from page 1 stop at page 3.
        /// </summary>
        [Fact]
        public void PagesStayInBoundsAndAPageWithNothingSelectableHidesTheCursor()
        {
            Game.Type("Previous");
            Assert.Equal(0, Page);

            Game.Type("Next");
            Game.Run(3f);
            Game.Type("Submit");
            Assert.Equal(1, Page);
            Assert.Equal(0f, CursorAlpha);
            Assert.Null(GameObject.Find("CloseUpPanel"));

            Game.Type("Next", "Next", "Next");
            Assert.Equal(3, Page);
        }

        [Fact]
        public void ATurnWaitsForTheImagesAndReusesFreedImagesAndBackgroundSlots()
        {
            // An image set again before its first load is in stays loading until the second one is.
            var closeUp = Game.Get<LocalizedArtImage>(Game.Get<PaginationCloseUpViewer>(Viewer, "targetCloseUpViewer"), "closeUpArtImage");
            EngineLoop.Post(() => { closeUp.SetArtImage(Image("Art000_01").TargetArtImageLayout); closeUp.SetArtImage(Image("Art000_02").TargetArtImageLayout); });
            // One frame lets the posted calls run first. Otherwise RunUntil would see IsLoading
            // still false and return before loading began.
            Game.Run(Game.Frame);
            Game.RunUntil(() => !closeUp.IsLoading);
            Assert.Equal("Art000_02", closeUp.GetComponent<Image>().sprite?.name);

            Game.Type("Next");
            Game.Run(3f);
            Game.Type("Next");
            // After the second turn the viewer reports a 2 s wait. The page-2 image is still clear
            // at 1.4 s and fully shown by 2.1 s.
            Assert.Equal(2f, Viewer.GetWaitTimeForSelectingImage(0.5f));
            CanvasGroup fade = Image("Art002_01").GetComponent<CanvasGroup>();
            Game.Run(1.4f);
            Assert.Equal(0f, fade.alpha);
            Game.Run(0.7f);
            Assert.Equal(1f, fade.alpha);

            // On page 3 five images remain, and the first now holds Art003_01. The three
            // background slots hold pages 3, 1 and 2, and only the third is active.
            Assert.Equal(5, Viewer.ArtImages.Count);
            Assert.Equal("Art003_01", Viewer.ArtImages[0].TargetArtImageLayout.SpriteName);
            LocalizedArtImage[] slots = Game.Get<LocalizedArtImage[]>(Viewer, "backgroundArtImages");
            Assert.Equal(new[] { 3, 1, 2 }, slots.Select(slot => slot.TargetArtImageLayout.TargetPage));
            Assert.Equal(new[] { false, false, true }, slots.Select(slot => slot.gameObject.activeSelf));
        }
    }
}
