/*
 * Forwards clicks on its own Button to an action supplied by the caller. Reset fills the button
 * field with the Button on the same object when the component is added or reset in the editor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.FS03Common.Soundtrack
{
    [RequireComponent(typeof(Button))]
    public class SoundtrackListCloseButton : MonoBehaviour
    {
        [SerializeField] private Button listCloseButton;

        private void Reset()
        {
            listCloseButton = GetComponent<Button>();
        }

        /// <summary>
        /// クリック時のイベントを登録する
        /// </summary>
        /// <param name="closeAction"></param>
        public void SetCloseButtonAction(Action closeAction)
        {
            listCloseButton.onClick.AddListener(() => closeAction.Invoke());
        }
    }
}
