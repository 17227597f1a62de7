using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.Extension;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// Joins the page layout data, the art image viewer and its input viewer, turns pages and
    /// moves the cursor. Serialized fields:
    /// targetMasterDataLoader, the layout loader on this object;
    /// targetArtImageViewer and targetArtImageInputViewer, the scene's viewers;
    /// pageContainerRectTransform, the container holding the page images side by side, slid by
    /// one page per turn; its rect width is the width of a page;
    /// cursorUIAutoVisibility and cursorAdjustedArtImage, the cursor (the input viewer's cursor),
    /// placed above the container in the same frame as the container at rest;
    /// paginationTime, the seconds of a page turn.
    /// </summary>
    [RequireComponent(typeof(PaginationArtImageMasterDataLoader))]
    public class PaginationController : MonoBehaviour
    {
        [SerializeField]
        private PaginationArtImageMasterDataLoader targetMasterDataLoader;

        [SerializeField]
        private PaginationArtImageViewer targetArtImageViewer;

        [SerializeField]
        private PaginationArtImageInputViewer targetArtImageInputViewer;

        [SerializeField]
        private RectTransform pageContainerRectTransform;

        [SerializeField]
        private UIAutoVisibility cursorUIAutoVisibility;

        [SerializeField]
        private PaginationAdjustedArtImage cursorAdjustedArtImage;

        [SerializeField]
        private float paginationTime;

        private float ScreenWidth { get; set; }

        /// <summary>
        /// Loads the layouts, shows the current page and then takes the input.
        /// </summary>
        public async Task Init(Action transitionToTopSceneAction, bool isShowGuide)
        {
            await targetMasterDataLoader.LoadMasterData();
            PaginationArtImageMasterData masterData = targetMasterDataLoader.MasterData;
            ScreenWidth = pageContainerRectTransform.rect.width;

            targetArtImageViewer.Init(
                MouseSelectCursorUI,
                ShowCursorUI,
                MouseExitCursorUI,
                masterData.TargetArtImageLayoutArray,
                targetArtImageInputViewer.IsSelectableArtImage);
            targetArtImageInputViewer.Init(
                MoveToNextPage,
                MoveToPreviousPage,
                () => targetArtImageViewer.ArtImages,
                transitionToTopSceneAction,
                ShowCursorUI,
                MoveCursorUI,
                masterData.MaxPageCount,
                isShowGuide,
                masterData);

            // The page buttons are set up by the input viewer's Init.
            MouseUIManager mouseUIManager = SingletonMonoBehaviour<MouseUIManager>.Instance;
            mouseUIManager.SetBackToTopSceneAction(transitionToTopSceneAction);
            mouseUIManager.SetActiveBackToTopSceneButton(true);
            mouseUIManager.SetActivePaginationMouseUI(true);
            mouseUIManager.ShowMouseUI();

            // The first page is shown in place, without a turn.
            int currentPage = Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage;
            SetPageContainerPositionX(GetPageContainerPositionX());
            targetArtImageViewer.SetPaginationImages(currentPage, ScreenWidth, 0f);
            await CompleteShowingPage(0f);

            targetArtImageInputViewer.Active();
        }

        public void InactiveArtImageInputViewer()
        {
            targetArtImageInputViewer.Inactive();
        }

        private Task MoveToNextPage()
        {
            return MovePage(Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage + 1);
        }

        private Task MoveToPreviousPage()
        {
            return MovePage(Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage - 1);
        }

        /// <summary>
        /// The target page's images are placed before the slide, so both pages show while it runs;
        /// the old page's images are hidden once it ends.
        /// </summary>
        private async Task MovePage(int targetPage)
        {
            Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage = targetPage;
            targetArtImageViewer.SetPaginationImages(targetPage, ScreenWidth, paginationTime);
            await SlidePageContainer();
            await CompleteShowingPage(paginationTime);
        }

        private async Task CompleteShowingPage(float waitPaginationTime)
        {
            await targetArtImageViewer.WaitLoadingPaginationImages();
            targetArtImageViewer.DeactivateUnnecessaryImage();
            targetArtImageInputViewer.WaitForSelectingImage(targetArtImageViewer.GetWaitTimeForSelectingImage(waitPaginationTime));
        }

        /// <summary>
        /// Slides the container to the current page over paginationTime. The target is read each
        /// frame, so a turn started during another one ends on the latest page.
        /// </summary>
        private IEnumerator SlidePageContainer()
        {
            float startPositionX = pageContainerRectTransform.anchoredPosition.x;
            float elapsedTime = 0f;
            while (elapsedTime < paginationTime)
            {
                yield return null;
                elapsedTime += Time.deltaTime;
                float rate = Mathf.Min(elapsedTime / paginationTime, 1f);
                SetPageContainerPositionX(startPositionX + (GetPageContainerPositionX() - startPositionX) * rate);
            }

            SetPageContainerPositionX(GetPageContainerPositionX());
        }

        /// <summary>Page 2 of a 1920 wide screen is shown with the container at -3840.</summary>
        private float GetPageContainerPositionX()
        {
            return -Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage * ScreenWidth;
        }

        private void SetPageContainerPositionX(float positionX)
        {
            pageContainerRectTransform.anchoredPosition = new Vector2(positionX, pageContainerRectTransform.anchoredPosition.y);
        }

        /// <summary>Layout of the placed image with that page and sequence.</summary>
        private PaginationArtImageLayout GetArtImageLayout(int page, int sequence)
        {
            return targetArtImageViewer.ArtImages
                .Select(artImage => artImage.TargetArtImageLayout)
                .First(layout => layout.TargetPage == page && layout.Sequence == sequence);
        }

        /// <summary>
        /// The cursor is outside the sliding container, so it takes the image's place on a page
        /// shown alone.
        /// </summary>
        private void MoveCursorUI(int page, int sequence)
        {
            cursorAdjustedArtImage.AdjustImage(GetArtImageLayout(page, sequence));
        }

        private void ShowCursorUI()
        {
            if (!targetArtImageInputViewer.IsSelectableArtImage())
            {
                return;
            }

            cursorUIAutoVisibility.ShowHideAutomatically();
        }

        /// <summary>
        /// The pointer on a selectable image moves the cursor there, and input continues from it.
        /// </summary>
        private void MouseSelectCursorUI(int page, int sequence)
        {
            PaginationArtImageLayout layout = GetArtImageLayout(page, sequence);
            if (!targetArtImageInputViewer.IsSelectableArtImage() || !layout.IsSelectable)
            {
                return;
            }

            // Sequences are 1-based, as the input viewer's cursor index assumes.
            targetArtImageInputViewer.SetCurrentActiveArtImageIndex(sequence - 1);
            cursorAdjustedArtImage.AdjustImage(layout);
            cursorUIAutoVisibility.ShowHideAutomatically();
        }

        private void MouseExitCursorUI()
        {
            if (cursorUIAutoVisibility.IsShowing)
            {
                cursorUIAutoVisibility.Hide();
            }
        }
    }
}
