/*
 * Immutable integer pair. Only the constructor sets it, and the default value is (0, 0).
 */
using UnityEngine;

public struct Vector2Int{

	private int _x;
	private int _y;


	public Vector2Int(int x , int y)
	{
		_x = x;
		_y = y;
	}

	public int x{
		get{
			return _x;
		}
	}

	public int y{
		get{
			return _y;
		}
	}

}
