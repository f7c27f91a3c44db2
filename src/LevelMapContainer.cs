/*
 * Gives the level map's area as Bounds sized by the map's mapSize, with the container's position
 * at the bottom middle; getBounds uses the local position and getBoundsWorld the world position.
 */
using UnityEngine;

public class LevelMapContainer : MonoBehaviour
{
    public SolneDex.Bubble.LevelGame levelGame;

    public Vector2 contentSize
    {
        get
        {
            return levelGame.pipiMap.mapSize;
        }
    }

	void Start ()
	{
		
	}

	public Vector3 offsetPosition {
		get {
            return Vector3.zero;
		}
	}

	public Bounds getBounds()
	{
        Vector3 offset = transform.localPosition + offsetPosition;
        // The center is raised by half the height so the origin is the bottom edge: mapSize (10,
        // 40) at y 5 gives center y 25, spanning 5 to 45.
        Vector3 center = new Vector3(offset.x, offset.y + contentSize.y / 2, transform.position.z);
        return new Bounds(center, contentSize);
    }

	public Bounds getBoundsWorld()
	{
		Vector3 offset = transform.position + offsetPosition;
        Vector3 center = new Vector3(offset.x, offset.y + contentSize.y / 2, transform.position.z);
        return new Bounds(center, contentSize);
	}
}
