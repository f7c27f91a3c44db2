/// <summary>
/// Ad slot ids for AN_VungleAdProxy.showGameAd: Start before the result dialog, Lose after it.
/// </summary>
public static class AN_VungleAdFlag
{
    public const int Start = 0;

    public const int Lose = 1;
}
