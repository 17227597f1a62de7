using System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.MouseUI
{
    /// <summary>
    /// TOPシーンに戻るボタン
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BackToTopSceneButton : MonoBehaviour
    {
        [SerializeField]
        private Button targetButton;

        /// <summary>クリック時に実行するアクション</summary>
        private Action BackToTopSceneAction { get; set; }

        private void Reset()
        {
            targetButton = GetComponent<Button>();
        }

        /// <summary>
        /// The click runs whichever action is set at that moment, so the action can be set before
        /// or after Init.
        /// </summary>
        public void Init()
        {
            targetButton.onClick.AddListener(OnClickBackToTopScene);
        }

        public void SetBackToTopSceneAction(Action backToTopSceneAction)
        {
            BackToTopSceneAction = backToTopSceneAction;
        }

        private void OnClickBackToTopScene()
        {
            BackToTopSceneAction?.Invoke();
        }
    }
}
