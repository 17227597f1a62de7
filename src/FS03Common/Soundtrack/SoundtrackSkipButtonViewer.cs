using System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// The two buttons that skip the soundtrack list by several tracks.
    /// Serialized fields: skipPreviousButton (skips toward the top of the list),
    /// skipNextButton (skips toward the bottom).
    /// </summary>
    public class SoundtrackSkipButtonViewer : MonoBehaviour
    {
        [SerializeField] private Button skipPreviousButton;

        [SerializeField] private Button skipNextButton;

        /// <summary>
        /// クリック時のイベントを登録する
        /// </summary>
        /// <param name="skipPreviousAction">前へスキップ</param>
        /// <param name="skipNextAction">次へスキップ</param>
        public void Init(Action skipPreviousAction, Action skipNextAction)
        {
            skipPreviousButton.onClick.AddListener(() => skipPreviousAction.Invoke());
            skipNextButton.onClick.AddListener(() => skipNextAction.Invoke());
        }
    }
}
