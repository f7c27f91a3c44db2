/*
 * Handles a map background piece in two ways. onScroll switches the object on or off from its
 * sprite's vertical overlap with the visible area. setTexture works only in mesh-renderer mode: it
 * builds a centered quad sized from the texture once, then puts the texture on the renderer's
 * material. haveTexture reports whether that material holds a texture.
 */
using UnityEngine;

public class MapBackground : MonoBehaviour {
    public float mapWidth   = 5.12f;
    public float mapHeigh   = 5.12f;
    public string fileName;

    public PipiLevelMap levelMap;

    private SpriteRenderer _spriteRenderer;

    public bool isMeshRenderer = false;

	// Use this for initialization
	void Start () {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void onScroll(Bounds visibleBounds) {
        // The renderer is looked up again here in case onScroll runs before Start. If none exists,
        // the error is logged and the active state is left as it was.
        if (_spriteRenderer == null) {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            if (_spriteRenderer == null) {
                Debug.LogError("map bg===========> sprite renderer is null");
                return;
            }
        }

        Bounds bounds = _spriteRenderer.bounds;

        float meshMinY = bounds.min.y;
        float meshMaxY = bounds.max.y;

        // The margin is half the sprite height on each side. A 4-unit sprite stays active until
        // its near edge is more than 2 units outside the visible bounds.
        float visMinY = visibleBounds.min.y - (bounds.size.y * 0.5f);
        float visMaxY = visibleBounds.max.y + (bounds.size.y * 0.5f);

        bool active = meshMaxY >= visMinY && meshMinY <= visMaxY;

        if (gameObject.activeInHierarchy != active) {
            gameObject.SetActive(active);
        }

    }

    private void updateMeshRender(Texture2D image) {
        createMesh(image);
    }

    private void createMesh(Texture2D tex) {
        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        Mesh mesh     = mf.mesh;

        // The quad is built only for an empty mesh. A later texture of another size keeps the
        // first quad's dimensions.
        bool have = mesh.vertexCount != 0;
        if (have) {
            return;
        }

        // The scale is 0.01 world units per pixel. A 512x1024 texture gives a 5.12 by 10.24 quad
        // centered on the origin.
        float height = tex.height * 0.01f;
        float width  = tex.width * 0.01f;

        Vector3[] vertices = new Vector3[4];

        float halfHeight = height/2;
        float halfWidth  = width/2;

        // The corners run bottom-left, top-right, bottom-right, top-left. The triangles (0,1,2)
        // and (1,0,3) and the UVs below depend on this order.
        vertices[0].x = -1.0f * halfWidth;
        vertices[0].y = -1.0f * halfHeight;
        vertices[0].z = 0;

        vertices[1].x =  1.0f * halfWidth;
        vertices[1].y =  1.0f * halfHeight;
        vertices[1].z = 0;

        vertices[2].x =  1.0f * halfWidth;
        vertices[2].y = -1.0f * halfHeight;
        vertices[2].z = 0;

        vertices[3].x = -1.0f * halfWidth;
        vertices[3].y =  1.0f * halfHeight;
        vertices[3].z = 0;

        mesh.vertices  = vertices;
        mesh.SetTriangles(new int[] { 0, 1, 2, 1, 0, 3 }, 0);

        Vector2[] uv = new Vector2[4];
        uv[0].x = 0f;
        uv[0].y = 0f;
        uv[1].x = 1f;
        uv[1].y = 1f;
        uv[2].x = 1f;
        uv[2].y = 0f;
        uv[3].x = 0f;
        uv[3].y = 1f;
        mesh.uv = uv;

        mesh.RecalculateBounds();

        mf.mesh = mesh;
    }

	public bool haveTexture() {
		// Returns false whenever the object is not in mesh-renderer mode, without checking any
		// renderer.
		if ( !isMeshRenderer ) return false;

		MeshRenderer mscreen = gameObject.GetComponent<MeshRenderer>();

		return ( mscreen.material.mainTexture != null );
	}

	public void setTexture(Texture2D image) {
		if ( !isMeshRenderer ) return ;

		// A null image skips the mesh step, but the assignment below still runs and clears the
		// material's texture.
		if ( image != null ) {
			
            updateMeshRender(image);
            image.filterMode = FilterMode.Bilinear;
		}

		MeshRenderer mscreen = gameObject.GetComponent<MeshRenderer>();
		mscreen.material.mainTexture = image;
	}
}
