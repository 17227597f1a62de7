/*
 * Places a page's art images, together with those of the pages just before and after, using a
 * reusable pool. Init takes the full layout list and the mouse callbacks, and sets up the close-up
 * viewer. SetPaginationImages binds each layout in that three-page window to an image. It skips
 * layouts that an active image already shows. Otherwise it reuses an image already tied to the
 * layout, an idle pooled image, or a new instance; background layouts go to fixed slots.
 * DeactivateUnnecessaryImage later hides everything not on the current page, and
 * WaitLoadingPaginationImages lets a coroutine wait until no image is still loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.RuntimeData;

namespace Seldalia.AppCommon.Pagination
{
    public class PaginationArtImageViewer : MonoBehaviour
    {
        [SerializeField]
        private Transform targetContainerTransform;

        [SerializeField]
        private LocalizedArtImage targetArtImagePrefab;

        [SerializeField]
        private PaginationCloseUpViewer targetCloseUpViewer;

        [SerializeField]
        private LocalizedArtImage[] backgroundArtImages;

        private Action<int,int> MouseSelectCursorUIAction { get; set; }
        private Action MouseUpdateSelectedCursorUIAction { get; set; }
        private Action MouseExitCursorUIAction { get; set; }

        /// <summary>
        /// Pool of every non-background image created so far; instances are hidden and reused,
        /// never removed.
        /// </summary>
        public List<LocalizedArtImage> ArtImages { get; private set; } = new List<LocalizedArtImage>();
        private PaginationArtImageLayout[] TargetArtImageLayoutArray { get; set; }
        /// <summary>
        /// Layouts of the target page followed by those of its neighbours;
        /// GetWaitTimeForSelectingImage reads it.
        /// </summary>
        private PaginationArtImageLayout[] TargetPageArtImageLayoutArray { get; set; }


        public void Init(
            Action<int,int> mouseSelectCursorUIAction,
            Action mouseUpdateSelectedCursorUIAction,
            Action mouseExitCursorUIAction,
            PaginationArtImageLayout[] targetArtImageLayoutArray,
            Func<bool> isSelectableArtImageAction)
        {
            MouseSelectCursorUIAction = mouseSelectCursorUIAction;
            MouseUpdateSelectedCursorUIAction = mouseUpdateSelectedCursorUIAction;
            MouseExitCursorUIAction = mouseExitCursorUIAction;
            TargetArtImageLayoutArray = targetArtImageLayoutArray;
            
            targetCloseUpViewer.Init(isSelectableArtImageAction, targetArtImageLayoutArray);
        }

        public void SetPaginationImages(int targetPage, float screenWidth, float paginationTime)
        {
            PaginationArtImageLayout[] showPaginationArtImageArray = TargetArtImageLayoutArray.Where(imageLayout => IsShowPaginationArtImage(imageLayout, targetPage)).ToArray();
            PaginationArtImageLayout[] loadPaginationArtImageArray = TargetArtImageLayoutArray.Where(imageLayout => IsLoadPaginationArtImage(imageLayout, targetPage)).ToArray();
            // Only layouts with a generated sprite are included. For page 2, this is the layouts
            // of pages 2, 1 and 3.
            TargetPageArtImageLayoutArray = showPaginationArtImageArray.Concat(loadPaginationArtImageArray).ToArray();

            // Layouts an active image already shows need no work. ToDictionary throws if two
            // active images share a layout, so each layout must be bound to at most one active
            // image.
            Dictionary<PaginationArtImageLayout, LocalizedArtImage> artImageLayoutDictionary = ArtImages.Concat(backgroundArtImages).Where(artImage => artImage.gameObject.activeSelf && artImage.TargetArtImageLayout != null).ToDictionary(artImage => artImage.TargetArtImageLayout, artImage => artImage);
            Dictionary<PaginationArtImageLayout, LocalizedArtImage> pageArtImageLayoutDictionary = ArtImages.Where(artImage => IsLoadPaginationArtImage(artImage.TargetArtImageLayout, targetPage) || IsShowPaginationArtImage(artImage.TargetArtImageLayout, targetPage)).ToDictionary(artImage => artImage.TargetArtImageLayout, artImage => artImage);
            // Pooled images that are not active and not tied to a layout in the window are free
            // for reuse.
            LocalizedArtImage[] deactiveArtImages = ArtImages.Except(artImageLayoutDictionary.Values).Except(pageArtImageLayoutDictionary.Values).ToArray();

            int currentDeactiveIndex = 0;
            foreach (PaginationArtImageLayout targetPageArtImageLayout in TargetPageArtImageLayoutArray)
            {
                if (artImageLayoutDictionary.ContainsKey(targetPageArtImageLayout))
                {
                    continue;
                }

                LocalizedArtImage targetArtImage; 
                if (targetPageArtImageLayout.TargetImageCategory == ImageCategory.Background)
                {
                    int targetBackgroundIndex = 0;
                    // First looks for a background slot already holding this layout, which is
                    // inactive since active ones were skipped above.
                    int? targetActiveBackgroundIndex = backgroundArtImages.Select((image, index) => new { Image = image, Index = index }).FirstOrDefault(data => { return data.Image.TargetArtImageLayout == targetPageArtImageLayout; })?.Index;
                    if (targetActiveBackgroundIndex != null)
                    {
                        targetBackgroundIndex = (int)targetActiveBackgroundIndex;
                    }
                    else
                    {
                        // Otherwise takes the first slot with no layout or with a layout outside
                        // the three-page window.
                        targetBackgroundIndex = backgroundArtImages.Select((image, index) => new { Image = image, Index = index }).FirstOrDefault(data => { return data.Image.TargetArtImageLayout == null || !(IsShowPaginationArtImage(data.Image.TargetArtImageLayout, targetPage) || IsLoadPaginationArtImage(data.Image.TargetArtImageLayout, targetPage)); }).Index;
                    }
                    backgroundArtImages[targetBackgroundIndex].gameObject.SetActive(true);
                    backgroundArtImages[targetBackgroundIndex].SetArtImage(targetPageArtImageLayout, screenWidth, targetCloseUpViewer.ShowCloseUpImage, GetWaitTimeForSelectingImage(paginationTime), paginationTime);
                }
                else
                {   
                    // An image already bound to this layout, even if hidden, is reused, so its
                    // content can stay in place.
                    if (!pageArtImageLayoutDictionary.TryGetValue(targetPageArtImageLayout, out targetArtImage))
                    {
                        if(currentDeactiveIndex < deactiveArtImages.Length)
                        {
                            targetArtImage = deactiveArtImages[currentDeactiveIndex];
                            currentDeactiveIndex++;
                        }
                        else
                        {
                            // New instances get the mouse callbacks once and join the pool for
                            // later pages.
                            targetArtImage = Instantiate(targetArtImagePrefab, targetContainerTransform);
                            targetArtImage.Init(MouseSelectCursorUIAction, MouseUpdateSelectedCursorUIAction, MouseExitCursorUIAction);
                            ArtImages.Add(targetArtImage);
                        }
                    }
                    targetArtImage.gameObject.SetActive(true);
                    targetArtImage.SetArtImage(targetPageArtImageLayout, screenWidth, targetCloseUpViewer.ShowCloseUpImage, GetWaitTimeForSelectingImage(paginationTime), paginationTime);
                }

              
            }
        }

        public void DeactivateUnnecessaryImage()
        {
            foreach (LocalizedArtImage artImage in ArtImages)
            {
                int? page = artImage.TargetArtImageLayout?.TargetPage;
                // Images with no layout yield a null page, which never equals the current page, so
                // they are hidden too.
                if (page != RuntimeDataManager.Instance.CurrntSelectedPage)
                {
                    artImage.gameObject.SetActive(false);
                }
            }

            foreach (LocalizedArtImage backgroundArtImage in backgroundArtImages)
            {
                int? page = backgroundArtImage.TargetArtImageLayout?.TargetPage;
                if (page != RuntimeDataManager.Instance.CurrntSelectedPage)
                {
                    backgroundArtImage.gameObject.SetActive(false);
                }
            }
        }

        private bool IsShowPaginationArtImage(PaginationArtImageLayout artImageLayout, int targetPage)
        {
            return targetPage == artImageLayout.TargetPage && artImageLayout.IsGeneratedSprite;
        }

        private bool IsLoadPaginationArtImage(PaginationArtImageLayout artImageLayout, int targetPage)
        {
            // True for layouts on the page directly before or after the target page: for target
            // page 4, pages 3 and 5.
            return (targetPage - 1 == artImageLayout.TargetPage || artImageLayout.TargetPage == targetPage + 1) && artImageLayout.IsGeneratedSprite;
        }

        public float GetWaitTimeForSelectingImage(float paginationTime)
        {
            // Needs SetPaginationImages to have run with at least one layout, because Max throws
            // on an empty sequence.
            float maxValue = TargetPageArtImageLayoutArray.Max(image => image.WaitTime + image.FadeTime);
            // The pagination time is added only when some image waits or fades: a maximum of 1.5
            // with paginationTime 0.5 gives 2.0, while a maximum of 0 returns 0.
            return (maxValue > 0) ? maxValue + paginationTime : maxValue;
        }

        public IEnumerator WaitLoadingPaginationImages()
        {
            // Checks background slots as well as pooled images, and resumes once none of them is
            // loading.
            yield return new WaitWhile(() => ArtImages.Any(image => image.IsLoading) || backgroundArtImages.Any(backimage => backimage.IsLoading));
        }
    }
}
