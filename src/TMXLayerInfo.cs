/*
 * Parsed data of one map layer: name, size in tiles, one byte per tile, visibility and a fill
 * cursor.
 */
using UnityEngine;

public class TMXLayerInfo{
	public string _name;
	public Vector2 _layerSize;

	public byte[] _tiles;

	public bool _visible;

	public uint _opacity ;

	public bool _ownTiles ;

	/// <summary>
	/// Next slot in _tiles to write while reading tile elements; starts at 0.
	/// </summary>
	public int _xmlTileIndex ;

	public Vector2 _offset ;

	public TMXLayerInfo(){
		_xmlTileIndex = 0;
	}
}
