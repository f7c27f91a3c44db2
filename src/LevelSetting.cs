/// <summary>
/// Plain pairing of a level number with its game type.
/// </summary>
public class LevelSetting
{
    public int name;
    public GameType type;
}
