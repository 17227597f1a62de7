/*
 * Displays one art image on a paginated page, taking its sprite from a sprite atlas chosen by the
 * layout's page and image category. SetArtImage sizes the Image through PaginationAdjustedArtImage
 * and starts the localized load. The fuller overload also stores the close-up callback, delays
 * when the image becomes clickable and fades it in after a wait. Pointer enter, update and exit
 * events are forwarded to the callbacks given to Init, passing the layout's page and sequence
 * where needed.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.Pagination;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// ローカライズした作品画像
    /// </summary>
    [RequireComponent(typeof(UIFadeController))]
    public class LocalizedArtImage : ALocalizedImage, IPointerEnterHandler, IUpdateSelectedHandler, IPointerExitHandler
    {
        /// <summary>ターゲットの調整用画像レイアウトコンポーネント</summary>
        [SerializeField]
        private PaginationAdjustedArtImage targetAdjustedArtImage;
        /// <summary>フェードの制御用コンポーネント</summary>
        [SerializeField]
        private UIFadeController targetUIFadeController = null;
        [SerializeField]
        private Button uiButton;

        /// <summary>
        /// The layout currently shown. It supplies the atlas path, the sprite name, and the page
        /// and sequence passed to callbacks. It is null until the first SetArtImage call.
        /// </summary>
        public PaginationArtImageLayout TargetArtImageLayout { get; private set; }
        /// <summary>画像を読み込み中かどうか</summary>
        public bool IsLoading { get; private set; } = false;
        /// <summary>クリック時に拡大して表示するアクション</summary>
        private Action<int, int> CloseUpAction { get; set; } = null;
        /// <summary>読み込み完了後に操作できるようにするまでの待機用コルーチン</summary>
        private Coroutine WaitingCoroutine { get; set; } = null;
        /// <summary>カーソルを合わせ時実行するアクション</summary>
        private Action<int, int> MouseSelectCursorUIAction { get; set; } = null;
        /// <summary>カーソルの移動時実行するアクション</summary>
        private Action MouseUpdateSelectedCursorUIAction { get; set; } = null;
        /// <summary>カーソルがオブジェクト上から外れた際に実行するアクション</summary>
        private Action MouseExitCursorUIAction { get; set; } = null;

        private void Reset()
        {
            targetAdjustedArtImage = GetComponent<PaginationAdjustedArtImage>();
            targetUIFadeController = GetComponent<UIFadeController>();
        }

        /// <summary>
        /// The click listener is added here, so clicks do nothing until Init has run.
        /// </summary>
        public void Init(Action<int, int> mouseSelectCursorUIAction, Action mouseUpdateSelectedCursorUIAction, Action mouseExitCursorUIAction)
        {
            SetSelectEvent(mouseSelectCursorUIAction);
            SetUpdateSelectedEvent(mouseUpdateSelectedCursorUIAction);
            SetExitEvent(mouseExitCursorUIAction);
            SetClickEvent();
        }

        /// <summary>作品画像のセットと調整を行う</summary>
        public void SetArtImage(PaginationArtImageLayout localizeLayout)
        {
            // Imageコンポーネントのサイズ調整を行う
            targetAdjustedArtImage.AdjustImage(localizeLayout);
            // 画像のローカライズ処理
            LoadLocalizedImage(localizeLayout);
        }

        /// <summary>作品画像のセットと調整を行う</summary>
        public void SetArtImage(PaginationArtImageLayout localizeLayout, float screenWidth, Action<int, int> closeUpAction
            , float waitSelectableTime = 0f, float paginationTime = 0f)
        {
            this.CloseUpAction = closeUpAction;

            // Imageコンポーネントのサイズ調整を行う
            targetAdjustedArtImage.AdjustImage(localizeLayout, screenWidth);
            // 画像のローカライズ処理
            LoadLocalizedImage(localizeLayout);
            // Raycasts go off right away and, for a selectable layout, come back after
            // waitSelectableTime; non-selectable layouts stay unclickable.
            SetImageSelectable(localizeLayout.IsSelectable, waitSelectableTime);
            // The fade runs as a coroutine independent of the async load, so it can finish before
            // or after the sprite arrives.
            StartCoroutine(FadeInArtImage(localizeLayout, paginationTime));
        }

        /// <summary>クリックした作品を拡大して表示する</summary>
        public void CloseUpArtImage()
        {
            // Identifies the clicked image to the callback by the current layout's page and
            // sequence.
            CloseUpAction(TargetArtImageLayout.TargetPage, TargetArtImageLayout.Sequence);
        }

        /// <summary>画像をローカライズして表示する</summary>
        private async void LoadLocalizedImage(PaginationArtImageLayout imagelayout)
        {
            // 同じ画像の場合は読み込まずに処理を完了させる
            if (imagelayout == TargetArtImageLayout && targetImage.sprite != null)
            {
                // Layouts are compared by reference. A missing sprite, for example after a failed
                // load, lets the same layout load again.
                Debug.LogFormat("同じデータのため、読み込み処理は行わない:{0}", imagelayout.SpriteName);
                return;
            }

            if (TargetArtImageLayout != null)
            {
                // Releases the previous atlas reference, or cancels a load still running.
                // SetLocalizeImageContent then waits for that cancelled load to finish before
                // starting.
                RemoveLoadedAsset();
            }

            TargetArtImageLayout = imagelayout;
            // IsLoading covers the whole async load, fallback included, so callers can wait on it.
            // A load that a newer layout replaced leaves the flag to the newer load.
            IsLoading = true;
            await SetLocalizeImageContent();
            if (TargetArtImageLayout == imagelayout)
            {
                IsLoading = false;
            }
        }

        protected override string GetLocalizeContentFilePath()
        {
            // useCommonData is true only during the base class fallback lookup, which then asks
            // for the common atlas of the same page and category.
            return Singleton<AssetPathManager>.Instance.GetSpriteAtlasPath(TargetArtImageLayout.TargetPage, TargetArtImageLayout.TargetImageCategory, useCommonData);
        }

        protected override async Task<Sprite> LoadLocalizeContent(string path)
        {
            var spriteAtlas = await Singleton<AssetLoadManager>.Instance.LoadAsset<SpriteAtlas>(path, CancelTokenSource.Token);
            // Null when the atlas load fails or is cancelled, or when the atlas has no sprite of
            // that name; null triggers the common-data fallback once.
            return spriteAtlas != null ? spriteAtlas.GetSprite(TargetArtImageLayout.SpriteName) : null;
        }

        /// <summary>クリックイベント設定</summary>
        private void SetClickEvent()
        {
            // If no button is assigned, no close-up listener is added.
            uiButton?.onClick.AddListener(CloseUpArtImage);
        }

        /// <summary>カーソルを合わせた時に実行するアクションを設定する</summary>
        private void SetSelectEvent(Action<int, int> selectAction)
        {
            MouseSelectCursorUIAction = selectAction;
        }

        /// <summary>カーソルの位置を移動した際に実行するアクションを設定する</summary>
        private void SetUpdateSelectedEvent(Action updateSelectedAction)
        {
            MouseUpdateSelectedCursorUIAction = updateSelectedAction;
        }

        /// <summary>オブジェクト上からカーソルを外した時に実行する</summary>
        private void SetExitEvent(Action exitAction)
        {
            MouseExitCursorUIAction = exitAction;
        }

        /// <summary>カーソルの位置を移動した際にイベントを取得できるように設定する</summary>
        private void SetEnableUpdateSelectedEvent(bool isEnable)
        {
            // Selecting this object makes the EventSystem send it OnUpdateSelected each frame;
            // passing null clears the selection and stops those calls.
            EventSystem.current.SetSelectedGameObject(isEnable ? gameObject : null);
        }

        /// <summary>待機後に作品画像をフェードインする</summary>
        private IEnumerator FadeInArtImage(PaginationArtImageLayout imagelayout, float paginationTime)
        {
            // Hides the image at once, so it stays invisible through the wait.
            targetUIFadeController.SetUIAlpha(0f);

            // paginationTime is added only when WaitTime plus FadeTime is positive. For example,
            // WaitTime 0.5, FadeTime 0.3 and paginationTime 1 give 1.5 seconds, while WaitTime 0
            // and FadeTime 0 give 0 and skip the page delay.
            var waitTime = imagelayout.WaitTime + imagelayout.FadeTime > 0f ? imagelayout.WaitTime + paginationTime : imagelayout.WaitTime; 
            Debug.LogFormat("{0}の待ち時間：{1}", imagelayout.SpriteName, waitTime);
            yield return new WaitForSeconds(waitTime);

            Debug.LogFormat("{0}のフェード時間：{1}", imagelayout.SpriteName, imagelayout.FadeTime);
            yield return targetUIFadeController.FadeIn(imagelayout.FadeTime);
            Debug.LogFormat("{0}のフェード時間終了", imagelayout.SpriteName);
        }

        private void SetImageSelectable(bool isSelectable, float waitTime)
        {
            targetImage.raycastTarget = false;

            // Stops a timer left from an earlier layout, so it cannot turn raycasts back on early
            // for this one.
            if (WaitingCoroutine != null)
            {
                StopCoroutine(WaitingCoroutine);
                WaitingCoroutine = null;
            }

            if(!isSelectable)
            {
                return;
            }

            WaitingCoroutine = StartCoroutine(WaitingForSelectingImage(waitTime));
        }

        /// <summary>待機後に選択できるように変更する</summary>
        private IEnumerator WaitingForSelectingImage(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            targetImage.raycastTarget = true;
            // Clearing the handle tells SetImageSelectable that no timer is pending.
            WaitingCoroutine = null;
        }

        /// <summary>マウスカーソルを画像にかさねた時に実行する</summary>
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            // Forwards this image's page and sequence to the hover callback, then selects the
            // object so cursor movement reaches OnUpdateSelected.
            MouseSelectCursorUIAction?.Invoke(TargetArtImageLayout.TargetPage, TargetArtImageLayout.Sequence);
            SetEnableUpdateSelectedEvent(true);
        }

        /// <summary>カーソルの位置の変更を行った際に実行する</summary>
        public void OnUpdateSelected(BaseEventData data)
        {
            MouseUpdateSelectedCursorUIAction?.Invoke();
        }

        /// <summary>マウスカーソルを画像から外した時に実行する</summary>
        public void OnPointerExit(PointerEventData pointerEventData)
        {
            MouseExitCursorUIAction?.Invoke();
            // Deselecting stops the update-selected calls started on pointer enter.
            SetEnableUpdateSelectedEvent(false);
        }
    }
}
