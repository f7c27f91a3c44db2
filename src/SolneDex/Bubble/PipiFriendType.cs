namespace SolneDex.Bubble
{
    /// <summary>
    /// A helper friend. The values match PlotCharacterHead.CharacterName.Name (AllenHead = 1 ...
    /// JoeyHead = 4); the member name keys the saved unlock flag.
    /// </summary>
    public enum PipiFriendType
    {
        None = 0,
        Allen = 1,
        Leno = 2,
        Poppy = 3,
        Joey = 4,
    }
}
