namespace SolneDex.Bubble.Audio
{
    /// <summary>
    /// A music track; the Fabric switch child playing it is named "Music_" + the member name.
    /// </summary>
    public enum MusicType
    {
        Level,
        GamePlay,
    }
}
