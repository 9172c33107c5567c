/*
 * Sizes and places one UI image from a PaginationArtImageLayout entry, either at the entry's raw
 * local coordinates or shifted right by whole screen widths so the image lands on its target page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.Pagination
{
    [RequireComponent(typeof(Image))]
    public class PaginationAdjustedArtImage : MonoBehaviour
    {
        [SerializeField] private RectTransform targetRectTransform;

        private void Reset()
        {
            targetRectTransform = GetComponent<RectTransform>();
        }

        public void AdjustImage(PaginationArtImageLayout localizeLayout)
        {
            targetRectTransform.sizeDelta = new Vector2(localizeLayout.Width, localizeLayout.Height);
            transform.localPosition = new Vector2(localizeLayout.PositionX, localizeLayout.PositionY);
        }

        public void AdjustImage(PaginationArtImageLayout localizeLayout, float screenWidth)
        {
            targetRectTransform.sizeDelta = new Vector2(localizeLayout.Width, localizeLayout.Height);
            // Example: PositionX 100, screenWidth 1920 and TargetPage 2 give x = 100 + 3840 =
            // 3940, while page 0 keeps x at 100.
            transform.localPosition = new Vector2(localizeLayout.PositionX + screenWidth * localizeLayout.TargetPage,
                localizeLayout.PositionY);
        }
    }
}
