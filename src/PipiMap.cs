using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the level map (tag "MapRoot"). Holds the map segments from bottom to top, numbered
/// from 1, and remembers the selected level and its position across visits of the map.
/// </summary>
public class PipiMap : MonoBehaviour
{
    private static int _selectLevel;
    private static Vector3 _contentPos;

    public List<PipiLevelMap> levelMaps = new List<PipiLevelMap>();

    private MapBackground[] _backgrounds = new MapBackground[0];

    public int selectLevel
    {
        get { return _selectLevel; }
        set { _selectLevel = value; }
    }

    public Vector3 contentPos
    {
        get { return _contentPos; }
    }

    /// <summary>
    /// Width of the widest background by the sum of the background heights.
    /// </summary>
    public Vector2 mapSize
    {
        get
        {
            Vector2 size = Vector2.zero;
            foreach (var background in _backgrounds)
            {
                size.x = Mathf.Max(size.x, background.mapWidth);
                size.y += background.mapHeigh;
            }
            return size;
        }
    }

    public void loadLevelMaps()
    {
        levelMaps = new List<PipiLevelMap>(GetComponentsInChildren<PipiLevelMap>(true));
        levelMaps.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
        _backgrounds = GetComponentsInChildren<MapBackground>(true);
    }

    public MapBackground getMapBackground(int index)
    {
        if (index < 1 || index > levelMaps.Count)
        {
            return null;
        }
        PipiLevelMap levelMap = levelMaps[index - 1];
        foreach (var background in _backgrounds)
        {
            if (background.levelMap == levelMap)
            {
                return background;
            }
        }
        return null;
    }

    public void recordContentPos(Vector3 pos)
    {
        _contentPos = pos;
    }

    /// <summary>
    /// Destroys the map objects that scrolling has switched off.
    /// </summary>
    public void deleteUnVisibleObj()
    {
        foreach (Transform child in GetComponentsInChildren<Transform>(true))
        {
            if (child != null && child != transform && !child.gameObject.activeSelf)
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
