using System.Collections;
using UnityEngine;
using Seldalia.AppCommon.Fade;

namespace Seldalia.AppCommon.AutoVisibility
{
    /// <summary>
    /// UIの表示・非表示をフェードで切り替え、自動で非表示にもできるコンポーネント
    /// </summary>
    public class UIAutoVisibility : UIFadeController
    {
        /// <summary>フェードインの時間（秒）</summary>
        [SerializeField]
        private float fadeInTime = 0.2f;
        /// <summary>フェードアウトの時間（秒）</summary>
        [SerializeField]
        private float fadeOutTime = 0.2f;
        /// <summary>自動表示でフェードイン後、非表示になるまでの表示時間（秒）</summary>
        [SerializeField]
        private float displayTime = 3f;

        /// <summary>
        /// True from a show request until a hide request or the automatic hide, while the fade may
        /// still be running.
        /// </summary>
        public bool IsShowing { get; private set; }

        /// <summary>表示中で、フェードインが完了しているか</summary>
        public bool IsClickable => IsShowing && targetCanvasGroup.alpha >= 1f;

        /// <summary>設定した場合、CanvasGroupのblocksRaycastsが表示状態に従う</summary>
        public bool IsBlocksRaycastsAutomatically
        {
            get => isBlocksRaycastsAutomatically;
            set
            {
                isBlocksRaycastsAutomatically = value;
                UpdateBlocksRaycasts();
            }
        }
        private bool isBlocksRaycastsAutomatically = false;

        /// <summary>表示・非表示の処理中のコルーチン</summary>
        private Coroutine VisibilityCoroutine { get; set; }

        /// <summary>自動で非表示にする表示処理が動いているか</summary>
        private bool IsHidingAutomatically { get; set; }

        /// <summary>自動非表示までの表示時間を数え始めた時刻（再度表示すると更新される）</summary>
        private float displayStartTime;

        private void Awake()
        {
            // The state starts from the alpha set in the scene.
            IsShowing = targetCanvasGroup.alpha > 0f;
        }

        /// <summary>表示する（自動では非表示にならない）</summary>
        public void Show()
        {
            ChangeVisibility(true, ShowProcess(false));
        }

        /// <summary>表示して、表示時間が過ぎたら非表示にする。再度呼ぶと表示時間が延長される</summary>
        public void ShowHideAutomatically()
        {
            // A repeat call keeps the running fade and only restarts the display time.
            displayStartTime = Time.time;
            if (IsShowing && IsHidingAutomatically)
            {
                return;
            }

            ChangeVisibility(true, ShowProcess(true));
            IsHidingAutomatically = true;
        }

        /// <summary>フェードアウトして非表示にする</summary>
        public void Hide()
        {
            ChangeVisibility(false, FadeOut(fadeOutTime));
        }

        /// <summary>現在の表示状態へのフェードが完了しているか</summary>
        public bool GetFadeCompleted()
        {
            return targetCanvasGroup.alpha == (IsShowing ? 1f : 0f);
        }

        public void SetFadeInTime(float fadeInTime)
        {
            this.fadeInTime = fadeInTime;
        }

        public void SetFadeOutTime(float fadeOutTime)
        {
            this.fadeOutTime = fadeOutTime;
        }

        /// <summary>
        /// Stops any running fade or automatic hide; the UI counts as showing when alpha is above 0.
        /// </summary>
        public override void SetUIAlpha(float alpha)
        {
            StopVisibilityCoroutine();
            IsShowing = alpha > 0f;
            UpdateBlocksRaycasts();
            base.SetUIAlpha(alpha);
        }

        private void ChangeVisibility(bool isShowing, IEnumerator visibilityProcess)
        {
            StopVisibilityCoroutine();
            IsShowing = isShowing;
            UpdateBlocksRaycasts();
            VisibilityCoroutine = StartCoroutine(visibilityProcess);
        }

        private void StopVisibilityCoroutine()
        {
            if (VisibilityCoroutine != null)
            {
                StopCoroutine(VisibilityCoroutine);
                VisibilityCoroutine = null;
            }

            IsHidingAutomatically = false;
        }

        /// <summary>
        /// The fades are stepped here rather than yielded as nested coroutines, so stopping this
        /// one coroutine stops them too.
        /// </summary>
        private IEnumerator ShowProcess(bool isHideAutomatically)
        {
            IEnumerator fadeIn = FadeIn(fadeInTime);
            while (fadeIn.MoveNext())
            {
                yield return fadeIn.Current;
            }

            if (!isHideAutomatically)
            {
                yield break;
            }

            displayStartTime = Time.time;
            while (Time.time - displayStartTime < displayTime)
            {
                yield return null;
            }

            IsShowing = false;
            UpdateBlocksRaycasts();
            IEnumerator fadeOut = FadeOut(fadeOutTime);
            while (fadeOut.MoveNext())
            {
                yield return fadeOut.Current;
            }
        }

        private void UpdateBlocksRaycasts()
        {
            if (IsBlocksRaycastsAutomatically)
            {
                targetCanvasGroup.blocksRaycasts = IsShowing;
            }
        }
    }
}
