/*
 * Assembles the credit scene as a scene file would hold it: a canvas holding a 1920 by 1080 page
 * container with three hidden background images, a transparent cursor, a hidden close-up panel,
 * and a Pagination object whose controller, data loader and viewers get references to those
 * objects through SceneBuilder.Add. ArtImage builds each image object by adding an Image, a
 * CanvasGroup-based fade controller, a PaginationAdjustedArtImage and, when asked, a Button.
 * Objects are created before the components that point at them, so the scene controller comes
 * last.
 */
namespace Seldalia.Player
{
    using global::System.Linq;
    using Seldalia.AppCommon.AutoVisibility;
    using Seldalia.AppCommon.Fade;
    using Seldalia.AppCommon.Localize;
    using Seldalia.AppCommon.Pagination;
    using Seldalia.FS03Common.Credit;
    using UnityEngine;
    using UnityEngine.UI;
    using static SceneBuilder;

    public static partial class Scenes
    {
        /// <summary>
        /// The credits: the page container (one 1920 wide page per screen, with three background
        /// slots), the cursor above it, the close-up panel, and the pagination with its viewers.
        /// </summary>
        public static void CreditScene()
        {
            Canvas canvas = NewCanvas("CreditSceneCanvas");
            GameObject pages = UI("PageContainer", canvas.transform);
            pages.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
            // Range(1, 3) yields 1, 2 and 3, giving BackgroundArtImage1 to BackgroundArtImage3,
            // all children of the page container.
            LocalizedArtImage[] backgrounds = Enumerable.Range(1, 3).Select(i => ArtImage("BackgroundArtImage" + i, pages.transform)).ToArray();
            foreach (LocalizedArtImage background in backgrounds) background.gameObject.SetActive(false);
            // Passing typeof(Button) fills ArtImage's params array, so the template page image
            // gets a Button, while the backgrounds and the close-up image get none.
            GameObject prefab = EngineLoop.BuildPrefab(() => ArtImage("ArtImage", null, typeof(Button)).gameObject);

            GameObject cursor = UI("Cursor", canvas.transform, typeof(Image));
            UIAutoVisibility cursorVisibility = AutoVisibility<UIAutoVisibility>(cursor);
            // AutoVisibility added the CanvasGroup, so GetComponent finds it here; the cursor
            // starts fully transparent.
            cursor.GetComponent<CanvasGroup>().alpha = 0f;

            GameObject closeUp = UI("CloseUpPanel", canvas.transform, typeof(Image));
            var closeUpViewer = Add<PaginationCloseUpViewer>(closeUp, "closeUpArtImage", ArtImage("CloseUpArtImage", closeUp.transform));
            closeUp.SetActive(false);

            GameObject pagination = new GameObject("Pagination");
            // The same cursorVisibility goes to both the controller and the input viewer, so both
            // refer to one component.
            var controller = Add<PaginationController>(pagination,
                "targetMasterDataLoader", pagination.AddComponent<PaginationArtImageMasterDataLoader>(),
                "targetArtImageViewer", Add<PaginationArtImageViewer>(pagination,
                    "targetContainerTransform", pages.transform,
                    "targetArtImagePrefab", prefab.GetComponent<LocalizedArtImage>(),
                    "targetCloseUpViewer", closeUpViewer,
                    "backgroundArtImages", backgrounds),
                "targetArtImageInputViewer", Add<PaginationArtImageInputViewer>(pagination, "cursorUIAutoVisibility", cursorVisibility),
                "pageContainerRectTransform", pages.GetComponent<RectTransform>(),
                "cursorUIAutoVisibility", cursorVisibility,
                "cursorAdjustedArtImage", Adjusted(cursor),
                "paginationTime", 0.5f);
            Add<CreditSceneController>(new GameObject("CreditSceneController"), "sceneCanvas", canvas, "paginationController", controller);
        }

        /// <summary>An art image: Image, fade and layout placement, with a Button when one is given.</summary>
        private static LocalizedArtImage ArtImage(string name, Transform parent, params global::System.Type[] button)
        {
            GameObject go = UI(name, parent, button.Prepend(typeof(Image)).ToArray());
            // With no Button added, GetComponent returns null and uiButton is left null.
            return Add<LocalizedArtImage>(go,
                "targetImage", go.GetComponent<Image>(),
                "targetAdjustedArtImage", Adjusted(go),
                "targetUIFadeController", Add<UIFadeController>(go, "targetCanvasGroup", go.AddComponent<CanvasGroup>()),
                "uiButton", go.GetComponent<Button>());
        }

        private static PaginationAdjustedArtImage Adjusted(GameObject go)
        {
            return Add<PaginationAdjustedArtImage>(go, "targetRectTransform", go.GetComponent<RectTransform>());
        }
    }
}
