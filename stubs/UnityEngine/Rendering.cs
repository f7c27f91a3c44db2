// Stand-in for UnityEngine (Unity engine): renderers, sprites, textures, meshes, materials, particles, canvas groups.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    /// <summary>A sprite: a rectangle of a texture; bounds are the rect in world units around the pivot.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        /// <summary>Local bounds in world units. Settable so the host can give a placeholder sprite its size.</summary>
        public Bounds bounds { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (pixelsPerUnit <= 0f) pixelsPerUnit = 100f;
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pixelsPerUnit = pixelsPerUnit;
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
            Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
            s.bounds = new Bounds(center, size);
            if (texture != null) s.name = texture.name;
            return s;
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        /// <summary>
        /// The array itself is stored and handed back, so editing it changes the mesh; Unity
        /// returns a copy each time.
        /// </summary>
        public Vector2[] uv { get; set; } = new Vector2[0];
        /// <summary>
        /// Only RecalculateNormals fills this; Unity also lets callers assign normals.
        /// </summary>
        public Vector3[] normals { get; private set; } = new Vector3[0];

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set { tris = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public int vertexCount { get { return verts.Length; } }
        public Bounds bounds { get; set; }

        public void SetTriangles(int[] triangles, int submesh)
        {
            // The submesh index is ignored and these triangles replace the mesh's single list;
            // Unity sets only that submesh's triangles.
            this.triangles = triangles;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Each vertex normal is the mean of the normals of the triangles using it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]).normalized;
                for (int k = 0; k < 3; k++) n[tris[i + k]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.verts = verts;
            m.tris = tris;
            m.uv = uv;
            m.normals = normals;
            m.bounds = bounds;
            return m;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        int instanceOf;

        public Mesh sharedMesh
        {
            get { return shared; }
            set { shared = value; instanceOf = 0; }
        }

        /// <summary>This filter's own mesh: a copy of the shared mesh made on first use (or a new mesh).</summary>
        public Mesh mesh
        {
            get
            {
                if (shared == null || instanceOf != GetInstanceID())
                {
                    shared = shared == null ? new Mesh() : shared.Copy();
                    instanceOf = GetInstanceID();
                }
                return shared;
            }
            set { shared = value; instanceOf = GetInstanceID(); }
        }
    }

    public class Renderer : Component
    {
        Material sharedMat;
        int instanceOf;
        bool hasLocalBounds;
        Bounds explicitLocalBounds;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return sharedMat; }
            set { sharedMat = value; instanceOf = 0; }
        }

        /// <summary>This renderer's own material: a copy of the shared material made on first use.</summary>
        public Material material
        {
            get
            {
                if (sharedMat == null || instanceOf != GetInstanceID())
                {
                    sharedMat = sharedMat == null ? new Material() : new Material(sharedMat);
                    instanceOf = GetInstanceID();
                }
                return sharedMat;
            }
            set { sharedMat = value; instanceOf = GetInstanceID(); }
        }

        /// <summary>Bounds in the object's local space: set explicitly, or from the sprite or mesh it draws.</summary>
        public Bounds localBounds
        {
            get { return hasLocalBounds ? explicitLocalBounds : ContentBounds(); }
            set { explicitLocalBounds = value; hasLocalBounds = true; }
        }

        internal virtual Bounds ContentBounds()
        {
            return new Bounds();
        }

        /// <summary>World-space axis-aligned box around the local bounds.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds lb = localBounds;
                Transform t = transform;
                if (t == null) return lb;
                Vector3 c = lb.center;
                Vector3 e = lb.extents;
                Bounds w = new Bounds(t.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3(
                        c.x + ((i & 1) == 0 ? -e.x : e.x),
                        c.y + ((i & 2) == 0 ? -e.y : e.y),
                        c.z + ((i & 4) == 0 ? -e.z : e.z));
                    w.Encapsulate(t.TransformPoint(corner));
                }
                return w;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Bounds ContentBounds()
        {
            return sprite == null ? new Bounds() : sprite.bounds;
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds ContentBounds()
        {
            MeshFilter mf = GetComponent<MeshFilter>();
            return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
        }
    }

    /// <summary>Particle emitter: keeps its play state and settings; headless, nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public float duration { get; set; } = 5f;
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public float time { get; internal set; }

        /// <summary>Plays this system and those below it.</summary>
        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.isPlaying = true;
                p.time = 0f;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false;
        }

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (!loop && time >= duration + startLifetime) isPlaying = false;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public float planeDistance { get; set; } = 100f;

        public bool isRootCanvas
        {
            get { return rootCanvas == this; }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        /// <summary>The camera that maps this canvas to the screen, or null for an overlay canvas.</summary>
        internal Camera EventCamera
        {
            get
            {
                Canvas root = rootCanvas;
                return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        float a = 1f;

        public float alpha
        {
            get { return a; }
            set { a = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class AudioListener : Behaviour
    {
    }
}
