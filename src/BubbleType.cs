/// <summary>
/// Bubble kinds. The level file stores Type as an int, and each spawnable type has a
/// BubbleEntityData asset at Resources/Entity/&lt;TypeToName(type)&gt;.
/// </summary>
public static class BubbleType
{
    public enum Type
    {
        None = 0,
        RegularBubble = 1,
        RandomBubble2 = 2,
        Start = 3,
        StarBubble = 4,
        IceBubble = 5,
        Zombie = 6,
        BombBubble = 7,
        SmallBombBubble = 8,
        Award3Bubble = 9,
        LightBubble = 10,
        LavaBubble = 11,
        RainbowBubble = 12,
        FireBubble = 13,
        ChameleonBubble = 14,
        WindMillBubble = 15,
        WoodBubble = 16,
        GhostBubble = 17,
        DragonShieldBubble = 18,
        Grid1AnimBubble = 19,
        Grid3AnimBubble = 20,
        Grid6AnimBubble = 21,
        BubbleGenerator = 22,
    }

    /// <summary>
    /// Size of every table indexed by Type. It is also above EntityType.Type.End, because
    /// BubbleEntityFactory sizes its entity pools, indexed by EntityType, with it.
    /// </summary>
    public const int MAX_BUBBLE_TYPE = 128;

    /// <summary>
    /// Resource name of the type's entity data, or null for the level-file markers that the
    /// loader turns into other types before anything is spawned.
    /// </summary>
    public static string TypeToName(Type type)
    {
        switch (type)
        {
            case Type.None:
            case Type.RandomBubble2:
            case Type.Start:
            case Type.IceBubble:
            case Type.Zombie:
                return null;
        }
        return type.ToString();
    }

    /// <summary>
    /// Types whose bubble covers several grid cells.
    /// </summary>
    public static bool IsGroup(Type type)
    {
        switch (type)
        {
            case Type.WindMillBubble:
            case Type.Grid1AnimBubble:
            case Type.Grid3AnimBubble:
            case Type.Grid6AnimBubble:
                return true;
        }
        return false;
    }
}
