/*
 * Shows the UI when the pointer enters it and keeps it shown while the mouse moves over it. Once
 * the mouse rests or leaves, the display time runs out and the UI hides. Entering selects this
 * object in the EventSystem so it receives OnUpdateSelected every frame, and leaving clears that
 * selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.AutoVisibility
{
    /// <summary>
    /// マウスカーソルが重なった時、またはその上で動いた時に自動表示するUIAutoVisibility
    /// </summary>
    public class UIAutoVisibilityEventTrigger : UIAutoVisibility, IPointerEnterHandler, IUpdateSelectedHandler, IPointerExitHandler
    {
        /// <summary>フェードイン・フェードアウトの時間を設定する</summary>
        public void SetFadeTime(float fadeTime)
        {
            SetFadeInTime(fadeTime);
            SetFadeOutTime(fadeTime);
        }

        /// <summary>カーソルの位置を移動した際にイベントを取得できるように設定する</summary>
        public void SetEnableUpdateSelectedEvent(bool isEnable)
        {
            EventSystem.current.SetSelectedGameObject(isEnable ? gameObject : null);
        }

        /// <summary>マウスカーソルを重ねた時に実行する</summary>
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            ShowHideAutomatically();
            SetEnableUpdateSelectedEvent(true);
        }

        /// <summary>選択中は毎フレーム呼ばれ、マウスカーソルが動いていれば表示時間を延長する</summary>
        public void OnUpdateSelected(BaseEventData data)
        {
            // With no mouse device there is no position to compare, so the display time is not
            // extended.
            if (Mouse.current == null)
            {
                return;
            }

            // Any change in position since the previous frame restarts the display time through
            // ShowHideAutomatically.
            if (Mouse.current.position.ReadValue() != Mouse.current.position.ReadValueFromPreviousFrame())
            {
                ShowHideAutomatically();
            }
        }

        /// <summary>マウスカーソルが外れた時に実行する</summary>
        public void OnPointerExit(PointerEventData pointerEventData)
        {
            SetEnableUpdateSelectedEvent(false);
        }
    }
}
