/*
 * One guide cell that shows a key sprite on its required Image; the list viewer creates and reuses
 * these cells and sets their sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// 入力案内（操作一覧）のセル用コンポーネント
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class UserInputGuideListCellViewer : MonoBehaviour
    {
        /// <summary>
        /// 操作アイコンのスプライトをセットする対象
        /// </summary>
        [SerializeField]
        private Image targetImage = default;

        private void OnDestroy()
        {
            this.targetImage.sprite = null;
        }

        private void Reset()
        {
            // Unity runs Reset in the editor when the component is added or reset, filling the
            // field from the required Image.
            this.targetImage = GetComponent<Image>();
        }

        /// <summary>
        /// 入力キーに対応したスプライトを差し替える
        /// </summary>
        /// <param name="targetInputKeySprite">操作キースプライト</param>
        public void SetInputKeySprite(Sprite targetInputKeySprite)
        {
            this.targetImage.sprite = targetInputKeySprite;
        }

    }
}
