/*
 * Shows the key guide: one cell per displayable input action, each holding a key sprite looked up
 * in an atlas, with a fade controller deciding visibility. The atlas must finish loading through
 * LoadSpriteAtlas before UpdateView reads it. UpdateView reuses or creates cells, hides leftovers
 * and records whether any cell is in use; it then shows or hides the guide only when a gamepad is
 * in use and pad display is on. The other public methods adjust visibility and fade timing
 * directly through the same controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.PlatformCanvasScale;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.SceneLoad;

namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// 入力案内（操作一覧）のリストビュアー
    /// </summary>
    public class UserInputGuideListViewer : MonoBehaviour
    {
        /// <summary>
        /// UserInputGuide操作方法切り替え関連
        /// </summary>
        private static readonly string ps4KeyGuideCircle = "PS4_Circle";
        /// <summary>
        /// Neither key name is read.
        /// </summary>
        private static readonly string ps4KeyGuideCross = "PS4_Cross";

        /// <summary>
        /// 入力案内（操作一覧）のセル
        /// </summary>
        [SerializeField]
        private UserInputGuideListCellViewer inputGuideListCellViewerPrefab = default;

        /// <summary>
        /// 対象となる入力案内のPadでの表示変化の切り替え時のAutoVisibility
        /// </summary>
        [SerializeField]
        private UIAutoVisibility targetUIAutoVisibility = default;
        
        /// <summary>
        /// PadからTouchへの入力切り替え時に表示するかそうでないかの切り替え
        /// </summary>
        public bool IsShowingByPad { get; private set; } = true;

        /// <summary>
        /// 操作案内メッセージのオン/オフ
        /// </summary>
        public bool IsShowingGuide { get; private set; } = true;

        /// <summary>
        /// 入力案内（操作一覧）のセルのリスト
        /// </summary>
        private List<UserInputGuideListCellViewer> InputGuideListCellViewerList { get; set; } = new List<UserInputGuideListCellViewer>();

        /// <summary>
        /// Assets/Data/InputKeySpriteAssetsから対象InputのKeyのスプライトを取得するためのローダー
        /// </summary>
        private UserInputKeySpriteAtlasLoader InputKeySpriteAssetLoader { get; set; } = new UserInputKeySpriteAtlasLoader();

        private void OnDestroy()
        {
            // Releases the atlas held by the loader when this viewer is destroyed.
            InputKeySpriteAssetLoader.RemoveSpriteAtlas();
        }

        /// <summary>
        /// Assets/Data/InputKeySpriteAssetsから対象InputのKeyのスプライトを取得するためのローダーに対して、スプライトアトラスの読み込みを行わせて、UIの操作ガイド更新の検知を可能にする
        /// </summary>
        public async void LoadSpriteAtlas()
        {
            // Being async void, this returns to the caller before loading ends, and callers cannot
            // await it or catch its exceptions.
            await InputKeySpriteAssetLoader.LoadSpriteAtlas();
        }

        /// <summary>
        /// 各派生先で用意した画面で使用されている有効なInputキーに対応したスプライトを反映する
        /// </summary>
        /// <param name="targetUserInputActionArray">有効な入力案内配列</param>
        public void UpdateView(UserInputAction[] targetUserInputActionArray)
        {
            // 対象UserInputActionをHierarchy + Cellに反映させる
            int usedCellCount = 0;
            // A null array counts as empty: all cells are hidden and the guide counts as having
            // nothing to show.
            if (targetUserInputActionArray != null)
            {
                foreach(UserInputAction userInputAction in targetUserInputActionArray)
                {
                    // Actions that report they are not shown take no cell, so cell order follows
                    // the shown actions only.
                    if (userInputAction.IsShowUIAction() == false)
                    {
                        continue;
                    }

                    UserInputGuideListCellViewer target;
                    // Cells are pooled by index. Example: three pooled cells and four shown
                    // actions reuse cells 0 to 2 and instantiate one more under this transform,
                    // leaving four cells in the list.
                    if (usedCellCount < InputGuideListCellViewerList.Count)
                    {
                        target = InputGuideListCellViewerList[usedCellCount];
                        target.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A new cell keeps the prefab's active state; only reused cells are
                        // activated explicitly.
                        target = Instantiate(inputGuideListCellViewerPrefab, transform);
                        InputGuideListCellViewerList.Add(target);
                    }

                    string tergetInputSpriteName = GetInputKeySpriteName(userInputAction);
                    // Reads SpriteAtlasData, so the atlas must already be loaded.
                    target.SetInputKeySprite(InputKeySpriteAssetLoader.SpriteAtlasData.GetSprite(tergetInputSpriteName));
                    ++usedCellCount;
                }
            }

            // 使わないものについては表示を切る
            for (int i = usedCellCount; i < InputGuideListCellViewerList.Count; i++)
            {
                // Continuing the example, a later call with one shown action keeps cell 0 and
                // deactivates cells 1 to 3 without destroying them.
                InputGuideListCellViewerList[i].gameObject.SetActive(false);
            }

            // Update自体は実施しているため
            IsShowingGuide = (usedCellCount != 0);

            // 非表示（キーボード状態やタッチ状態のとき)
            if (SingletonMonoBehaviour<UserInputManager>.Instance.IsUsingGamepad == false || IsShowingByPad == false)
            {
                // When the input manager reports no gamepad, or after SwitchShowing(false), the
                // cells and IsShowingGuide are still updated but visibility is left alone.
                return;
            }

            // 表示
            if (IsShowingGuide)
            {
                if (targetUIAutoVisibility.IsShowing && targetUIAutoVisibility.GetFadeCompleted())
                {
                    // A guide that is already showing and has finished fading in is left as is
                    // instead of restarting ShowHideAutomatically.
                    return;
                }

                ShowUserInputGuideView();
            }
            else
            {
                HideUserInputGuideView();
            }           
        }

        /// <summary>
        /// Showを実施する
        /// </summary>
        public void ShowUserInputGuideView()
        {
            if (IsShowingGuide == false)
            {
                // Does nothing when the last update used no cells, or after an immediate hide.
                return;
            }

            targetUIAutoVisibility.ShowHideAutomatically();
        }

        /// <summary>
        /// Hideを実施する
        /// </summary>
        public void HideUserInputGuideView()
        {
            targetUIAutoVisibility.Hide();
        }

        /// <summary>
        /// Hideを即時実施する
        /// </summary>
        public void HideUserInputGuideViewImmediately()
        {
            // Clearing the flag makes ShowUserInputGuideView do nothing until UpdateView finds
            // actions to show again.
            IsShowingGuide = false;

            targetUIAutoVisibility.SetUIAlpha(0);
        }

        /// <summary>
        /// 表示対象切り替え
        /// </summary>
        /// <param name="isShowingByPad"></param>
        public void SwitchShowing(bool isShowingByPad)
        {
            if (isShowingByPad)
            {
                ShowUserInputGuideView();
            }
            else
            {
                HideUserInputGuideView();
            }

            // Show and Hide run before the flag is stored and do not read it; the stored flag only
            // gates later UpdateView calls.
            IsShowingByPad = isShowingByPad;
        }

        /// <summary>
        /// 操作デバイスの状態をリセット
        /// </summary>
        public void ResetIsShowingByPad()
        {
            // Only restores the flag so that later UpdateView calls manage visibility again; it
            // shows nothing itself.
            IsShowingByPad = true;
        }

        /// <summary>
        /// フェード完了状態取得
        /// </summary>
        /// <returns>フェード完了状態</returns>
        public bool GetFadeCompleted()
        {
            return targetUIAutoVisibility.GetFadeCompleted();
        }

        /// <summary>
        /// フェードインの時間
        /// </summary>
        /// <param name="fadeInTime">フェードインする時間</param>
        public void SetFadeInTime(float fadeInTime)
        {
            targetUIAutoVisibility.SetFadeInTime(fadeInTime);
        }

        /// <summary>
        /// フェードアウトの時間
        /// </summary>
        /// <param name="fadeOutTime">フェードアウトする時間</param>
        public void SetFadeOutTime(float fadeOutTime)
        {
            targetUIAutoVisibility.SetFadeOutTime(fadeOutTime);
        }

        /// <summary>
        /// 対象の入力方法を元に、InputKeySpriteAssetから対象InputのKeyのスプライトを取得するためのKeyを取得
        /// </summary>
        /// <param name="action">入力方法</param>
        /// <returns>InputKeySpriteAssetから対象InputのKeyのスプライトを取得するためのKey</returns>
        private string GetInputKeySpriteName(UserInputAction action)
        {
            // Builds prefix_keyName_suffix from the scene load manager's prefix, the enum name of
            // TargetKey and the platform suffix; the result must match a sprite name in the atlas.
            return $"{SingletonMonoBehaviour<SceneLoadManager>.Instance.GetInputKeyPrefix()}_{action.TargetKey.ToString()}_{GetInputKeySuffix(action.TargetKey)}";
        }

        /// <summary>
        /// プラットフォームにより分ける必要がある場合は、ここで切り替えを行う
        /// </summary>
        /// <param name="ActionKey">入力方法</param>
        /// <returns>対象のスプライトアトラスのKeyのSuffix文字列</returns>
        private string GetInputKeySuffix(UserInputKey ActionKey)
        {
            // With only a default case, every platform gets the same suffix.
            switch (Application.platform)
            {
                default:
                    return "XBOX";
            }
        }

    }
}
