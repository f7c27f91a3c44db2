namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// What hit or killed a bubble.
    /// </summary>
    public enum BubbleHitType
    {
        None = 0,
        HitByMatch3,
        HitByPlayer,
        HitByWall,
        HitByLava,
        HitByLight,
        KillByIceSkill,
        KillByBurnSkill,
        KillByBombSkill_Small,
        KillByBombSkill_Big,
        KilledByRemoveColor,
        AbsorbByBlackHole,
    }
}
