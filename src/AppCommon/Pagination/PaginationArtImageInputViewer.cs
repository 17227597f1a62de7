/*
 * Turns pad, keyboard, mouse-wheel and button input into cursor moves, image close-ups and page
 * turns for a paged art-image view. Init must run first: it stores the callbacks that really turn
 * pages, list the images, move the cursor and leave the scene. After each page turn,
 * WaitForSelectingImage waits and then calls UpdateActiveSelectableArtImages. That rebuilds the
 * selectable list and puts the cursor back on its first entry. Cursor moves follow 1-based
 * neighbour sequence numbers stored on each image's layout. Page bounds come from the shared
 * RuntimeDataManager page and MaxPageCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.AutoVisibility;

namespace Seldalia.AppCommon.Pagination
{
    public class PaginationArtImageInputViewer : ABaseUserInputViewer
    {
        private Func<Task> NextPageAction { get; set; }
        private Func<Task> PreviousPageAction { get; set; }

        /// <summary>
        /// Supplies the images of the current page; only active ones whose layout is selectable end
        /// up in ActiveSelectableArtImages.
        /// </summary>
        private Func<List<LocalizedArtImage>> GetArtImageListAction { get; set; }
        private Action TransitionToTopSceneAction { get; set; }
        private Action ShowCursorUIAction { get; set; }
        private Action<int,int> MoveCursorUIAction { get; set; }

        private bool IsSelectable { get; set; }
        /// <summary>
        /// Position in ActiveSelectableArtImages, not in the full image list; it is reset to 0 each
        /// time that array is rebuilt.
        /// </summary>
        private int CurrentActiveArtImageIndex { get; set; }
        private int MaxPageCount { get; set; }
        private LocalizedArtImage[] ActiveSelectableArtImages { get; set; }

        /// <summary>
        /// Holds the running delay started by WaitForSelectingImage, so a new call can stop it
        /// first.
        /// </summary>
        private Coroutine WaitingCoroutine { get; set; }

        private PaginationArtImageMasterData MasterData { get; set; }

        /// <summary>
        /// Cursor highlight; it is hidden on page turns, and its IsClickable gates Submit.
        /// </summary>
        [SerializeField]
        private UIAutoVisibility cursorUIAutoVisibility;



        public override UserInputAction[] UserInputActionArray
        {
            get
            {
                // A new array is built on each read; the predicate passed to each action decides
                // whether it is offered, such as page actions only while a further page exists.
                return new UserInputAction[]
                {
                    new UserInputAction(
                        UserInputKey.MoveCursor,
                        UserInputActionMap.Navigate,
                        PressDpad,
                        PressDpad,
                        IsShowSubmitAndMoveCursorGuideUI,
                        ActionType.Performed),
                    new UserInputAction(
                        UserInputActionMap.Navigate, x =>
                        {
                            // Navigate cancellation fires when the stick or d-pad returns to
                            // neutral, ending the held direction that PressDpad started.
                            ReleaseDpad();
                        },
                        x =>
                        {
                            ReleaseDpad();
                        },
                        ActionType.Canceled),
                    new UserInputAction(
                        UserInputKey.Submit,
                        UserInputActionMap.Submit,
                        CloseUpSelectionImage,
                        IsShowSubmitAndMoveCursorGuideUI,
                        ActionType.Started),
                    new UserInputAction(
                        UserInputKey.KeyGuide,
                        UserInputActionMap.KeyGuide,
                        SwitchShowUserInputGuideView,
                        IsShowGuideUI,
                        ActionType.Started),
                    new UserInputAction(
                        UserInputKey.Previous,
                        UserInputActionMap.Previous,
                        MoveToPreviousPage,
                        CanPreviousPageAction,
                        ActionType.Started),
                    new UserInputAction(
                        UserInputKey.Next,
                        UserInputActionMap.Next,
                        MoveToNextPage,
                        CanNextPageAction,
                        ActionType.Started),
                    new UserInputAction(
                        UserInputKey.Cancel,
                        UserInputActionMap.Cancel,
                        TransitionToTopScene,
                        IsShowGuideUI,
                        ActionType.Started),
                    new UserInputAction(
                        UserInputActionMap.ScrollWheel,
                        ScrollPage,
                        ActionType.Started),
                    new UserInputAction(
                        UserInputActionMap.Any,
                        ShowUI,
                        ActionType.Started)
                };
            }
        }
        /// <summary>
        /// Reports true, so holding a direction keeps feeding ApplyDpadInputValue instead of acting
        /// once per press.
        /// </summary>
        public override bool IsLongHoldInputProcess => true;

        public override void Inactive()
        {
            base.Inactive();
            // Clears the manager's pad-showing flag when this viewer stops taking input.
            SingletonMonoBehaviour<UserInputManager>.Instance.ResetIsShowingByPad();
        }

        public void Init(
            Func<Task> nextPageAction, 
            Func<Task> previousPageAction,
            Func<List<LocalizedArtImage>> getArtImageListAction,
            Action transitionToTopSceneAction, 
            Action showCursorUIAction, 
            Action<int,int> moveCursorUIAction, 
            int maxPageCount, 
            bool isShowGuide,
            PaginationArtImageMasterData masterData)
        {
            NextPageAction = nextPageAction;
            PreviousPageAction = previousPageAction;
            GetArtImageListAction = getArtImageListAction;
            TransitionToTopSceneAction = transitionToTopSceneAction;
            ShowCursorUIAction = showCursorUIAction;
            MoveCursorUIAction = moveCursorUIAction;
            MaxPageCount = maxPageCount;
            KeyGuideViewModeType = isShowGuide ? KeyGuideViewMode.ShowSelf : KeyGuideViewMode.NotShow;

            // The mouse scroll buttons call the same MoveToNextPage and MoveToPreviousPage as the
            // keys, so they share the first- and last-page checks.
            SingletonMonoBehaviour<MouseUIManager>.Instance.InitScrollButton(MaxPageCount, MoveToNextPage, MoveToPreviousPage);

            MasterData = masterData;
        }

        #region UserInput methods
        protected override void ApplyDpadInputValue()
        {
            MoveCursor();
        }
        public bool IsShowGuideUI()
        {
            return (KeyGuideViewModeType != KeyGuideViewMode.NotShow);
        }

        /// <summary>
        /// Call this once the images of a page are in place; until then cursor moves and Submit do
        /// nothing, because IsSelectable is false.
        /// </summary>
        public void UpdateActiveSelectableArtImages()
        {
            ActiveSelectableArtImages = GetArtImageListAction().Where(artImage => artImage.gameObject.activeSelf && artImage.TargetArtImageLayout.IsSelectable).ToArray();
            if (!ActiveSelectableArtImages.Any())
            {
                IsSelectable = false;
                // With nothing to select, the cursor is hidden by zeroing its alpha.
                cursorUIAutoVisibility.SetUIAlpha(0);

                Debug.Log("このページには選択可能な画像がありません。");
                return;
            }

            CurrentActiveArtImageIndex = 0;
            IsSelectable = true;
            MoveCursorUI();
        }

        /// <summary>
        /// The value must be a valid index into ActiveSelectableArtImages, because cursor moves,
        /// Submit and MoveCursorUI read that element directly.
        /// </summary>
        public void SetCurrentActiveArtImageIndex(int currentActiveArtImageIndex)
        {
            this.CurrentActiveArtImageIndex = currentActiveArtImageIndex;
        }


        private void MoveCursor()
        {
            // Vertical input is applied before horizontal, so a diagonal can move the cursor twice
            // in one call.
            Vector2 verticalHorizontalValue = CurrentInputDpadValue;                
            MoveCursorInVertical(verticalHorizontalValue.y);
            MoveCursorInHorizontal(verticalHorizontalValue.x);
        }

        private void MoveCursorInVertical(float verticalValue)
        {
            // With one or no selectable image there is no other target to move to.
            if (!IsSelectable || ActiveSelectableArtImages.Length <= 1)
            {
                return;
            }

            int newSelectedSequenceIndex;
            if (verticalValue > 0)
            {
                // -1 marks that no neighbour lies upward, so the cursor stays put.
                if (ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedUpCursorSequence == -1)
                {
                    return;
                }
                // Sequences are 1-based: an up sequence of 3 selects index 2 of
                // ActiveSelectableArtImages.
                newSelectedSequenceIndex = ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedUpCursorSequence - 1;
            }
            else if (verticalValue < 0)
            {
                if (ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedDownCursorSequence == -1)
                {
                    return;
                }
                newSelectedSequenceIndex = ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedDownCursorSequence - 1;
            }
            else
            {
                return;
            }

            CurrentActiveArtImageIndex = newSelectedSequenceIndex;
            MoveCursorUI();
        }

        private void MoveCursorInHorizontal(float horizontalValue)
        {
            if (!IsSelectable || ActiveSelectableArtImages.Length <= 1)
            {
                return;
            }

            int newSelectedSequenceIndex;
            if (horizontalValue < 0)
            {
                // Negative x is left and positive x is right, mirroring the vertical handling
                // above.
                if (ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedLeftCursorSequence == -1)
                {
                    return;
                }
                newSelectedSequenceIndex = ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedLeftCursorSequence - 1;
            }
            else if (horizontalValue > 0)
            {
                if (ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedRightCursorSequence == -1)
                {
                    return;
                }
                newSelectedSequenceIndex = ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.InputedRightCursorSequence - 1;
            }
            else
            {
                return;
            }

            CurrentActiveArtImageIndex = newSelectedSequenceIndex;
            MoveCursorUI();
        }

        private void CloseUpSelectionImage(InputAction.CallbackContext context)
        {
            // Selection needs selectable images and a clickable cursor; the cursor is hidden
            // during page turns, so Submit is ignored then.
            if (!IsSelectable || !cursorUIAutoVisibility.IsClickable)
            {
                return;
            }
            
            ActiveSelectableArtImages[CurrentActiveArtImageIndex].CloseUpArtImage();           
        }

       
        #region Page Action

        public bool IsSelectableArtImage()
        {
            return IsSelectable;
        }

        private bool CanNextPageAction()
        {
            // Pages are 0-based: with MaxPageCount 5, next is allowed on pages 0 to 3.
            return IsShowGuideUI() && RuntimeDataManager.Instance.CurrntSelectedPage < MaxPageCount - 1;
        }

        private bool CanPreviousPageAction()
        {
            return IsShowGuideUI() && RuntimeDataManager.Instance.CurrntSelectedPage > 0;
        }

        private bool IsSelectedBeginningOrEndPage()
        {
            // Also true whenever the guide is hidden, since both page checks then return false.
            return !CanNextPageAction() || !CanPreviousPageAction();
        }

        private bool IsShowSubmitAndMoveCursorGuideUI()
        {
            // True only while the guide is shown and the page is neither the first nor the last.
            // With MaxPageCount 3, that holds on page 1 but not on page 0.
            return !IsSelectedBeginningOrEndPage();
        }

        private void MoveToNextPage(InputAction.CallbackContext context)
        {
            MoveToNextPage();
        }
        private void MoveToPreviousPage(InputAction.CallbackContext context)
        {
            MoveToPreviousPage();
        }
        private void ScrollPage(InputAction.CallbackContext context)
        {
            float scrollPageValue = context.ReadValue<Vector2>().y;
            // A positive wheel y (scrolling up) turns back a page, and a negative one turns
            // forward.
            if (scrollPageValue > 0)
            {
                MoveToPreviousPage(context);
            }
            else if (scrollPageValue < 0)
            {
                MoveToNextPage(context);
            }
        }


        #endregion

        private void ShowUI(InputAction.CallbackContext context)
        {
            // Any input brings the guide back; the cursor is shown again only when there is
            // something to select.
            SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();

            if (!IsSelectable)
            {
                return;
            }

            ShowCursorUIAction();
        }
        #endregion



        private void TransitionToTopScene(InputAction.CallbackContext context)
        {
            TransitionToTopSceneAction();
        }

        private void SwitchShowUserInputGuideView(InputAction.CallbackContext context)
        {
            SingletonMonoBehaviour<UserInputManager>.Instance.SwitchShowUserInputGuideView();
        }

        private void PrePageMoving()
        {
            // Selection is blocked while the page changes. It stays blocked until
            // UpdateActiveSelectableArtImages runs again, for example through
            // WaitForSelectingImage.
            IsSelectable = false;

            if (cursorUIAutoVisibility.IsShowing)
            {
                cursorUIAutoVisibility.Hide();
            }
        }
        private void PostPageMoving()
        {
            // Runs after the page turn finishes, so the guide and scroll buttons reflect the new
            // page's bounds.
            SingletonMonoBehaviour<UserInputManager>.Instance.UpdateUserInputGuideView();
            SingletonMonoBehaviour<MouseUIManager>.Instance.UpdateValidScrollButton();
        }

        private void MoveCursorUI()
        {
            if (!IsSelectable)
            {
                return;
            }
            // The cursor is placed by the layout's page and sequence number, not by index in the
            // filtered array.
            MoveCursorUIAction(ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.TargetPage, ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.Sequence);
        }

        /// <summary>
        /// This async void method is started without waiting by key, wheel and mouse handlers. The
        /// last-page check here also covers mouse scroll buttons, which skip CanNextPageAction.
        /// </summary>
        private async void MoveToNextPage()
        {
            if (RuntimeDataManager.Instance.CurrntSelectedPage == MaxPageCount - 1)
            {
                return;
            }

            PrePageMoving();
            await NextPageAction();
            PostPageMoving();
        }

        private async void MoveToPreviousPage()
        {
            if (RuntimeDataManager.Instance.CurrntSelectedPage == 0)
            {
                return;
            }

            PrePageMoving();
            await PreviousPageAction();
            PostPageMoving();
        }

        /// <summary>
        /// Restarts the delay when called again, so only the most recent wait time takes effect.
        /// </summary>
        public void WaitForSelectingImage(float waitTime)
        {
            if(WaitingCoroutine != null)
            {
                StopCoroutine(WaitingCoroutine);
                WaitingCoroutine = null;
            }

            WaitingCoroutine = StartCoroutine(WaitingForSelectingImage(waitTime));
        }

        IEnumerator WaitingForSelectingImage(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            UpdateActiveSelectableArtImages();

            // Clears the handle so the next call does not try to stop a finished coroutine.
            WaitingCoroutine = null;
        }
    }
}
