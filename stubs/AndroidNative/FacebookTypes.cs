// Stand-in for Stan's Assets (Android Native Facebook): the result and data types SPFacebook hands out.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookProfileImageSize
{
    large,
    normal,
    small,
    square,
}

public class FB_APIResult
{
    public FB_APIResult(bool succeeded, string responce)
    {
        IsSucceeded = succeeded;
        Responce = responce;
        Error = succeeded ? null : responce;
    }

    public bool IsSucceeded { get; private set; }
    public string Responce { get; private set; }

    /// <summary>Null on success.</summary>
    public string Error { get; private set; }
}

public class FBPostResult
{
    public bool IsSucceeded { get; internal set; }
    public string PostId { get; internal set; }
}

/// <summary>The raw answer of the Facebook SDK.</summary>
public class FBResult
{
    public string Text { get; internal set; }
}

public enum FBAppRequestActionType
{
    Undefined,
    Send,
    AskFor,
    Turn,
}

public enum FBAppRequestState
{
    Pending,
    Deleted,
}

public class FBAppRequest
{
    public string Id { get; internal set; }
    public string Title { get; internal set; }
    public string Message { get; internal set; }
    public string Data { get; internal set; }
    public string[] To { get; internal set; }
    public FBAppRequestActionType ActionType { get; internal set; }
    public FBAppRequestState State { get; internal set; }
}

public class FBAppRequestResult
{
    public bool IsSucceeded { get; internal set; }
    public string ReuqestId { get; internal set; }
    public List<string> Recipients { get; internal set; }
    public FBResult Result { get; internal set; }
}

/// <summary>Profile pictures: blank textures, "downloaded" on the frame after the request.</summary>
internal static class FB_ProfileImages
{
    static readonly Dictionary<string, Texture2D> loaded = new Dictionary<string, Texture2D>();

    static FB_ProfileImages()
    {
        StandIn.ResetHook += () => loaded.Clear();
    }

    internal static Texture2D Get(string userId, FacebookProfileImageSize size)
    {
        Texture2D t;
        return loaded.TryGetValue(userId + "/" + size, out t) ? t : null;
    }

    internal static void Load(string userId, FacebookProfileImageSize size, Action done)
    {
        SA_Dispatcher.Post(() =>
        {
            int px = size == FacebookProfileImageSize.large ? 200 : size == FacebookProfileImageSize.normal ? 100 : 50;
            loaded[userId + "/" + size] = new Texture2D(px, px);
            done();
        });
    }
}

public class FacebookUserInfo
{
    public FacebookUserInfo(string id, string name)
    {
        this.id = id;
        this.name = name;
    }

    public string id { get; private set; }
    public string name { get; private set; }

    public event Action<FacebookUserInfo> OnProfileImageLoaded = delegate { };

    /// <summary>Null until LoadProfileImage has finished.</summary>
    public Texture2D GetProfileImage(FacebookProfileImageSize size)
    {
        return FB_ProfileImages.Get(id, size);
    }

    public void LoadProfileImage(FacebookProfileImageSize size)
    {
        FB_ProfileImages.Load(id, size, () => OnProfileImageLoaded(this));
    }
}

public class FBScore
{
    public FBScore(string userId, string userName, string appId, int value)
    {
        UserId = userId;
        UserName = userName;
        AppId = appId;
        this.value = value;
    }

    public string UserId { get; private set; }
    public string UserName { get; private set; }
    public string AppId { get; private set; }
    public int value { get; internal set; }

    public event Action<FBScore> OnProfileImageLoaded = delegate { };

    public Texture2D GetProfileImage(FacebookProfileImageSize size)
    {
        return FB_ProfileImages.Get(UserId, size);
    }

    public void LoadProfileImage(FacebookProfileImageSize size)
    {
        FB_ProfileImages.Load(UserId, size, () => OnProfileImageLoaded(this));
    }
}

public static class SPFacebookAnalytics
{
    /// <summary>
    /// Empty in this stub, so no app activation is logged. The real call reports an app activation
    /// to Facebook's analytics.
    /// </summary>
    public static void ActivateApp()
    {
    }
}

public static class SA_StatusBar
{
    static SA_StatusBar()
    {
        StandIn.ResetHook += () => text = null;
    }

    /// <summary>The last line shown on the plug-in's on-screen status bar.</summary>
    public static string text { get; set; }
}
