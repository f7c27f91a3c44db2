/*
 * Shows or hides its game object as the view scrolls, by comparing the mesh renderer's vertical
 * extent with the visible bounds passed to onScroll.
 */
using UnityEngine;

public class LevelSpineItem : MonoBehaviour {

    private MeshRenderer _meshRenderer;

	void Start () {
        _meshRenderer = GetComponent<MeshRenderer>();
    }
    
    public void onScroll(Bounds visibleBounds) {
        if (_meshRenderer == null) {
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        Bounds bounds = _meshRenderer.bounds;
        
        float meshMinY = bounds.min.y;
        float meshMaxY = bounds.max.y;
        
        // The margin is 1.5 mesh heights. A 2-unit-tall mesh stays active until its near edge is
        // more than 3 units beyond the visible edge.
        float visMinY = visibleBounds.min.y - (bounds.size.y * 1.5f);
        float visMaxY = visibleBounds.max.y + (bounds.size.y * 1.5f);

        bool active = meshMaxY >= visMinY && meshMinY <= visMaxY;

        if (gameObject.activeInHierarchy != active) {
            gameObject.SetActive(active);
        }
    }
}
