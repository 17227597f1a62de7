using System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// The volume slider (0..1) and the mute button.
    /// Serialized fields: volumeSlider (the volume, 0 to 1), muteButton (switches mute).
    /// </summary>
    public class SoundtrackPlayVolumeViewer : MonoBehaviour
    {
        [SerializeField] private Slider volumeSlider;

        [SerializeField] private Button muteButton;

        /// <summary>
        /// スライダーの値変更時のイベントを登録する
        /// </summary>
        public void SetChangedValue(Action<float> changedValueAction)
        {
            volumeSlider.onValueChanged.AddListener((float value) =>
            {
                changedValueAction.Invoke(value);
            });
        }

        /// <summary>
        /// 音量を表示する（値変更のイベントは発生させない）
        /// </summary>
        public void UpdateView(float volume)
        {
            volumeSlider.SetValueWithoutNotify(volume);
        }

        /// <summary>
        /// ミュートボタンのクリック時のイベントを登録する
        /// </summary>
        public void SetMuteAction(Action muteAction)
        {
            muteButton.onClick.AddListener(() => muteAction.Invoke());
        }
    }
}
