using UnityEngine;

namespace FenveFen
{
    /// <summary>
    /// Helpers for UI rect transforms.
    /// </summary>
    public static class RectTransformUtils
    {
        /// <summary>
        /// Moves the pivot to the centre of the rect without moving the rect on screen.
        /// </summary>
        public static void CenterPivot(RectTransform rectTransform)
        {
            Vector2 center = new Vector2(0.5f, 0.5f);
            Vector3 shift = Vector2.Scale(center - rectTransform.pivot, rectTransform.rect.size);
            rectTransform.pivot = center;
            // The new pivot keeps anchoredPosition, so the rect is moved back by the pivot's shift.
            rectTransform.localPosition += rectTransform.localRotation * Vector3.Scale(shift, rectTransform.localScale);
        }
    }
}
