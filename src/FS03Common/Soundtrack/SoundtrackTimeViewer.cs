using UnityEngine;
using UnityEngine.UI;
using CommonConstant = Seldalia.FS03Common.System.FS03CommonConstant;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// Shows a time in m:ss form.
    /// Serialized field: timeText (the Text that shows the time).
    /// </summary>
    public class SoundtrackTimeViewer : MonoBehaviour
    {
        [SerializeField] private Text timeText;

        /// <summary>
        /// 時間を表示する
        /// </summary>
        /// <param name="playTime">秒数（小数点以下は切り捨て）</param>
        public void UpdatePlayTime(float playTime)
        {
            int seconds = Mathf.FloorToInt(playTime);
            timeText.text = string.Format(CommonConstant.TimeFormatMSS, seconds / 60, seconds % 60);
        }
    }
}
