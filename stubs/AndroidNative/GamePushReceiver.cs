// Stand-in for the game's Java push receiver behind AN_GamePushProxy: hearts, countdowns, consume level and paying flag, kept in PlayerPrefs.
using System;
using UnityEngine;

public static class GamePushReceiver
{
    public const int MaxHealth = 5;
    public const int Heart = 0;
    public const int LuckyRoll = 1;
    public const int Discount = 2;

    /// <summary>Length of each countdown in ms: a heart every 30 minutes, the free spin and the discount daily.</summary>
    public static readonly long[] CountdownMs = { 30L * 60 * 1000, 24L * 60 * 60 * 1000, 24L * 60 * 60 * 1000 };

    const string Key = "GamePushReceiver.";

    static GamePushReceiver()
    {
        StandIn.ResetHook += () => GameQuitAllowed = false;
    }

    /// <summary>Milliseconds since 1970 UTC, the clock LocalPushManager compares the records with.</summary>
    static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
    }

    public static int HealthCount
    {
        get { return PlayerPrefs.GetInt(Key + "Health", 0); }
    }

    public static bool IsMoneyPlayer
    {
        get { return PlayerPrefs.GetInt(Key + "MoneyPlayer", 0) != 0; }
    }

    public static bool GameQuitAllowed { get; private set; }

    /// <summary>When the countdown of that type started (ms since 1970), 0 if none runs.</summary>
    public static long GetRecordTime(int type)
    {
        long ms;
        return long.TryParse(PlayerPrefs.GetString(Key + "Record" + type, "0"), out ms) ? ms : 0;
    }

    static void SetRecordTime(int type, long ms)
    {
        PlayerPrefs.SetString(Key + "Record" + type, ms.ToString());
    }

    /// <summary>For tests only: moves every running countdown back as if that much time had passed.</summary>
    public static void ElapseForTest(long ms)
    {
        for (int type = Heart; type <= Discount; type++)
        {
            long start = GetRecordTime(type);
            if (start > 0)
            {
                SetRecordTime(type, start - ms);
            }
        }
    }

    /// <summary>For tests only: the app was opened from a push of that type (LocalPushManager.PushType).</summary>
    public static void DeliverPushForTest(int pushType)
    {
        SA_Dispatcher.UnitySendMessage("AN_GamePushProxy", "onPushNotifyCallback", pushType.ToString());
    }

    /// <summary>Hearts added; the next heart's countdown restarts while not full.</summary>
    static void AddHealth(int count)
    {
        int health = Math.Min(MaxHealth, HealthCount + count);
        PlayerPrefs.SetInt(Key + "Health", health);
        SetRecordTime(Heart, health >= MaxHealth ? 0 : Now);
    }

    /// <summary>Hearts spent; the refill countdown starts when the first one goes.</summary>
    static void ConsumeHealth(int count)
    {
        int before = HealthCount;
        int health = Math.Max(0, before - count);
        PlayerPrefs.SetInt(Key + "Health", health);
        if (health < MaxHealth && (before >= MaxHealth || GetRecordTime(Heart) <= 0))
        {
            SetRecordTime(Heart, Now);
        }
    }

    internal static bool TryCall(string method, object[] args, out object result)
    {
        result = null;
        switch (method)
        {
            case "GetHealthCount":
                result = HealthCount;
                return true;
            case "AddHealth":
                AddHealth(JavaClasses.Int(args));
                return true;
            case "ConsumeHealth":
                ConsumeHealth(JavaClasses.Int(args));
                return true;
            case "GetRecordTime":
                result = GetRecordTime(JavaClasses.Int(args));
                return true;
            case "GetCountdownTime":
                int type = JavaClasses.Int(args);
                result = type >= 0 && type < CountdownMs.Length ? CountdownMs[type] : 0L;
                return true;
            case "StartCountdown":
                SetRecordTime(JavaClasses.Int(args), Now);
                return true;
            case "CleanHealthPushRecordTime":
                SetRecordTime(Heart, 0);
                return true;
            case "GetConsumeLevel":
                result = PlayerPrefs.GetInt(Key + "ConsumeLevel", 0);
                return true;
            case "SetConsumeLevel":
                PlayerPrefs.SetInt(Key + "ConsumeLevel", JavaClasses.Int(args));
                return true;
            case "RecordIsMoneyPlayer":
                PlayerPrefs.SetInt(Key + "MoneyPlayer", JavaClasses.Bool(args) ? 1 : 0);
                return true;
            case "AllowGameQuit":
                GameQuitAllowed = JavaClasses.Bool(args);
                return true;
            case "IsConnectToNet":
                result = true;
                return true;
        }
        return false;
    }
}
