/*
 * Shows one row of the soundtrack list: a play marker, a selected name image, a not-selected name
 * image and a button. SetSoundInfo hides the play marker and the selected name image, assigns both
 * name sprites and stores the row's sound index. Clicking runs every registered click action, and
 * the pointer entering the row passes that index to the registered select action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackListCellViewer : MonoBehaviour, IPointerEnterHandler
    {
        [SerializeField] private RectTransform targetRectTransform;
        
        [SerializeField] private Image soundPlayImage;

        /// <summary>
        /// Only the selected image is toggled, by SetActiveSoundNameImage. The not-selected image's
        /// enabled state is not changed anywhere in this class.
        /// </summary>
        [SerializeField] private Image selectedSoundNameImage;
        [SerializeField] private Image notSelectedSoundNameImage;
        
        [SerializeField] private Button uiButton;

        /// <summary>
        /// マウスピッカー時の選択オブジェクトを選択可能にする
        /// </summary>
        private Action<int> SelectAction { get; set; }

        /// <summary>
        /// 再生画像
        /// </summary>
        public RectTransform TargetPlayImageRectTransform
        {
            get
            {
                return soundPlayImage.rectTransform;
            }
        }

        /// <summary>
        /// 自身のサウンド番号
        /// </summary>
        public int SoundIndex { get; private set; }

        /// <summary>
        /// 高さ
        /// </summary>
        public float Height
        {
            get
            {
                return targetRectTransform.rect.height;
            }
        }
        
        /// <summary>
        /// 選択されているサウンドに表示されているtitleSpriteNameの表示を行う
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveSoundNameImage(bool isActive)
        {
            selectedSoundNameImage.enabled = isActive;
        }
        
        /// <summary>
        /// Hides the play marker and the selected name image before assigning, so a cell that is
        /// set up again shows no highlight left over from its previous sound.
        /// </summary>
        public void SetSoundInfo(int soundIndex, Sprite selectedSoundNameSprite, Sprite notSelectedSoundNameSprite)
        {
            //初期化処理
            SetActiveSoundPlayImage(false);
            
            SetActiveSoundNameImage(false);
            
            SoundIndex = soundIndex;

            selectedSoundNameImage.sprite = selectedSoundNameSprite;
            notSelectedSoundNameImage.sprite = notSelectedSoundNameSprite;
        }

        public void SetPosition(Vector2 position)
        {
            targetRectTransform.localPosition = position;
        }

        public void SetActiveSoundPlayImage(bool isActive)
        {
            soundPlayImage.enabled = isActive;
        }

        /// <summary>
        /// クリック時のイベントを登録する
        /// </summary>
        /// <param name="clickAction"></param>
        public void SetClickEvent(Action clickAction)
        {
            // Each call adds another listener, so registering twice runs the action twice per
            // click. A null button reference skips registration.
            uiButton?.onClick.AddListener(() => clickAction?.Invoke());
        }

        /// <summary>
        /// 選択時のイベントを登録する
        /// </summary>
        /// <param name="selectAction"></param>
        public void SetSelectEvent(Action<int> selectAction)
        {
            // Replaces any earlier select action, whereas SetClickEvent adds to the existing ones.
            SelectAction = selectAction;
        }

        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            SelectAction?.Invoke(SoundIndex);
        }
    }
}
