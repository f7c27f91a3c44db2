using UnityEngine;

/// <summary>
/// A map effect (tag "ParticleMap") that is active only while its renderer is near the visible
/// part of the map.
/// </summary>
public class ParticleMap : MonoBehaviour
{
    private Renderer _renderer;

    public void onScroll(Bounds visibleBounds)
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
            if (_renderer == null)
            {
                Debug.LogError("particle map===========> renderer is null");
                return;
            }
        }

        Bounds bounds = _renderer.bounds;
        float visMinY = visibleBounds.min.y - bounds.size.y * 0.5f;
        float visMaxY = visibleBounds.max.y + bounds.size.y * 0.5f;
        bool active = bounds.max.y >= visMinY && bounds.min.y <= visMaxY;

        if (gameObject.activeInHierarchy != active)
        {
            gameObject.SetActive(active);
        }
    }
}
