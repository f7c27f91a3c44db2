// Stand-in for UnityEngine (Unity engine): Camera, projecting between world, screen (Screen.width x height) and viewport.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float fixedAspect = -1f;

        /// <summary>
        /// This defaults to orthographic, whereas a camera Unity creates defaults to perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;

        /// <summary>Width over height of the screen, unless set.</summary>
        public float aspect
        {
            // Unity derives the default aspect from the camera's pixel rect, not from the whole
            // screen.
            get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; }
            set { fixedAspect = value; }
        }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Enabled())
                {
                    if (c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return Enabled().ToArray(); }
        }

        static List<Camera> Enabled()
        {
            List<Camera> list = new List<Camera>();
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is Camera cam && cam.isActiveAndEnabled) list.Add(cam);
            }
            return list;
        }

        // Half extents of the view at camera-space depth z.
        Vector2 HalfView(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        Matrix4x4 CameraToWorld()
        {
            Transform t = transform;
            return Matrix4x4.TRS(t.position, t.rotation, Vector3.one);
        }

        /// <summary>Viewport (0..1, z = distance in front of the camera) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 half = HalfView(v.z);
            Vector3 local = new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, v.z);
            return CameraToWorld().MultiplyPoint3x4(local);
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 local = CameraToWorld().inverse.MultiplyPoint3x4(world);
            Vector2 half = HalfView(local.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(s));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(world));
        }

        /// <summary>
        /// Screen coordinates here span the whole screen, whereas Unity maps through the camera's
        /// pixel rect, so the two agree only for a camera whose viewport rect is the full default.
        /// </summary>
        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        internal Vector3 ForwardRay(Vector2 screen, out Vector3 direction)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(screen.x, screen.y, orthographic ? 0f : 1f));
            direction = orthographic ? transform.forward : near - transform.position;
            return orthographic ? near : transform.position;
        }
    }
}
