namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Attribute bits of a bubble in the level file's attribute mask (4 marks a star bubble).
    /// </summary>
    public static class BubbleAttr_Type
    {
        public enum Bit
        {
            Ice = 1,
            Cloud = 2,
        }
    }
}
