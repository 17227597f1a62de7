using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// Shows the close-up of a selected image and holds the input until Cancel closes it. It sits
    /// on the close-up panel, which is inactive while no close-up is open; closeUpArtImage is the
    /// image on that panel that shows the CloseUp layout.
    /// </summary>
    public class PaginationCloseUpViewer : ABaseUserInputViewer
    {
        [SerializeField]
        private LocalizedArtImage closeUpArtImage;

        private Func<bool> IsSelectableArtImageAction { get; set; }
        private PaginationArtImageLayout[] TargetArtImageLayoutArray { get; set; }
        private bool IsOpening { get; set; }

        public override UserInputAction[] UserInputActionArray
        {
            get
            {
                return new UserInputAction[]
                {
                    new UserInputAction(
                        UserInputKey.Cancel,
                        UserInputActionMap.Cancel,
                        CloseCloseUpImage,
                        ActionType.Started),
                    new UserInputAction(
                        UserInputActionMap.Any,
                        ShowUserInputGuideView,
                        ActionType.Started)
                };
            }
        }

        public void Init(Func<bool> isSelectableArtImageAction, PaginationArtImageLayout[] targetArtImageLayoutArray)
        {
            IsSelectableArtImageAction = isSelectableArtImageAction;
            TargetArtImageLayoutArray = targetArtImageLayoutArray;
            KeyGuideViewModeType = KeyGuideViewMode.ShowSelf;
        }

        /// <summary>
        /// Opens the CloseUp layout with the same page and sequence; nothing happens while the
        /// page's images are not selectable or when the image has no close-up.
        /// </summary>
        public void ShowCloseUpImage(int page, int sequence)
        {
            if (IsOpening || !IsSelectableArtImageAction())
            {
                return;
            }

            PaginationArtImageLayout closeUpLayout = TargetArtImageLayoutArray.FirstOrDefault(layout =>
                layout.TargetImageCategory == ImageCategory.CloseUp && layout.TargetPage == page && layout.Sequence == sequence);
            if (closeUpLayout == null)
            {
                Debug.LogWarningFormat("拡大画像のレイアウトがありません。page:{0} sequence:{1}", page, sequence);
                return;
            }

            IsOpening = true;
            gameObject.SetActive(true);
            closeUpArtImage.SetArtImage(closeUpLayout);
            Active();
        }

        private void CloseCloseUpImage(InputAction.CallbackContext context)
        {
            IsOpening = false;
            gameObject.SetActive(false);
            // Gives the input back to the viewer it was taken from.
            Inactive();
        }

        private void ShowUserInputGuideView(InputAction.CallbackContext context)
        {
            SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();
        }
    }
}
