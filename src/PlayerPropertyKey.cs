/// <summary>
/// String constants meant to be used as keys, one for each player setting, position or timer value.
/// </summary>
public class PlayerPropertyKey
{
    public static readonly string MUSIC_MUTE_KEY = "MusicMuteKey";

    /// <summary>
    /// Field names and key strings differ in places, such as SOUNED_EFFECT_MUTE_KEY holding
    /// SoundEffectMuteKey, so search by the string when tracing a value.
    /// </summary>
    public static readonly string SOUNED_EFFECT_MUTE_KEY = "SoundEffectMuteKey";

    public static readonly string MAP_SCROLL_POS_KEY = "MapScrollPosKey";

    public static readonly string GAME_STORY_LINE_KEY = "GameStoryLineKey";

    public static readonly string HEART_COUNT_DOWN_TIME_KEY = "HeartCountDownTimeKey";

    public static readonly string LUCKRoll_COUNT_DOWN_TIME_KEY = "LuckyRollCountDownTimeKey";
    public static readonly string LUCKRoll_COUNT_DOWN_OVER_KEY = "LuckyRollCountDownOverKey";

    public static readonly string DISCOUNT_INFO_OVERTIME_KEY = "DiscountInfoOverTimeKey";
    public static readonly string DISCOUNT_INFO_COUNTDOWN_KEY = "DiscountInfoCountDownKey";

    public static readonly string FROM_PUSH_LANCHER_KEY = "FromPushTypeKey";
}
