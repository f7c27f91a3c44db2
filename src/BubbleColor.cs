/// <summary>
/// Bubble colours: None, the eight real colours 1..8, and NULL for "no colour change".
/// </summary>
public static class BubbleColor
{
    public enum Color
    {
        None = 0,
        Color1 = 1,
        Color2 = 2,
        Color3 = 3,
        Color4 = 4,
        Color5 = 5,
        Color6 = 6,
        Color7 = 7,
        Color8 = 8,
        NULL = 9,
    }

    /// <summary>
    /// Number of colour values a regular bubble can have, None included.
    /// </summary>
    public const int MAX_BUBBLE_COLOR = (int)Color.NULL;
}
