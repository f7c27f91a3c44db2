/*
 * Keeps a serialized list of bubble descriptions, each a name, a type-and-color value and a
 * special-item flag, and indexes them in a dictionary keyed by the hash code of that
 * type-and-color value so a BubbleTypeColor can be looked up directly. Also defines an event
 * payload that carries grid coordinates and a type byte.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BubbleInfo
{
    [SerializeField] public string bubbleName;
    [SerializeField] public BubbleTypeColor typeColor;
    [SerializeField]
    public bool isSpecialItem;
}

[Serializable]
public class BubbleInfoAsset : ScriptableObject
{
    [SerializeField]
    private List<BubbleInfo> bubbleInfoList;

    public readonly Dictionary<int, BubbleInfo> bubbleInfoMap =
        new Dictionary<int, BubbleInfo>();

    private void OnEnable()
    {
        // The map is only filled while it is empty, so a repeated OnEnable does not Add the same
        // keys twice; two listed entries with equal hash codes would make Add throw.
        if (bubbleInfoMap.Count == 0)
        {
            foreach (var bubbleInfo in bubbleInfoList)
            {
                if (bubbleInfo.typeColor.type == BubbleType.Type.None)
                {
                    continue;
                }
                bubbleInfoMap.Add(bubbleInfo.typeColor.GetHashCode(), bubbleInfo);
            }
        }
    }

    public BubbleInfo getBubbleInfo(BubbleTypeColor typeColor)
    {
        BubbleInfo info = null;
        // Yields null when nothing was registered under that hash, which includes every entry of
        // type None, since those are skipped.
        bubbleInfoMap.TryGetValue(typeColor.GetHashCode(), out info);
        return info;
    }
}

public class BubbleInfoEvent : EventArgs
{
    public int x;
    public int y;
    public byte type;

    public BubbleInfoEvent(int x, int y, byte type)
    {
        this.x = x;
        this.y = y;
        this.type = type;
    }
}
