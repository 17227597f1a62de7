/*
 * Drives the PC-only mouse UI: left and right side panels that show and hide automatically, a
 * back-to-top button, and page scroll buttons. Start deactivates the whole object when not running
 * on PC, after which ShowMouseUI and HideMouseUI do nothing. Back and page button clicks are
 * wrapped, so a click on a hidden or not-yet-clickable side brings the UI up instead of acting.
 */
using System;
using UnityEngine;
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.RuntimeData;

namespace Seldalia.AppCommon.MouseUI
{
    /// <summary>
    /// マウス用のUIを制御するマネージャークラス
    /// </summary>
    public class MouseUIManager : SingletonMonoBehaviourWithCanvas<MouseUIManager>
    {
        /// <summary>自動表示・非表示を制御するコンポーネント(左側のUI)</summary>
        [SerializeField]
        private UIAutoVisibilityEventTrigger leftSideUIAutoVibibirity;
        /// <summary>自動表示・非表示を制御するコンポーネント(右側のUI)</summary>
        [SerializeField]
        private UIAutoVisibilityEventTrigger rightSideUIAutoVibibirity;
        /// <summary>戻るボタン</summary>
        [SerializeField]
        private BackToTopSceneButton backToTopSceneButton = null;
        /// <summary>ページネーションの次ページ、前ページボタン</summary>
        [SerializeField]
        private PaginationScrollButtonViewer scrollButtonViewer = null;

        private void Start()
        {
            // Returning here also skips the rest of Start, so the buttons are never initialized on
            // non-PC devices.
            if (!Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                gameObject.SetActive(false);
                return;
            }

            backToTopSceneButton.Init();
            // The back button and page buttons start hidden until a scene turns them on.
            SetActiveBackToTopSceneButton(false);
            SetActivePaginationMouseUI(false);
        }

        /// <summary>マウス用のUIを表示する</summary>
        public void ShowMouseUI()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            leftSideUIAutoVibibirity.ShowHideAutomatically();
            rightSideUIAutoVibibirity.ShowHideAutomatically();
        }

        /// <summary>マウス用のUIを非表示にする</summary>
        public void HideMouseUI()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            leftSideUIAutoVibibirity.Hide();
            rightSideUIAutoVibibirity.Hide();
        }

        /// <summary>表示、非表示が動く時間を設定する</summary>
        public void SetFadeTime(float fadeTime)
        {
            leftSideUIAutoVibibirity.SetFadeTime(fadeTime);
            rightSideUIAutoVibibirity.SetFadeTime(fadeTime);
        }

        /// <summary>TOPシーンに戻るボタンの表示、非表示を設定する</summary>
        public void SetActiveBackToTopSceneButton(bool isActive)
        {
            backToTopSceneButton.gameObject.SetActive(isActive);
        }

        public void SetActivePaginationMouseUI(bool isActive)
        {
            scrollButtonViewer.SetActivePaginationMouseUI(isActive);
        }

        /// <summary>TOPシーンに戻るボタンのクリックイベントを設定する</summary>
        public void SetBackToTopSceneAction(Action backToTopSceneAction)
        {
            // Wraps the action so a click is ignored while the left-side UI is not showing.
            backToTopSceneButton.SetBackToTopSceneAction(() =>
            {
                if (!leftSideUIAutoVibibirity.IsShowing)
                {
                    return;
                }

                backToTopSceneAction();
            });
        }

        public void InitScrollButton(int maxPageCount, Action nextPageAction, Action prevPageAction)
        {
            // The scroll buttons call these wrappers, not the raw page actions, so every click
            // also reveals the side UI.
            scrollButtonViewer.Init(maxPageCount, () => MoveNextPage(nextPageAction), () => MovePrevPage(prevPageAction));
        }

        private void MoveNextPage(Action nextPageAction)
        {
            // The click always shows the right-side UI, but the page turns only if IsClickable is
            // already true, so a click while it is not clickable only reveals it.
            rightSideUIAutoVibibirity.ShowHideAutomatically();
            if (!rightSideUIAutoVibibirity.IsClickable)
            {
                return;
            }

            nextPageAction();
            // Re-enables update-selected events on the right-side trigger after the page turns.
            rightSideUIAutoVibibirity.SetEnableUpdateSelectedEvent(true);
        }

        private void MovePrevPage(Action prevPageAction)
        {
            // Same order as MoveNextPage, applied to the left side.
            leftSideUIAutoVibibirity.ShowHideAutomatically();
            if (!leftSideUIAutoVibibirity.IsClickable)
            {
                return;
            }

            prevPageAction();
            leftSideUIAutoVibibirity.SetEnableUpdateSelectedEvent(true);
        }

        public void UpdateValidScrollButton()
        {
            scrollButtonViewer.UpdateValidScrollButton();
        }
    }
}
