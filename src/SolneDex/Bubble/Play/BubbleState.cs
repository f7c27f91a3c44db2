namespace SolneDex.Bubble.Play
{
    public enum BubbleState
    {
        None = 0,
        Ammo,
    }
}
