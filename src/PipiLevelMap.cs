using UnityEngine;

/// <summary>
/// One segment of the level map; its background points back to it through MapBackground.levelMap.
/// </summary>
public class PipiLevelMap : MonoBehaviour
{
}
