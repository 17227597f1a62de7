using System.Collections;
using UnityEngine;

namespace Seldalia.AppCommon.Fade
{
    /// <summary>
    /// CanvasGroupのアルファ値でUIをフェードさせる
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class UIFadeController : MonoBehaviour
    {
        /// <summary>フェード対象のCanvasGroup</summary>
        [SerializeField]
        protected CanvasGroup targetCanvasGroup;

        private void Reset()
        {
            targetCanvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>アルファ値を1にする（表示）</summary>
        public IEnumerator FadeIn(float seconds)
        {
            return Fade(1f, seconds);
        }

        /// <summary>アルファ値を0にする（非表示）</summary>
        public IEnumerator FadeOut(float seconds)
        {
            return Fade(0f, seconds);
        }

        /// <summary>アルファ値を即時に設定する</summary>
        public virtual void SetUIAlpha(float alpha)
        {
            targetCanvasGroup.alpha = alpha;
        }

        /// <summary>
        /// The alpha moves at 1/seconds per second from its current value, so a fade that starts
        /// half way takes half the time; zero or less sets the target at once.
        /// </summary>
        private IEnumerator Fade(float targetAlpha, float seconds)
        {
            while (targetCanvasGroup.alpha != targetAlpha)
            {
                if (seconds <= 0f)
                {
                    targetCanvasGroup.alpha = targetAlpha;
                    yield break;
                }

                yield return null;

                float step = Time.deltaTime / seconds;
                targetCanvasGroup.alpha = targetAlpha > targetCanvasGroup.alpha
                    ? Mathf.Min(targetCanvasGroup.alpha + step, targetAlpha)
                    : Mathf.Max(targetCanvasGroup.alpha - step, targetAlpha);
            }
        }
    }
}
