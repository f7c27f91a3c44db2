// Stand-in for the Facebook SDK for Unity: FB, in the global namespace as in SDK 6. SPFacebook fills its state.
public static class FB
{
    static FB()
    {
        UnityEngine.StandIn.ResetHook += () =>
        {
            IsInitialized = false;
            UserId = "";
        };
    }

    public const string StandInAppId = "100000000000000";

    public static string AppId
    {
        get { return StandInAppId; }
    }

    public static bool IsInitialized { get; internal set; }

    /// <summary>The signed-in user's id; empty while nobody is signed in.</summary>
    public static string UserId { get; internal set; } = "";

    public static void ActivateApp()
    {
    }
}
