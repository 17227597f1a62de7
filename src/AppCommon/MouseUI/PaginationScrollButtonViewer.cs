/*
 * Shows the mouse next and previous page buttons and swaps their sprites between active and
 * inactive forms. Init stores the page count, wires the click actions, and sets the sprites from
 * the current page in RuntimeDataManager. Sprites change only when UpdateValidScrollButton is
 * called, so it has to run again after each page change. The sprites only reflect the page bounds;
 * the buttons stay interactable and their actions run on every click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.RuntimeData;

namespace Seldalia.AppCommon.MouseUI
{
    public class PaginationScrollButtonViewer : MonoBehaviour
    {
        /// <summary>「次へ」の画像</summary>
        [SerializeField]
        private Image nextButtonImage;
        /// <summary>「戻る」の画像</summary>
        [SerializeField]
        private Image prevButtonImage;
        /// <summary>ボタン画像のスプライトアトラス</summary>
        [SerializeField]
        private UnityEngine.U2D.SpriteAtlas commonSpriteAtlas;
        /// <summary>ページ送り用の「次ページ」ボタン</summary>
        [SerializeField]
        private Button nextPageUIButton;
        /// <summary>ページ送り用の「前ページ」ボタン</summary>
        [SerializeField]
        private Button prevPageUIButton;
        
        private int MaxPageCount { get; set; }
        private Action NextPageAction { get; set; }
        private Action PrevPageAction { get; set; }

        public void Init(int maxPageCount, Action nextPageAction, Action prevPageAction)
        {
            MaxPageCount = maxPageCount;
            SetNextPageButtonClickEvent(nextPageAction);
            SetPrevPageButtonClickEvent(prevPageAction);
            UpdateValidScrollButton();
        }

        private void ChangeNextButtonImageSprite(bool isActive)
        {
            // Sprite names must exist in commonSpriteAtlas; a missing name leaves the Image with
            // no sprite.
            string spriteName = isActive ? "nextButtonActiveSprite" : "nextButtonInactiveSprite";
            nextButtonImage.sprite = commonSpriteAtlas.GetSprite(spriteName);
        }

        private void ChangePrevButtonImageSprite(bool isActive)
        {
            string spriteName = isActive ? "prevButtonActiveSprite" : "prevButtonInactiveSprite";
            prevButtonImage.sprite = commonSpriteAtlas.GetSprite(spriteName);
        }

        /// <summary>「次へ」「前へ」ボタンの有効性に応じた画像に切り替える</summary>
        public void UpdateValidScrollButton()
        {
            // Uses != rather than range checks. For example, with MaxPageCount 3, page 2 makes
            // next inactive and page 0 makes prev inactive; with MaxPageCount 1, both are inactive
            // on page 0.
            bool isActiveNextButton = Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage != (MaxPageCount - 1);
            ChangeNextButtonImageSprite(isActiveNextButton);

            bool isActivePrevButton = Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage != 0;
            ChangePrevButtonImageSprite(isActivePrevButton);
        }

        /// <summary>ページめくるための「次へ」ボタンのクリックイベントを変更する</summary>
        public void SetNextPageButtonClickEvent(Action nextPageAction)
        {
            NextPageAction = nextPageAction;
            // Removing before adding keeps exactly one listener across repeated calls, while the
            // stored action can still be replaced.
            nextPageUIButton.onClick.RemoveListener(OnClickNextPage);
            nextPageUIButton.onClick.AddListener(OnClickNextPage);
        }

        /// <summary>ページめくるための「前へ」ボタンのクリックイベントを変更する</summary>
        public void SetPrevPageButtonClickEvent(Action prevPageAction)
        {
            PrevPageAction = prevPageAction;
            prevPageUIButton.onClick.RemoveListener(OnClickPrevPage);
            prevPageUIButton.onClick.AddListener(OnClickPrevPage);
        }

        public void SetActivePaginationMouseUI(bool isActive)
        {
            if (isActive)
            {
                // Showing is allowed only when there is more than one page. For example,
                // MaxPageCount 1 keeps both buttons hidden even when isActive is true, while
                // hiding always works.
                isActive = (MaxPageCount > 1);
            }

            nextPageUIButton.gameObject.SetActive(isActive);
            prevPageUIButton.gameObject.SetActive(isActive);
        }

        private void OnClickNextPage()
        {
            // Null-safe, so a null action passed in does nothing on click.
            NextPageAction?.Invoke();
        }

        private void OnClickPrevPage()
        {
            PrevPageAction?.Invoke();
        }
    }
}
