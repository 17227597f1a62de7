/*
 * Shows a long soundtrack list with a fixed pool of cell viewers, one per row that fits the
 * viewport, and moves cells that scroll off one end to the other end with new titles and
 * positions. The scroll position is CurrntScrollValue, a container offset from 0 to MaxScrollValue
 * that TryUpdateCurrntScrollValue snaps to whole steps of amountMoveInScrolling. UpdateScrollValue
 * writes that offset to the scrollbar as a fraction, and the scrollbar listener added in Init then
 * runs UpdateSoundtrackList, which moves the container, recycles cells and refreshes the scroll
 * buttons and the selected and playing marks. The selected index lives in FS03RuntimeDataManager
 * and is shared with the caller, and selection changes made here go back through the callbacks
 * given to Init. Init must run before the cursor, skip and gamepad entry points, since they read
 * the master data and the pool it builds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using Seldalia.FS03Common.RuntimeData;
using Seldalia.AppCommon.RuntimeDevice;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackListViewer : MonoBehaviour
    {
        #region Editor

        /// <summary>
        /// Template for every pooled row; its Height plus viewObjectInterval is the row pitch used
        /// for content size, cell positions and scroll targets.
        /// </summary>
        [SerializeField]
        private SoundtrackListCellViewer targetSoundtrackListCellViewerPrefab;

        [SerializeField]
        private RectTransform targetViewportRectTransform;

        [SerializeField]
        private RectTransform targetContainerRectTransform;

        [SerializeField]
        private Scrollbar verticalScrollbar;

        [SerializeField]
        private Button verticalUpScrollButton;

        [SerializeField]
        private Button verticalDownScrollButton;

        [SerializeField]
        private Transform targetCurrentViewTransform;

        /// <summary>
        /// Space above the first row; it is doubled into the content height and offsets every cell
        /// position and scroll target.
        /// </summary>
        [SerializeField]
        private float margin;

        /// <summary>
        /// Gap added after each row, so one row takes Height + viewObjectInterval of container
        /// height.
        /// </summary>
        [SerializeField]
        private float viewObjectInterval;

        /// <summary>
        /// Size of one scroll step: every change of CurrntScrollValue is rounded to a whole
        /// multiple of it, and the cursor moves and up and down buttons scroll by exactly one step
        /// unless an end is reached.
        /// </summary>
        [SerializeField]
        private float amountMoveInScrolling;

        //リスト表示／非表示
        [SerializeField]
        private UIAutoVisibility soundtrackListUIVisibility;

        [SerializeField]
        private SoundtrackListFrameViewer targetSoundtrackListFrameViewer;

        [SerializeField]
        private SoundtrackListCloseButton closeSoundtrackListButton;

        [SerializeField]
        private SoundtrackSkipButtonViewer targetSoundtrackSkipButtonViewer;

        #endregion

        /// <summary>
        /// Rows jumped by the skip buttons, counted from the top shown row.
        /// </summary>
        private const int SkipSoundtrackCount = 10;
        private const float FadeTime = 0.2f;

        //音楽データ管理マスタ
        private SoundInfoMasterData TargetMasterData { get; set; }

        //選択枠のビュー
        private SoundtrackListCellViewer[] TargetSoundtrackListCellViewers { get; set; }

        //SoundtrackContentsのリスト生成
        public int TopViewSoundtrackIndex { get; private set; } = 0;
        /// <summary>
        /// Pool size: rows that fit the viewport whole, capped by the sound count; skip and gamepad
        /// fixes also use it as the window height in rows.
        /// </summary>
        public int MaxVisibleViewCount { get; private set; } = 0;
        /// <summary>
        /// The pool is a ring buffer: TopViewObjectIndex points at the cell showing the highest row
        /// and BottomViewObjectIndex at the lowest, and recycling moves both together so they stay
        /// adjacent modulo the pool length.
        /// </summary>
        private int TopViewObjectIndex { get; set; } = 0;
        private int BottomViewObjectIndex { get; set; } = 0;

        //スクロール値
        private float CurrntScrollValue { get; set; } = 0;
        /// <summary>
        /// Upper bound of CurrntScrollValue, content height minus viewport height; the scrollbar
        /// value is the ratio of the two.
        /// </summary>
        private float MaxScrollValue { get; set; } = 0;

        //再生中の曲のINDEX
        private int SoundPlayingIndex { get; set; } = -1;

        //現在選択中の曲のIndex
        private int PreSelectSoundNameIndex { get; set; }

        /// <summary>
        /// Callbacks from Init: the click and select actions are handed to each cell, the select
        /// action is also called here with a sound index, and the cursor action gets whether the
        /// selected sound is on a pooled cell.
        /// </summary>
        private Action ClickListCellViewAction { get; set; }
        private Action<int> SelectListCellViewAction { get; set; }
        private Action<bool> ChangeActiveCursorUI { get; set; }
        private UnityEngine.U2D.SpriteAtlas SoundtrackUISpriteAtlas { get; set; }

        //オリジナルメソッド\====================================================

        /////////////////////////
        //コンテンツ初期化
        //////
        public void Init(SoundInfoMasterData masterData, Action clickViewAction, Action<int> selectViewAction, Action<bool> changeActiveCursorUI, UnityEngine.U2D.SpriteAtlas soundtrackUISpriteAtlas)
        {
            TargetMasterData = masterData;
            ClickListCellViewAction = clickViewAction;
            SelectListCellViewAction = selectViewAction;
            ChangeActiveCursorUI = changeActiveCursorUI;
            SoundtrackUISpriteAtlas = soundtrackUISpriteAtlas;

            // Order matters: MaxScrollValue must exist before anything scrolls, and the pool must
            // exist before the scrollbar listener runs, because UpdateSoundtrackList searches
            // TargetSoundtrackListCellViewers.
            SetContentSize();

            //ビューオブジェクト生成
            GenerateViewObjects();

            //スクロールバー値変更
            verticalScrollbar.onValueChanged.AddListener((float x) =>
            {
                // Every scrollbar change, including those UpdateScrollValue makes, lays the list
                // out here; SetContentSize resets the bar to 0 before this listener exists, so
                // that reset draws nothing.
                UpdateSoundtrackList(x);
            });

            // With a gamepad the row above the selection is scrolled to the top, leaving the
            // selection one row down; for index 0 this gives -1, which ScrollTargetSoundtrackIndex
            // ignores, so the list stays at the top.
            if (SingletonMonoBehaviour<UserInputManager>.Instance.IsUsingGamepad)
            {
                ScrollTargetSoundtrackIndex(FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex - 1);
            }
            else
            {

                ScrollTargetSoundtrackIndex(FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex);
            }
        }

        private void Start()
        {
            InitVerticalScrollButton();

            soundtrackListUIVisibility.SetFadeInTime(FadeTime);
            soundtrackListUIVisibility.SetFadeOutTime(FadeTime);
            soundtrackListUIVisibility.IsBlocksRaycastsAutomatically = true;

            targetSoundtrackListFrameViewer.SetFrameButtonAction(() =>
            {
                OpenSoundtrackList();
            });
            closeSoundtrackListButton.SetCloseButtonAction(() =>
            {
                CloseSoundtrackList(true);
            });

            // Stays registered until Terminate removes it.
            SingletonMonoBehaviour<UserInputManager>.Instance.AddSwitchedGamepadEvent(CorrectCurrentSoundtrackIndex);
        }

        public void Terminate()
        {
            SingletonMonoBehaviour<UserInputManager>.Instance.RemoveSwitchedGamepadEvent(CorrectCurrentSoundtrackIndex);
        }

        public void SelectNextSoundtrackView()
        {
            if (!soundtrackListUIVisibility.IsShowing)
            {
                return;
            }

            FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex++;

            // The selection moves inside the window without scrolling until it reaches the last
            // pooled row; e.g. with TopViewSoundtrackIndex 3 and 5 cells, indexes up to 6 only
            // move the selection and 7 scrolls down one step.
            if (FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex < TopViewSoundtrackIndex + TargetSoundtrackListCellViewers.Length - 1)
            {
                return;
            }

            // Past the last sound the selection wraps to 0; passing MaxScrollValue makes
            // TryUpdateCurrntScrollValue subtract about the whole range, which clamping and the
            // low-end snap turn into offset 0. Otherwise the negative step raises the offset by
            // one step.
            if (FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex >= TargetMasterData.TargetSoundInfoArray.Length)
            {
                //コンテンツの最初の要素まで移動
                FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex = 0;
                UpdateScrollValue(MaxScrollValue);
            }
            else
            {
                // 最大移動数分スクロール
                UpdateScrollValue(-amountMoveInScrolling);

            }
        }

        public void SelectPreviousSoundtrackView()
        {
            if (!soundtrackListUIVisibility.IsShowing)
            {
                return;
            }


            FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex--;

            // Mirror of SelectNextSoundtrackView: scrolling starts once the selection reaches the
            // top row; below 0 it wraps to the last sound and -MaxScrollValue drives the offset to
            // MaxScrollValue, otherwise a positive step scrolls up one.
            if (FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex > TopViewSoundtrackIndex)
            {
                return;
            }

            if (FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex < 0)
            {
                FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex = TargetMasterData.TargetSoundInfoArray.Length - 1;
                UpdateScrollValue(-MaxScrollValue);
            }
            else
            {
                UpdateScrollValue(amountMoveInScrolling);
            }
        }

        /////////////////////////
        //コンテンツのサイズを決定
        //////
        private void SetContentSize()
        {
            //上下のマージン
            float verticalMargin = this.margin * 2;

            //Contentsの数
            int contentCount = TargetMasterData.TargetSoundInfoArray.Length;

            //コンテンツの高さ
            float contentHeight = this.targetSoundtrackListCellViewerPrefab.Height * contentCount;

            //表示オブジェクト間の距離
            float interval = this.viewObjectInterval * contentCount;

            //コンテンツの高さを決める
            float containerHeight = verticalMargin + contentHeight + interval;
            // Height is both margins plus one row and one gap per sound; e.g. margin 10, Height
            // 90, interval 10 and 20 sounds give 20 + 1800 + 200 = 2020, and a 500-high viewport
            // then gives MaxScrollValue 1520 and a handle size of about 0.25.
            this.targetContainerRectTransform.sizeDelta = new Vector2(this.targetContainerRectTransform.sizeDelta.x, containerHeight);

            //最大スクロール値を計算
            this.MaxScrollValue = containerHeight - this.targetViewportRectTransform.rect.height;

            //スクロールバーのサイズを調節
            this.verticalScrollbar.size = this.targetViewportRectTransform.rect.height / (containerHeight);
            this.verticalScrollbar.value = 0f;

            this.targetSoundtrackSkipButtonViewer.Init(() =>
            {
                SkipPreviousSoundtrack();

            }, () =>
            {
                SkipNextSoundtrack();

            });
        }

        /////////////////////////
        //ビューのオブジェクトを配置し、初期化
        //////
        private void GenerateViewObjects()
        {
            //表示モードによるビューの数をきめる
            this.MaxVisibleViewCount = (int)(this.targetViewportRectTransform.rect.height / (this.targetSoundtrackListCellViewerPrefab.Height + this.viewObjectInterval));
            // The cast truncates, so only whole rows count: a 500 viewport with pitch 100 gives 5
            // cells and 550 still gives 5.
            this.MaxVisibleViewCount = Mathf.Min(this.MaxVisibleViewCount, this.TargetMasterData.TargetSoundInfoArray.Length);

            //配列生成
            this.TargetSoundtrackListCellViewers = new SoundtrackListCellViewer[this.MaxVisibleViewCount];

            //生成
            for (int i = 0; i < this.MaxVisibleViewCount; i++)
            {
                // Cell i starts on sound i at y = -(margin + pitch * i), e.g. -310 for i = 3 with
                // margin 10 and pitch 100; the container is their parent, so moving it scrolls
                // them all.
                this.TargetSoundtrackListCellViewers[i] = Instantiate(this.targetSoundtrackListCellViewerPrefab, this.targetContainerRectTransform.transform);
                this.TargetSoundtrackListCellViewers[i].SetSoundInfo(i, this.SoundtrackUISpriteAtlas.GetSprite(this.TargetMasterData.TargetSoundInfoArray[i].SelectingSoundTitleSpriteName), this.SoundtrackUISpriteAtlas.GetSprite(this.TargetMasterData.TargetSoundInfoArray[i].NotSelectedSoundTitleSpriteName));
                this.TargetSoundtrackListCellViewers[i].SetPosition(GetViewObjectPosition(i));
                this.TargetSoundtrackListCellViewers[i].SetClickEvent(this.ClickListCellViewAction);
                this.TargetSoundtrackListCellViewers[i].SetSelectEvent(this.SelectListCellViewAction);
            }

            //生成したViewをロード
            this.TopViewSoundtrackIndex = 0;
            this.TopViewObjectIndex = 0;
            // The ring starts unrotated: cell 0 is the top row and the last cell the bottom.
            this.BottomViewObjectIndex = this.TargetSoundtrackListCellViewers.Length - 1;
        }

        public void UpdateSoundPlayViewObject(int soundPlayIndex)
        {
            //前の再生中のカーソル消す
            var target = TargetSoundtrackListCellViewers.FirstOrDefault(viewer => viewer.SoundIndex == SoundPlayingIndex);
            // The old playing sound may have no pooled cell, so the lookup can return null; the
            // new mark is drawn by UpdatePlayingCursorUI.
            target?.SetActiveSoundPlayImage(false);

            this.SoundPlayingIndex = soundPlayIndex;
            UpdatePlayingCursorUI();
        }

        /// <summary>
        /// Returns null when no pooled cell shows the selected sound.
        /// </summary>
        public RectTransform GetCurrentViewObjectRectTransform()
        {
            var target = TargetSoundtrackListCellViewers.FirstOrDefault(viewer => viewer.SoundIndex == FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex);
            return target?.TargetPlayImageRectTransform;
        }

        public void UpdateSelectedImage()
        {
            //前の選択オブジェクトの画像を消す
            var target = TargetSoundtrackListCellViewers.FirstOrDefault(viewer => viewer.SoundIndex == PreSelectSoundNameIndex);
            target?.SetActiveSoundNameImage(false);

            //現在選択しているオブジェクトの画像を表示する
            TargetSoundtrackListCellViewers.FirstOrDefault(viewer => viewer.SoundIndex == FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex).SetActiveSoundNameImage(true);

            // Kept so the next call can clear this cell's title image; it is 0 before the first
            // call.
            PreSelectSoundNameIndex = FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex;
        }

        /// <summary>
        /// A positive value scrolls toward the top and a negative one toward the bottom, because
        /// TryUpdateCurrntScrollValue subtracts it. The new offset reaches the layout only through
        /// the scrollbar: a changed value fires the listener from Init, and UpdateSoundtrackList
        /// then finds the offset already equal and just applies it.
        /// </summary>
        public void UpdateScrollValue(float value)
        {
            if (!TryUpdateCurrntScrollValue(value))
            {
                return;
            }

            verticalScrollbar.value = CurrntScrollValue / MaxScrollValue;
        }

        /////////////////////////
        //スクロールでサウンドトラックリストを更新
        //////
        private void UpdateSoundtrackList(float scrollRate)
        {
            // The bar gives a fraction; e.g. 0.5 with MaxScrollValue 1520 is 760.
            float scrollValue = MaxScrollValue * scrollRate;

            //更新前と比較して値が変わっていたらUpdate
            if (Mathf.RoundToInt(CurrntScrollValue) != Mathf.RoundToInt(scrollValue))
            {
                // A drag of under half a step returns below without any layout; larger ones move
                // the offset by whole steps toward the bar, e.g. offset 200, target 330 and step
                // 100 give -130, rounded to one step, so 300. After UpdateScrollValue the rounded
                // values match and this is skipped.
                float updateValue = CurrntScrollValue - scrollValue;

                if (!TryUpdateCurrntScrollValue(updateValue))
                {
                    return;
                }
            }
            //スクロール処理
            this.targetContainerRectTransform.localPosition = new Vector2(this.targetContainerRectTransform.localPosition.x, this.CurrntScrollValue);

            //表示viewオブジェクトを更新
            UpdateViewObjects();

            //上下ボタンの有効化
            verticalUpScrollButton.interactable = (CurrntScrollValue == 0) ? false : true;
            // These exact comparisons work because TryUpdateCurrntScrollValue snaps offsets near
            // either end to exactly 0 or MaxScrollValue.
            verticalDownScrollButton.interactable = (CurrntScrollValue == MaxScrollValue) ? false : true;

            //選択UI class変更
            var target = TargetSoundtrackListCellViewers.FirstOrDefault(viewer => viewer.SoundIndex == FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex);
            // The caller learns whether the selected sound is on a pooled cell, and that cell's
            // title is marked selected.
            ChangeActiveCursorUI.Invoke((target == null) ? false : true);
            target?.SetActiveSoundNameImage(true);

            UpdatePlayingCursorUI();
        }

        /// <summary>
        /// Rounds the requested change to whole steps and subtracts it: with step 100, 140 becomes
        /// 100 and 40 becomes 0, which returns false and changes nothing. After clamping, offsets
        /// within one step of an end snap to it; e.g. with MaxScrollValue 1520, 1500 is above
        /// floor(1520 - 100) = 1420 and becomes 1520, and 20 becomes 0.
        /// </summary>
        private bool TryUpdateCurrntScrollValue(float updateScrollValue)
        {
            //何回分移動か
            float updateScrollNum = updateScrollValue / amountMoveInScrolling;
            //移動数を計算
            float goalScrollValue = this.amountMoveInScrolling * Mathf.RoundToInt(updateScrollNum);


            //移動量の絶対値 < スクロールの移動してよい最小値 の場合、何もしない
            if (Math.Abs(goalScrollValue) < amountMoveInScrolling)
            {
                return false;
            }

            CurrntScrollValue -= goalScrollValue;

            //値を現在の値＋更新値でアップデートし、移動数分移動させる
            CurrntScrollValue = Mathf.Clamp(CurrntScrollValue, 0, MaxScrollValue);

            //スクロールの移動してよい最小値より下の場合、または最大値より大きい場合、0.9値を超えたら最大値に補正する
            if (CurrntScrollValue < amountMoveInScrolling)
            {
                CurrntScrollValue = 0;
            }
            else if (CurrntScrollValue > Mathf.FloorToInt(MaxScrollValue - amountMoveInScrolling))
            {
                CurrntScrollValue = MaxScrollValue;
            }

            return true;
        }

        /////////////////////////
        //遠い位置にあるオブジェクトを表示リストの近くに移動＋ロードする
        //////
        private void UpdateViewObjects()
        {
            //指定のindex番目がスクロールビューの先頭に表示される可能性がある場合、先にスクロールビューの先頭に配置したい
            //変更以前とindexが変更しているならば、以下調節
            //なければ調節必要なし

            //現在のコンテンツ視点で一番上に表示されているSoundtrackContentのindex
            int topSoundtrackIndex = Mathf.RoundToInt((CurrntScrollValue - this.margin) / (this.targetSoundtrackListCellViewerPrefab.Height + this.viewObjectInterval)); //四捨五入
            // The row whose top is nearest the viewport top: margin 10, pitch 100 and offset 310
            // give round(3.0) = 3; a margin larger than the offset can make it negative, hence the
            // floor at 0.
            topSoundtrackIndex = Mathf.Max(topSoundtrackIndex, 0);

            //既に上の位置のindexが入っていたら、return
            if (topSoundtrackIndex == this.TopViewSoundtrackIndex)
            {
                return;
            }

            //下のindexが指定位置に
            if (topSoundtrackIndex < this.TopViewSoundtrackIndex)
            {
                ScrollUpViewObject(topSoundtrackIndex);
            }
            //上のindexを指定位置に
            else
            {
                ScrollDownViewObject(topSoundtrackIndex);
            }

            // Set only after recycling, since both recycle methods read the old value to count the
            // rows moved.
            this.TopViewSoundtrackIndex = topSoundtrackIndex;
        }

        /////////////////////////
        //指定したindex位置までスクロールする
        //////
        public void ScrollTargetSoundtrackIndex(int targetSoundtrackIndex)
        {
            if (targetSoundtrackIndex < 0)
            {
                return;
            }

            // Offset that puts the row at the viewport top, e.g. 310 for index 3 with pitch 100
            // and margin 10. Passing current minus goal lets UpdateScrollValue subtract the
            // difference: from offset 0 the request is -310, snapped to -300, giving 300.
            float goalScrollValue = targetSoundtrackIndex * (this.targetSoundtrackListCellViewerPrefab.Height + this.viewObjectInterval) + this.margin;

            UpdateScrollValue(CurrntScrollValue - goalScrollValue);
        }

        /////////////////////////
        //指定のindex番目がスクロールビューの先頭に表示されるように、下のviewオブジェクトを配置
        //////
        private void ScrollUpViewObject(int topSoundtrackIndex)
        {
            //この関数を呼ぶのは、指定index < 現topindexが確定しているので
            int changeNum = this.TopViewSoundtrackIndex - topSoundtrackIndex;

            //指定index番目がスクロールビューの先頭に表示されるように、下のviewオブジェクトを配置
            for (int i = 1; i <= changeNum; i++)
            {
                // Rows above the old top are filled one by one with the bottom cell; rows at or
                // after sound count minus pool length are skipped, since near the end the pool
                // already shows them. With 20 sounds and 5 cells the end shows 15 to 19, so going
                // back to 15 moves nothing and 14 takes the cell that showed 19.
                int goalIndex = (this.TopViewSoundtrackIndex - i);

                //コンテンツ数-配置してあるオブジェクト数 < goalIndex の場合、指定のindex番目がスクロールビューの先頭に表示されるように、下のviewオブジェクトを配置
                if (goalIndex < this.TargetMasterData.TargetSoundInfoArray.Length - this.TargetSoundtrackListCellViewers.Length)
                {
                    //指定下の表示オブジェクトのindexを変更＋ポジションを変更
                    this.TargetSoundtrackListCellViewers[this.BottomViewObjectIndex].SetSoundInfo(goalIndex, this.SoundtrackUISpriteAtlas.GetSprite(this.TargetMasterData.TargetSoundInfoArray[goalIndex].SelectingSoundTitleSpriteName), this.SoundtrackUISpriteAtlas.GetSprite(this.TargetMasterData.TargetSoundInfoArray[goalIndex].NotSelectedSoundTitleSpriteName));
                    this.TargetSoundtrackListCellViewers[this.BottomViewObjectIndex].SetPosition(GetViewObjectPosition(goalIndex));


                    //topIndexを一つ上げて、一番上の表示オブジェクトのindexにして、BottomIndexも上にあげる
                    this.TopViewObjectIndex--;

                    // Both ring indices step back with wrap-around, so the moved cell becomes the
                    // top and the one that was second from the bottom becomes the bottom.
                    if (this.TopViewObjectIndex < 0)
                    {
                        this.TopViewObjectIndex = this.TargetSoundtrackListCellViewers.Length - 1;
                    }

                    this.BottomViewObjectIndex--;

                    if (this.BottomViewObjectIndex < 0)
                    {
                        this.BottomViewObjectIndex = this.TargetSoundtrackListCellViewers.Length - 1;
                    }
                }
            }
        }

        /////////////////////////
        //指定のindex番目がスクロールビューの先頭に表示されるように、上のviewオブジェクトを配置
        //////
        private void ScrollDownViewObject(int topSoundtrackIndex)
        {
            //この関数を呼ぶのは、指定index > 現topindexが確定しているので
            int changeNum = topSoundtrackIndex - this.TopViewSoundtrackIndex;

            //指定index番目がスクロールビューの先頭に表示されるように、上のviewオブジェクトを配置
            for (int i = 1; i <= changeNum; i++)
            {
                // The next row below the current bottom: old top 0, 5 cells and new top 2 give
                // rows 5 and 6, taken by the cells that showed 0 and 1. Rows at or past the sound
                // count are skipped, so near the end the pool keeps the last rows.
                int goalIndex = this.TopViewSoundtrackIndex + this.TargetSoundtrackListCellViewers.Length - 1 + i;

                //コンテンツ数を超えない場合、指定のindex番目がスクロールビューの先頭に表示されるように、上のviewオブジェクトを配置
                if (goalIndex < this.TargetMasterData.TargetSoundInfoArray.Length)
                {
                    //上の表示オブジェクトのindexを変更＋ポジションを変更
                    this.TargetSoundtrackListCellViewers[this.TopViewObjectIndex].SetSoundInfo(goalIndex, this.SoundtrackUISpriteAtlas.GetSprite(this.TargetMasterData.TargetSoundInfoArray[goalIndex].SelectingSoundTitleSpriteName), this.SoundtrackUISpriteAtlas.GetSprite(this.TargetMasterData.TargetSoundInfoArray[goalIndex].NotSelectedSoundTitleSpriteName));
                    this.TargetSoundtrackListCellViewers[this.TopViewObjectIndex].SetPosition(GetViewObjectPosition(goalIndex));

                    //topIndexを一つ下に下げる、下の表示オブジェクトのindexにして、一番上のindexも下にあげる
                    this.TopViewObjectIndex = (this.TopViewObjectIndex + 1) % this.TargetSoundtrackListCellViewers.Length;
                    // Modulo keeps both ring indices inside the pool: with 5 cells, 4 advances to
                    // 0.
                    this.BottomViewObjectIndex = (this.BottomViewObjectIndex + 1) % this.TargetSoundtrackListCellViewers.Length;
                }
            }
        }

        /////////////////////////
        //指定のindex番目がスクロールビューの先頭に表示されるようなポジションを返す
        //////
        private Vector2 GetViewObjectPosition(int soundtrackIndex)
        {
            //viewの上下に挟まれた１個分の空白分下げる
            return new Vector2(0, -(this.margin + (this.targetSoundtrackListCellViewerPrefab.Height + this.viewObjectInterval) * (soundtrackIndex)));
        }

        /////////////////////////
        //サウンドトラックリストを表示する
        public void OpenSoundtrackList()
        {
            Debug.Log("サウンドトラックを開きます");
            soundtrackListUIVisibility.Show();
            targetSoundtrackListFrameViewer.OpenFrameImage();
        }

        /////////////////////////
        //サウンドトラックリストを非表示にする
        public void CloseSoundtrackList(bool isWait)
        {
            Debug.Log("サウンドトラックを閉じます");
            soundtrackListUIVisibility.Hide();

            // Only the close button passes true, handing FadeTime to the frame;
            // SwitchSoundtrackVisibility closes with false.
            if (isWait)
            {
                targetSoundtrackListFrameViewer.CloseFrameImage(FadeTime);
                return;
            }
            targetSoundtrackListFrameViewer.CloseFrameImage();
        }

        /////////////////////////
        //サウンドトラックリストを表示を切り替える
        public void SwitchSoundtrackVisibility()
        {
            if (soundtrackListUIVisibility.IsShowing)
            {
                CloseSoundtrackList(false);
                return;
            }
            OpenSoundtrackList();
        }

        /////////////////////////
        //サウンドトラックの一覧を表示しているかどうか
        //////
        public bool IsShowingSoundtrackList()
        {
            return soundtrackListUIVisibility.IsShowing;
        }

        /////////////////////////
        //サウンドトラックリスト中で現在表示されているトップIndex
        //////
        public int GetShowingTopSoundtrackIndex()
        {
            // Compares the top row's offset with the scroll offset less one cell height: once the
            // offset is a full cell past that row, the next row counts as top. With margin 10,
            // Height 90, pitch 100 and top 3, offset 300 gives 210 and returns 3, while 400 gives
            // 310 and returns 4.
            float topViewY = Mathf.Abs(GetViewObjectPosition(TopViewSoundtrackIndex).y);

            //TOP=上のサウンドトラック
            float viewY = CurrntScrollValue - targetSoundtrackListCellViewerPrefab.Height;

            Debug.LogFormat("viewPosY:{0} contentTopPosY:{1}", topViewY, viewY);

            if (topViewY <= viewY)
            {
                //同位置の場合、一気に終わりのSoundtrackの選択になるので、Topは一つ上
                return TopViewSoundtrackIndex + 1;
            }
            else
            {
                return TopViewSoundtrackIndex;
            }
        }

        /////////////////////////
        //サウンドトラックリストのスキップボタン
        //////
        public void SkipPreviousSoundtrack()
        {
            SkipSoundtrack(-SkipSoundtrackCount);
        }

        public void SkipNextSoundtrack()
        {
            SkipSoundtrack(SkipSoundtrackCount);
        }

        /////////////////////////
        //サウンドトラックリストスキップ
        //////
        private void SkipSoundtrack(int skipCount)
        {
            if (!soundtrackListUIVisibility.IsShowing)
            {
                return;
            }

            // count前までスクロール
            int currentSoundtrackIndex = FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex;
            int topShowingSoundtrackIndex = GetShowingTopSoundtrackIndex();
            Debug.LogFormat("スキップ前：TOPINDEX {0}", topShowingSoundtrackIndex);

            int goalIndex = topShowingSoundtrackIndex + skipCount;
            // The target top is clamped to 0..GetMaxTopSoundtrackIndex(); e.g. 20 sounds, 5 cells,
            // top 8 and +10 give 18, clamped to 15. An unchanged target means the list is already
            // at that end, so the selection stays.
            goalIndex = Mathf.Clamp(goalIndex, 0, GetMaxTopSoundtrackIndex());

            if (goalIndex == topShowingSoundtrackIndex)
            {
                return;
            }
            ScrollTargetSoundtrackIndex(goalIndex);

            int selectIndex;
            // The cursor keeps its row in the window: its offset from the old top is reused under
            // the new top, so old top 3, selection 5 and new top 13 select 15. The first sound
            // maps to the second row and the last sound to the second-to-last.
            if (currentSoundtrackIndex <= 0)
            {
                //スクロールできない最初のObjectを選択する場合、2番目のSoundtrackListCellViewer
                selectIndex = 1;
            }
            else if (currentSoundtrackIndex >= TargetMasterData.TargetSoundInfoArray.Length - 1)
            {
                //スクロールできない最後のObjectを選択する場合、下から2番目のSoundtrackListCellViewer
                selectIndex = MaxVisibleViewCount - 2;
            }
            else
            {
                // A selection scrolled out of view takes the nearest shown row.
                selectIndex = Mathf.Clamp(FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex - topShowingSoundtrackIndex, 0, MaxVisibleViewCount - 1);
            }
            
            //カーソルを合わせる
            int updateTopSoundtrackIndex = GetShowingTopSoundtrackIndex();
            Debug.LogFormat("スキップ後：TOPINDEX {0}\nカーソル 上から{1}番目", updateTopSoundtrackIndex, selectIndex);

            // The new top is read after the scroll, since the scrollbar listener has updated
            // TopViewSoundtrackIndex by then.
            SelectListCellViewAction.Invoke(updateTopSoundtrackIndex + selectIndex);
        }

        public void UpdatePlayingCursorUI()
        {
            //再生中の曲の背景色変更
            var target = TargetSoundtrackListCellViewers.FirstOrDefault(viewer => viewer.SoundIndex == SoundPlayingIndex);
            // The playing mark is hidden while the playing sound is also selected; nothing is
            // drawn when no pooled cell shows it.
            target?.SetActiveSoundPlayImage(!(FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex == SoundPlayingIndex));
        }

        private void InitVerticalScrollButton()
        {
            // Off PC both scroll buttons are hidden and get no listeners.
            if (!Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                verticalUpScrollButton.gameObject.SetActive(false);
                verticalDownScrollButton.gameObject.SetActive(false);
                return;
            }

            verticalUpScrollButton.onClick.AddListener(() =>
            {
                // Up passes a positive step, which UpdateScrollValue subtracts from the offset;
                // down passes a negative one.
                UpdateScrollValue(amountMoveInScrolling);
            });

            verticalDownScrollButton.onClick.AddListener(() =>
            {
                UpdateScrollValue(-amountMoveInScrolling);
            });
        }

        /// <summary>
        /// Runs when input switches to gamepad and pulls the selection off the window edges; at the
        /// very top with sound 0, or the very bottom with the last sound, nothing changes.
        /// </summary>
        private void CorrectCurrentSoundtrackIndex()
        {
            int selectedSoundIndex = FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex;
            int topShowingSoundtrackIndex = GetShowingTopSoundtrackIndex();

            bool atTop = ((topShowingSoundtrackIndex == 0) && (selectedSoundIndex == 0));
            bool atBottom = ((topShowingSoundtrackIndex == GetMaxTopSoundtrackIndex()) && (selectedSoundIndex == TargetMasterData.TargetSoundInfoArray.Length - 1));
            if (atTop || atBottom)
            {
                return;
            }

            // A selection on the top row, above it or below the window moves to the second row;
            // one on the last row moves to the second-to-last. With top 4 and 5 cells, 4 or 10
            // become 5, 8 becomes 7 and 6 stays.
            if ((topShowingSoundtrackIndex >= selectedSoundIndex) || (topShowingSoundtrackIndex + MaxVisibleViewCount - 1 < selectedSoundIndex))
            {
                //選択サウンドトラックが一番上、または表示範囲外の場合、現在一番上に表示中のサウンドトラックを選択する
                //表示UI上で一番上だけれど、選択サウンドトラックは１つ下の場合なので、2番目を選択
                SelectListCellViewAction.Invoke(topShowingSoundtrackIndex + 1);
                Debug.Log("カーソル調整：上から２番目");
            }
            else if (topShowingSoundtrackIndex + MaxVisibleViewCount - 1 == selectedSoundIndex)
            {
                //選択サウンドトラックが一番下(表示UI上で下から２番目)の場合、選択サウンドトラックを上にずらす
                SelectListCellViewAction.Invoke(topShowingSoundtrackIndex + MaxVisibleViewCount - 2);
                Debug.Log("カーソル調整：下から２番目");
            }
        }

        /// <summary>
        /// Largest top row that still fills the window: 20 sounds and 5 cells give 15.
        /// </summary>
        private int GetMaxTopSoundtrackIndex()
        {
            return TargetMasterData.TargetSoundInfoArray.Length - MaxVisibleViewCount;
        }

        public bool IsSelectedMaxSoundtrackIndex()
        {
            return FS03RuntimeDataManager.Instance.CurrentSelectedSoundtrackIndex == TargetMasterData.TargetSoundInfoArray.Length - 1;
        }
    }
}
