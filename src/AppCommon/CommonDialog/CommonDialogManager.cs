/*
 * Shows one shared dialog whose message and background come from per-language master data, with
 * one button per action in the CommonDialogModel. Open fills the dialog, selects the first button
 * and activates the input viewer only if no dialog was open. Clicks and Submit both go through
 * PressButton, which closes the dialog before running the action. LoadDialogMasterData must finish
 * before Open reads the data.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>
    /// 共通ダイアログを表示するマネージャークラス
    /// </summary>
    [RequireComponent(typeof(CommonDialogMasterDataLoader))]
    public class CommonDialogManager : SingletonMonoBehaviourWithCanvas<CommonDialogManager>
    {
        /// <summary>ダイアログのマスターデータのローダー</summary>
        [SerializeField]
        private CommonDialogMasterDataLoader targetMasterDataLoader = default;
        /// <summary>ダイアログを開いている間の入力</summary>
        [SerializeField]
        private CommonDialogInputViewer targetInputViewer = default;
        /// <summary>ダイアログ全体。開いている間だけアクティブにする</summary>
        [SerializeField]
        private GameObject dialogRoot = default;
        /// <summary>メッセージを表示するテキスト</summary>
        [SerializeField]
        private Text messageText = default;
        /// <summary>
        /// Indexed by DialogBackgroundType (Small = 0, Large = 1); only the one of the open
        /// dialog's type is active.
        /// </summary>
        [SerializeField]
        private Image[] backgroundImages = default;
        /// <summary>
        /// Buttons in order; the first as many as the model has actions are shown, one per action.
        /// </summary>
        [SerializeField]
        private Button[] dialogButtons = default;

        /// <summary>開いているダイアログの種類。閉じている時はNone</summary>
        public CommonDialogType OpeningDialogType { get; private set; } = CommonDialogType.None;

        /// <summary>開いているダイアログのデータ</summary>
        private CommonDialogModel OpeningDialogModel { get; set; }

        /// <summary>選択中のボタンのインデックス</summary>
        private int SelectedButtonIndex { get; set; }

        protected override void Init()
        {
            for (int i = 0; i < dialogButtons.Length; i++)
            {
                // Copies the loop index so each listener keeps its own button number rather than
                // the final value of i.
                int buttonIndex = i;
                dialogButtons[i].onClick.AddListener(() => PressButton(buttonIndex));
            }

            // Submit presses whichever button is selected at the moment the input arrives.
            targetInputViewer.Init(MoveSelectedButton, () => PressButton(SelectedButtonIndex));
            dialogRoot.SetActive(false);
        }

        /// <summary>選択中の言語のダイアログのマスターデータを読み込む</summary>
        public async Task LoadDialogMasterData()
        {
            await targetMasterDataLoader.LoadMasterData();
        }

        /// <summary>
        /// Shows the message and background of the type from the master data. Opening while
        /// another dialog is open replaces it; the input stays with the dialog.
        /// </summary>
        public void Open(CommonDialogType dialogType, CommonDialogModel dialogModel)
        {
            // First throws when the master data has no entry of this type, so every type that is
            // opened needs one.
            CommonDialogMaster dialogInfo = targetMasterDataLoader.MasterData.DialogInfoArray.First(info => info.DialogType == dialogType);
            messageText.text = dialogInfo.Message;
            for (int i = 0; i < backgroundImages.Length; i++)
            {
                // With the Large type, only backgroundImages[1] is active and every other image is
                // hidden.
                backgroundImages[i].gameObject.SetActive(i == (int)dialogInfo.BackgroundType);
            }

            for (int i = 0; i < dialogButtons.Length; i++)
            {
                // With two actions and four buttons, buttons 0 and 1 are shown and 2 and 3 are
                // hidden.
                dialogButtons[i].gameObject.SetActive(i < dialogModel.ButtonActions.Length);
            }

            // Read before OpeningDialogType is overwritten, so replacing an open dialog does not
            // activate the viewer a second time.
            bool isOpening = OpeningDialogType != CommonDialogType.None;
            OpeningDialogType = dialogType;
            OpeningDialogModel = dialogModel;
            dialogRoot.SetActive(true);
            SelectButton(0);

            if (!isOpening)
            {
                targetInputViewer.Active();
            }

            Debug.LogFormat("ダイアログを開きました：{0}", dialogType);
        }

        /// <summary>ダイアログを閉じて、ボタンのアクションを実行する</summary>
        private void PressButton(int buttonIndex)
        {
            // Ignores presses while no dialog is open, and indices past the model's actions.
            if (OpeningDialogType == CommonDialogType.None || buttonIndex >= OpeningDialogModel.ButtonActions.Length)
            {
                return;
            }

            // The action is taken before Close clears OpeningDialogModel. Because it runs after
            // Close, an action that opens another dialog gets a fresh open, with input activated
            // again.
            var buttonAction = OpeningDialogModel.ButtonActions[buttonIndex];
            Close();
            buttonAction?.Invoke();
        }

        /// <summary>
        /// Closing hands input back to the viewer that was active before the dialog opened.
        /// </summary>
        private void Close()
        {
            Debug.LogFormat("ダイアログを閉じました：{0}", OpeningDialogType);
            OpeningDialogType = CommonDialogType.None;
            OpeningDialogModel = null;
            dialogRoot.SetActive(false);
            EventSystem.current.SetSelectedGameObject(null);
            targetInputViewer.Inactive();
        }

        /// <summary>右・下で次のボタン、左・上で前のボタンを選択する</summary>
        private void MoveSelectedButton(Vector2 inputValue)
        {
            int direction = 0;
            // Right or down counts as forward. A diagonal such as (1, 1) also goes forward, since
            // the first test wins, and (0, 0) leaves the direction at 0.
            if (inputValue.x > 0f || inputValue.y < 0f)
            {
                direction = 1;
            }
            else if (inputValue.x < 0f || inputValue.y > 0f)
            {
                direction = -1;
            }

            // With three actions the selection runs from 0 to 2 and stops at the ends rather than
            // wrapping.
            int buttonCount = Mathf.Min(OpeningDialogModel.ButtonActions.Length, dialogButtons.Length);
            SelectButton(Mathf.Clamp(SelectedButtonIndex + direction, 0, buttonCount - 1));
        }

        private void SelectButton(int buttonIndex)
        {
            SelectedButtonIndex = buttonIndex;
            EventSystem.current.SetSelectedGameObject(dialogButtons[buttonIndex].gameObject);
        }
    }
}
