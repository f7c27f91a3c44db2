/// <summary>
/// Goal of a level in the level settings.
/// </summary>
public enum GameType
{
    CLEAR_TOP,
    SAVE_FRIEND,
    INVALID,
}
