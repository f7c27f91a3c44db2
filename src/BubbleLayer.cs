/*
 * Gathers fixed Unity layer indices, named for ignored, attached, ammo and hanging bubbles, in one
 * static place.
 */
using UnityEngine;

public static class BubbleLayer
{
    public static readonly int m_ignoreLayerIndex   = 2;
    public static readonly int m_attachedLayerIndex = 10;
    public static readonly int m_ammoLayerIndex     = 8;
    public static readonly int m_hangLayerIndex     = 9;
}
