using UnityEngine;

namespace Common {
    /// <summary>
    /// Screen rectangles of UI objects. The canvas is an overlay, so world space is screen space.
    /// </summary>
    public static class RectTransformExtensions {
        public static Rect GetScreenSpace(this RectTransform rectTransform) {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            return new Rect(corners[0], corners[2] - corners[0]);
        }

        public static Vector2 GetScreenSpaceCenter(this RectTransform rectTransform) {
            return rectTransform.GetScreenSpace().center;
        }

        public static Rect GetScreenRect(this RectTransform rectTransform, Canvas canvas) {
            return rectTransform.GetScreenSpace();
        }
    }
}
