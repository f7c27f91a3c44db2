// Stand-in for UnityEngine (Unity engine): RectTransformUtility, mapping screen points onto rect transforms.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Where the ray through the screen point (from the camera, or straight into the screen for an overlay canvas when
        /// cam is null) meets the rect's plane, in the rect's local space.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 o, d;
            if (cam == null)
            {
                o = new Vector3(screenPoint.x, screenPoint.y, 0f);
                d = Vector3.forward;
            }
            else
            {
                o = cam.ForwardRay(screenPoint, out d);
            }
            Vector3 l0 = rect.InverseTransformPoint(o);
            Vector3 l1 = rect.InverseTransformPoint(o + d);
            float dz = l1.z - l0.z;
            if (Mathf.Abs(dz) < 1e-9f) return false;
            Vector3 l = l0 + (l1 - l0) * (-l0.z / dz);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>
        /// Places every root canvas as Unity does: an overlay canvas covers the screen in pixels, a camera canvas fills the
        /// camera's view at its plane distance; both are sized screen / scale factor (from a CanvasScaler if present).
        /// </summary>
        internal static void PlaceRootCanvases()
        {
            foreach (Component c in Engine.LiveComponents())
            {
                if (!(c is Canvas canvas) || !canvas.isActiveAndEnabled || !canvas.isRootCanvas) continue;
                if (!(canvas.transform is RectTransform rt) || canvas.renderMode == RenderMode.WorldSpace) continue;
                UI.CanvasScaler scaler = canvas.GetComponent<UI.CanvasScaler>();
                if (scaler != null && scaler.enabled) canvas.scaleFactor = scaler.ScaleFor(Screen.width, Screen.height);
                float s = canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
                rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
                Camera cam = canvas.EventCamera;
                if (cam == null)
                {
                    rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                    rt.rotation = Quaternion.identity;
                    rt.localScale = new Vector3(s, s, s);
                    continue;
                }
                float d = canvas.planeDistance;
                float viewHeight = cam.orthographic ? 2f * cam.orthographicSize : 2f * d * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float k = viewHeight / (Screen.height / s);
                rt.position = cam.transform.position + cam.transform.forward * d;
                rt.rotation = cam.transform.rotation;
                rt.localScale = new Vector3(k, k, k);
            }
        }
    }
}
