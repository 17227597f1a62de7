using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// Shows the title image of the playing track.
    /// Serialized field: soundPlayNameImage (the Image that shows the title sprite).
    /// </summary>
    public class SoundtrackPlayNameViewer : MonoBehaviour
    {
        [SerializeField] private Image soundPlayNameImage;

        /// <summary>
        /// 再生中の楽曲のタイトル画像を更新する
        /// </summary>
        public void UpdateSoundPlayNameImage(Sprite soundPlayNameSprite)
        {
            soundPlayNameImage.sprite = soundPlayNameSprite;
        }

        /// <summary>
        /// タイトル画像の表示／非表示
        /// </summary>
        public void SetVisibleSoundPlayNameImage(bool isVisible)
        {
            soundPlayNameImage.enabled = isVisible;
        }
    }
}
