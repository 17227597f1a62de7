/*
 * Shows and hides the list's full and half frames, and lets the frame button take clicks only
 * while the frames are closed by toggling its image's raycast target. Opening stops any pending
 * timed close. The timed close hides the full frame first, then hides the half frame after the
 * fade time plus a fixed two-second wait, and it ignores new timed close requests while one is
 * running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.AutoVisibility;
using System.Collections;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackListFrameViewer : MonoBehaviour
    {
        [SerializeField] private Button frameButton;
        
        [SerializeField] private UIAutoVisibility listFullFrameVisibility;
        
        [SerializeField] private UIAutoVisibility listHalfFrameVisibility;

        /// <summary>
        /// クローズする前に待機する時間
        /// </summary>
        private const float WaitTime = 2f;

        /// <summary>
        /// プレイヤーの非アクティブ化操作を遅延させるコルーチン
        /// </summary>
        private Coroutine CloseImageCoroutine { get; set; }

        private void Start()
        {
            // Starts with the frame button unable to receive clicks, the same state OpenFrameImage
            // sets.
            frameButton.image.raycastTarget = false;
        }

        /// <summary>
        /// クリック時のイベントを登録する
        /// </summary>
        /// <param name="buttonAction"></param>
        public void SetFrameButtonAction(Action buttonAction)
        {
            frameButton.onClick.AddListener(() => buttonAction.Invoke());
        }

        /// <summary>
        /// リストを開く操作
        /// </summary>
        public void OpenFrameImage()
        {
            if (CloseImageCoroutine != null)
            {
                // Stopping the timed close keeps its later half-frame Hide from running after the
                // list has reopened.
                StopCoroutine(CloseImageCoroutine);
                
                CloseImageCoroutine = null;
            }
            
            frameButton.image.raycastTarget = false;
            
            listFullFrameVisibility.Show();
            listHalfFrameVisibility.Show();
        }
        
        /// <summary>
        /// リストを閉じる操作
        /// </summary>
        public void CloseFrameImage()
        {
            frameButton.image.raycastTarget = true;
            
            listFullFrameVisibility.Hide();
            listHalfFrameVisibility.Hide();
        }
        
        /// <summary>
        /// リストを閉じる操作
        /// </summary>
        public void CloseFrameImage(float listFadeTime)
        {
            // Example: with a fade time of 0.5, the half frame hides 2.5 seconds after the first
            // call, and any calls made within that span are dropped.
            if (CloseImageCoroutine != null)
            {
                return;
            }
   
            CloseImageCoroutine = StartCoroutine(CloseFrameImageCoroutine(listFadeTime));
        }

        private IEnumerator CloseFrameImageCoroutine(float listFadeTime)
        {
            frameButton.image.raycastTarget = true;

            listFullFrameVisibility.SetFadeInTime(listFadeTime);
            listFullFrameVisibility.SetFadeOutTime(listFadeTime);

            listFullFrameVisibility.Hide();
            
            yield return new WaitForSeconds(listFadeTime);

            yield return new WaitForSeconds(WaitTime);
            
            listHalfFrameVisibility.SetFadeInTime(listFadeTime);
            listHalfFrameVisibility.SetFadeOutTime(listFadeTime);
            
            listHalfFrameVisibility.Hide();

            // Cleared at the end so that a later timed close can start again.
            CloseImageCoroutine = null;
        }
    }
}
