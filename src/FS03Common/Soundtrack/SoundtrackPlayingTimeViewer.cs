/*
 * Shows elapsed and total time for the playing soundtrack and drives a seek slider whose value is
 * the elapsed fraction of the length set by InitPlayTime, so InitPlayTime must run before
 * UpdatePlayTime.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackPlayingTimeViewer : MonoBehaviour
    {
        [SerializeField]
        private SoundtrackTimeViewer playingSoundtrackTimeViewer;

        [SerializeField]
        private SoundtrackTimeViewer finishedSoundtrackTimeViewer;

        [SerializeField]
        private Slider playingTimeSlider;

        [SerializeField]
        private Image playingTimeHandle;
        private float PlayTime { get; set; }

        public void InitPlayTime(float playTime)
        {
            PlayTime = playTime;
            // The total label rounds up, so 180.2 shows as 181.
            finishedSoundtrackTimeViewer.UpdatePlayTime(Mathf.CeilToInt(playTime));
        }

        public void UpdatePlayTime(float playingTime)
        {
            playingSoundtrackTimeViewer.UpdatePlayTime(playingTime);
            // Written without notification, so playback updates do not reach listeners added in
            // SetChangedValue; e.g. 90 of 180 sets 0.5.
            playingTimeSlider.SetValueWithoutNotify(playingTime / PlayTime);
        }

        public void SetChangedValue(Action<float> changedValueAction)
        {
            playingTimeSlider.onValueChanged.AddListener((float value) =>
            {
                changedValueAction.Invoke(value);
            });
        }

        public void SetActivePlayTimeSlide(bool isActive)
        {
            playingTimeSlider.interactable = isActive;
            playingTimeHandle.enabled = isActive;
        }
    }
}
