/*
 * Reads TMX map XML into plain data. loadFile parses the text, then reads map attributes, then the
 * tileset and its per-tile properties, then one layer and its tile ids. Each step re-reads the
 * root element from the same parser. Required numeric attributes are parsed with the invariant
 * culture, and a missing one makes int.Parse throw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mono.Xml;
using System.Security;
using System;
using System.Globalization;


public class TmxMapInfo{
	
	public enum TmxOrientation {
		TMXOrientationOrtho,
		TMXOrientationHex,
		TMXOrientationIso,
		TMXOrientationStaggered
	};

	public TmxOrientation _orientation ;
	public Vector2 _mapSize ;
	public Vector2 _tileSize ;

	public bool _staggerindexOdd ;
	public  List<TMXTilesetInfo> _tilesets ;

	public List<TMXLayerInfo> _layers ;

	public bool _staggeraxisY ;
	
	public int _hexsidelength ;

	public Dictionary<int, Dictionary<string, string>> _tileProps ;



	/// <summary>
	/// Private, so instances come only from loadFile, with empty collections ready for the loaders
	/// to fill.
	/// </summary>
	private TmxMapInfo(){
		_layers = new List<TMXLayerInfo> ();	
		_tilesets = new List<TMXTilesetInfo> ();
		_tileProps = new Dictionary<int, Dictionary<string, string>> ();
	}

	IEnumerator waitLoadLevel(WWW w){
		yield return w;
		yield break;

	}

    public static TmxMapInfo loadFile(string content)
    {
        TmxMapInfo mapInfo = new TmxMapInfo();
        var xmlDoc = new SecurityParser();
        xmlDoc.LoadXml(content);
        mapInfo.loadMapData(xmlDoc);
        mapInfo.loadTilesetData(xmlDoc);
        mapInfo.loadLayerData(xmlDoc);
        return mapInfo;
	}

	void loadMapData(SecurityParser doc){

		SecurityElement node = doc.ToXml ();
		string version = node.Attribute ("version");
		// An unexpected version is only logged; parsing continues.
		if(version != "1.0") {
			Debug.Log("cocos2d: TMXFormat: Unsupported TMX version: " + version);
		}

		// An unknown orientation is logged and leaves _orientation at its default,
		// TMXOrientationOrtho, the first enum value.
		string orientationStr = node.Attribute ("orientation");
		if(orientationStr == "orthogonal") {
			_orientation = TmxOrientation.TMXOrientationOrtho;
		} else if(orientationStr == "isometric") {
			_orientation = TmxOrientation.TMXOrientationIso;
		} else if(orientationStr == "hexagonal") {
			_orientation = TmxOrientation.TMXOrientationHex;

			// staggerindex is read only for hexagonal maps; any value other than "odd", including
			// a missing one, means even.
			if (node.Attribute ("staggerindex") == "odd") {
				_staggerindexOdd = true;
			
			} else {	
				_staggerindexOdd = false;
			}

		} else if(orientationStr == "staggered") {
			
			_orientation = TmxOrientation.TMXOrientationStaggered;
			
		
		} else {
			Debug.LogError("unsupport tmx format oriention " + orientationStr);
		}
        {
            // Read for every orientation. A missing attribute is null, not "y", so the axis
            // defaults to x.
            var str = node.Attribute("staggeraxis");
            if (str != "y")
            {
                _staggeraxisY = false;
            }
            else
            {
                _staggeraxisY = true;
            }
        }
        {
            string str = node.Attribute("hexsidelength");

            // Only hexagonal maps carry hexsidelength; without it the length stays 0.
            _hexsidelength = str != null ? int.Parse(str) : 0;
        }
		// Map size is in tiles and tile size is in pixels. Both are required attributes.
		_mapSize.x = ReadIntAttribute(node, "width");
		_mapSize.y = ReadIntAttribute(node, "height");
		_tileSize.x = ReadIntAttribute(node, "tilewidth");
		_tileSize.y = ReadIntAttribute(node, "tileheight");
	}

	void loadTilesetData(SecurityParser doc){
		// Only the tileset element found by SearchForChildByTag is read, so _tilesets gets one
		// entry.
		SecurityElement tileset = doc.ToXml().SearchForChildByTag("tileset");

		// Tileset info
		TMXTilesetInfo tilesetData = new TMXTilesetInfo ();
		tilesetData._firstGid = ReadIntAttribute(tileset, "firstgid");
		tilesetData._tileSize.x= ReadIntAttribute(tileset, "tilewidth");
		tilesetData._tileSize.y =  ReadIntAttribute(tileset, "tileheight");
		tilesetData._name = ReadStringAttribute(tileset, "name", string.Empty);
		_tilesets.Add (tilesetData);

		foreach (SecurityElement tileNode in tileset.Children) {
			if (tileNode.Tag != "tile") {
				continue;
			}
			// Property keys use global ids, for example firstgid 1 and id 4 give gid 5.
			int gid = tilesetData._firstGid + ReadIntAttribute (tileNode, "id");

			// A repeated tile id replaces the earlier property set.
			_tileProps[gid] = new Dictionary<string, string>();
			SecurityElement propsNode = tileNode.SearchForChildByTag ("properties");
			loadProperty(propsNode , _tileProps[gid]);

		}
	}

	/// <summary>
	/// Copies each child's name and value into dic. A repeated name keeps the last value, and a
	/// null properties node leaves dic empty.
	/// </summary>
	void loadProperty(SecurityElement propsNode, Dictionary<string, string> dic)
	{
		if (propsNode == null) {
			return;
		}
		foreach (SecurityElement node in propsNode.Children) {
			string name = node.Attribute ("name");
			string value = node.Attribute ("value");
				dic [name] = value;
			}
	}


	void loadLayerData (SecurityParser doc)
	{
		// Only the layer element found by SearchForChildByTag is read, so _layers gets one entry.
		SecurityElement layerNode = doc.ToXml ().SearchForChildByTag ("layer");

		TMXLayerInfo layerInfo = new TMXLayerInfo();
		layerInfo._name = ReadStringAttribute (layerNode, "name", string.Empty);
		layerInfo._layerSize.x = ReadIntAttribute (layerNode, "width");
		layerInfo._layerSize.y = ReadIntAttribute (layerNode, "height");
		// Layers without a visible attribute count as visible.
		layerInfo._visible = ReadBoolAttr (layerNode, "visible", true);
		_layers.Add (layerInfo);

		loadLayerTilesData(layerNode , layerInfo);

	}
	
	void loadLayerTilesData (SecurityElement layerNode, TMXLayerInfo layerInfo)
	{

		SecurityElement tileDataNode = layerNode.SearchForChildByTag ("data");

		// One byte per cell, width times height. A 3 by 2 layer gets 6 slots.
		layerInfo._tiles =	new byte[(int)(layerInfo._layerSize.x *layerInfo._layerSize.y)];

		foreach (SecurityElement tileNode in tileDataNode.Children) {

			// The cast to byte keeps only the low 8 bits of the gid, so 300 is stored as 44.
			byte gid =  (byte)ReadIntAttribute (tileNode, "gid");
			float capacity = layerInfo._layerSize.x * layerInfo._layerSize.y;

			// Tiles past the layer's capacity are skipped. In a 3 by 2 layer, a seventh tile
			// element is read but not stored.
			if (layerInfo._xmlTileIndex < capacity) {				
				
				layerInfo._tiles [layerInfo._xmlTileIndex++] = gid;			
			
			}
		}
			
	}
	
	static int ReadIntAttribute (SecurityElement node, string attribute)
	{
		// The invariant culture makes parsing independent of the device locale.
		return int.Parse (node.Attribute (attribute), NumberFormatInfo.InvariantInfo);
	}
	
	static string ReadStringAttribute (SecurityElement node, string attribute, string defValue)
	{
		string str = node.Attribute (attribute);
		return str != null ? str : defValue;
	}
	
	static bool ReadBoolAttr (SecurityElement node, string attribute, bool defValue)
	{
		string str = node.Attribute (attribute);
		// Map files write 0 or 1; otherwise only true or false in any letter case are accepted, and
		// any other text throws.
		return str != null ? str != "0" && (str == "1" || Boolean.Parse (str)) : defValue;
	}
	
}
