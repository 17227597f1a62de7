/*
 * Fronts the now-playing panel: it forwards play length, position, volume and title to its child
 * viewers and turns callbacks from the caller into button and slider listeners. The setup methods
 * add listeners, so each call adds one more, while the update methods only change what is shown.
 * The play/stop image and whether the title and time slider are usable follow values from the
 * caller and from FS03RuntimeDataManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.RuntimeData;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackPlayInfoViewer : MonoBehaviour
    {
        [SerializeField]
        private Image soundPlayStateImage;

        [SerializeField]
        private Button soundPlayStateButton;

        [SerializeField]
        private Sprite soundPlaySprite;

        [SerializeField]
        private Sprite soundStopSprite;

        [SerializeField]
        private Button soundtrackExportButton;

        [SerializeField]
        private SoundtrackPlayingTimeViewer targetSoundtrackPlayingTimeViewer;

        [SerializeField]
        private SoundtrackPlayVolumeViewer targetSoundtrackPlayVolumeViewer;

        [SerializeField]
        private UIAutoVisibility soundInfoVisibility;

        [SerializeField]
        private SoundtrackPlayNameViewer soundtrackPlayNameViewer;

        public float PlayTime { get; private set; }
        private void Start()
        {
            soundInfoVisibility.IsBlocksRaycastsAutomatically = true;
        }

        public void Show()
        {
            soundInfoVisibility.ShowHideAutomatically();
        }

        public void Hide()
        {
            soundInfoVisibility.Hide();
        }

        public void SetPlayTime(float playTime)
        {
            // The length is kept here and passed to the time viewer, which needs it to turn
            // positions into slider fractions.
            PlayTime = playTime;
            targetSoundtrackPlayingTimeViewer.InitPlayTime(PlayTime);
        }

        public void SetSoundTitleSprite(Sprite soundTitleSprite)
        {
            soundtrackPlayNameViewer.UpdateSoundPlayNameImage(soundTitleSprite);
        }

        public void SetPlayingTimeChangedValue(Action<float> changedValueAction)
        {
            targetSoundtrackPlayingTimeViewer.SetChangedValue(changedValueAction);
        }

        public void SetSoundVolumeChangedValue(Action<float> changedValueAction)
        {
            targetSoundtrackPlayVolumeViewer.SetChangedValue(changedValueAction);
        }

        public void UpdateSoundPlayStateImage(bool isPlaying)
        {
            // While playing the button shows the stop sprite, otherwise the play sprite.
            soundPlayStateImage.sprite = isPlaying ? soundStopSprite : soundPlaySprite;
        }

        public void UpdateSoundPlayingTime(float playingTime)
        {
            targetSoundtrackPlayingTimeViewer.UpdatePlayTime(playingTime);
        }

        public void UpdateSoundVolume(float volume)
        {
            targetSoundtrackPlayVolumeViewer.UpdateView(volume);
        }

        public void SetChangeSoundPlayAction(Action changeSoundPlayAction)
        {
            // Each call adds another listener, so calling this twice runs the action twice per
            // click; the same holds for the export button.
            soundPlayStateButton.onClick.AddListener(() =>
            {
                changeSoundPlayAction.Invoke();
            });
        }

        public void SetMuteAction(Action muteAction)
        {
            targetSoundtrackPlayVolumeViewer.SetMuteAction(muteAction);
        }

        public void SetExportSoundtrackAction(Action exportAction)
        {
            soundtrackExportButton.onClick.AddListener(() =>
            {
                exportAction.Invoke();
            });
        }

        public void UpdatePlayedSoundtrack()
        {
            // Until a soundtrack has played, the title image is hidden and the time slider cannot
            // be used.
            soundtrackPlayNameViewer.SetVisibleSoundPlayNameImage(FS03RuntimeDataManager.Instance.HasPlayedSoundtrack);
            targetSoundtrackPlayingTimeViewer.SetActivePlayTimeSlide(FS03RuntimeDataManager.Instance.HasPlayedSoundtrack);
        }
    }
}
