/*
 * Parsed data of one map tileset. _firstGid offsets the tileset's local tile ids into global ids.
 */
using UnityEngine;

public class TMXTilesetInfo  {

	public string _name ;

	public int _firstGid ;

	public Vector2 _tileSize ;

	public  int _spacing ;

	public  int _margin ;

	public string _sourceImage ;

	public Vector2 _imageSize ; 
}
