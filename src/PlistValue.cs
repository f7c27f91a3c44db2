/*
 * Holds one parsed plist value as a tagged union. Each setValue overload stores its payload and
 * records the kind in _type, and each accessor returns the field for its kind. Numbers are kept as
 * strings and parsed on every asInt or asFloat call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlistValue
{
    public enum Type
    {
        NONE,
        BOOL,
        STRING,
        VECTOR,
        MAP,
        INT_KEY_MAP,
    };

    /// <summary>
    /// Stays NONE until a setValue call; a later setValue of another kind leaves the earlier field
    /// in place and only changes _type.
    /// </summary>
    private Type _type;

    private bool _fieldBool;
    private String _fieldStr;
    private List<PlistValue> _fieldVector;
    private Dictionary<string, PlistValue> _fieldMap;
    private Dictionary<int, PlistValue> _fieldIntMap;

    public PlistValue()
    {
    }

    public Type getType()
    {
        return _type;
    }


    public void setValue(bool v)
    {
        _fieldBool = v;
        _type = Type.BOOL;
    }

    public void setValue(string v)
    {
        _fieldStr = v;
        _type = Type.STRING;
    }

    public void setValue(List<PlistValue> v)
    {
        _fieldVector = v;
        _type = Type.VECTOR;
    }

    public void setValue(Dictionary<string, PlistValue> v)
    {
        _fieldMap = v;
        _type = Type.MAP;
    }
    public void setValue(Dictionary<int, PlistValue> v)
    {
        _fieldIntMap = v;
        _type = Type.INT_KEY_MAP;
    }

    public int asInt()
    {
        // A mismatch is only logged, and parsing still runs on _fieldStr, which throws if that is
        // null or not an integer.
        if (_type != Type.STRING)
            Debug.Log("wrong type");
        return int.Parse(_fieldStr);
    }

    public string asString()
    {
        return _fieldStr;
    }

    public float asFloat()
    {
        // Parsed on every call; a stored "2.5" gives 2.5f.
        return float.Parse(_fieldStr);
    }

    public bool asBool()
    {
        return _fieldBool;
    }

    public List<PlistValue> asVector()
    {
        return _fieldVector;
    }

    public Dictionary<string, PlistValue> asPlistMap()
    {
        return _fieldMap;
    }

    public Dictionary<int, PlistValue> asIntMap()
    {
        return _fieldIntMap;
    }
}
