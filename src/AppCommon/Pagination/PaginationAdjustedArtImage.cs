using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// Places and sizes an image from its layout. targetRectTransform is the image's own
    /// RectTransform; the layout position is its anchoredPosition.
    /// </summary>
    public class PaginationAdjustedArtImage : MonoBehaviour
    {
        [SerializeField]
        private RectTransform targetRectTransform;

        /// <summary>Places the image where the layout puts it on a page shown alone.</summary>
        public void AdjustImage(PaginationArtImageLayout layout)
        {
            targetRectTransform.anchoredPosition = layout.Position;
            targetRectTransform.sizeDelta = layout.Size;
        }

        /// <summary>
        /// Pages stand side by side in one container, so the image is shifted right by one screen
        /// width per page: page 2 of a 1920 wide screen starts at 3840.
        /// </summary>
        public void AdjustImage(PaginationArtImageLayout layout, float screenWidth)
        {
            AdjustImage(layout);
            targetRectTransform.anchoredPosition = new Vector2(layout.Position.x + layout.TargetPage * screenWidth, layout.Position.y);
        }
    }
}
