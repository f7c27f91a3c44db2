/*
 * Pairs a bubble type with a colour so the pair can be compared with == and used as a hash key,
 * and prints as "type:color" for logs.
 */
using System;

/// <summary>
/// A bubble type with its colour; equal pairs have equal hash codes.
/// </summary>
[Serializable]
public struct BubbleTypeColor : IEquatable<BubbleTypeColor>
{
    public BubbleType.Type type;
    public BubbleColor.Color color;

    public static readonly BubbleTypeColor None = new BubbleTypeColor(BubbleType.Type.None, BubbleColor.Color.None);

    public BubbleTypeColor(BubbleType.Type type, BubbleColor.Color color)
    {
        this.type = type;
        this.color = color;
    }

    public BubbleTypeColor(BubbleType.Type type)
        : this(type, BubbleColor.Color.None)
    {
    }

    public bool Equals(BubbleTypeColor other)
    {
        return type == other.type && color == other.color;
    }

    public override bool Equals(object obj)
    {
        // A null or boxed value of any other type compares unequal instead of throwing.
        return obj is BubbleTypeColor && Equals((BubbleTypeColor)obj);
    }

    public override int GetHashCode()
    {
        // The type sits above the low 8 bits and the colour in them, so StarBubble (4) with Color3
        // (3) hashes to 4 << 8 | 3 = 1027, and no two pairs of the declared enum values share a
        // hash.
        return ((int)type << 8) | (int)color;
    }

    public static bool operator ==(BubbleTypeColor a, BubbleTypeColor b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(BubbleTypeColor a, BubbleTypeColor b)
    {
        return !a.Equals(b);
    }

    public override string ToString()
    {
        return type + ":" + color;
    }
}
