// Stand-in for Stan's Assets (Android Native Facebook): SPFacebook, a sign-in service with one local user and no friends.
using System;
using System.Collections.Generic;

public class SPFacebook : SA_Singleton<SPFacebook>
{
    public const string LocalUserId = "100000000000042";
    public const string LocalUserName = "Local Player";

    public event Action OnInitCompleteAction = delegate { };
    public event Action<FB_APIResult> OnAuthCompleteAction = delegate { };
    public event Action<FBPostResult> OnPostingCompleteAction = delegate { };
    public event Action<FB_APIResult> OnUserDataRequestCompleteAction = delegate { };
    public event Action<FB_APIResult> OnFriendsDataRequestCompleteAction = delegate { };
    public event Action<FB_APIResult> OnPlayerScoresRequestCompleteAction = delegate { };
    public event Action<FB_APIResult> OnAppScoresRequestCompleteAction = delegate { };
    public event Action<FB_APIResult> OnSubmitScoreRequestCompleteAction = delegate { };
    public event Action<FB_APIResult> OnDeleteScoresRequestCompleteAction = delegate { };
    public event Action<FB_APIResult> OnAppRequestsLoaded = delegate { };
    public event Action<FBAppRequestResult> OnAppRequestCompleteAction = delegate { };

    readonly FacebookUserInfo localUser = new FacebookUserInfo(LocalUserId, LocalUserName);
    int requestCounter;

    public bool IsLoggedIn { get; private set; }

    public FacebookUserInfo userInfo { get; private set; }

    public List<FacebookUserInfo> friendsList { get; private set; } = new List<FacebookUserInfo>();

    /// <summary>Scores of this app by user id.</summary>
    public Dictionary<string, FBScore> appScores { get; private set; } = new Dictionary<string, FBScore>();

    /// <summary>The player's scores by app id.</summary>
    public Dictionary<string, FBScore> userScores { get; private set; } = new Dictionary<string, FBScore>();

    /// <summary>Requests other users sent to the player: none.</summary>
    public List<FBAppRequest> AppRequests { get; private set; } = new List<FBAppRequest>();

    /// <summary>Everything the code sent (requests, invites, gifts), in order.</summary>
    public List<FBAppRequest> SentRequests { get; private set; } = new List<FBAppRequest>();

    public void Init()
    {
        SA_Dispatcher.Post(() =>
        {
            FB.IsInitialized = true;
            OnInitCompleteAction();
        });
    }

    /// <summary>
    /// Signs in the fixed local user on the next frame whatever the scopes are, while the real
    /// SPFacebook passes the scopes to the Facebook SDK login, which the user can decline.
    /// </summary>
    public void Login(params string[] scopes)
    {
        SA_Dispatcher.Post(() =>
        {
            IsLoggedIn = true;
            FB.UserId = LocalUserId;
            OnAuthCompleteAction(new FB_APIResult(true, "{\"user_id\":\"" + LocalUserId + "\"}"));
        });
    }

    public void Logout()
    {
        IsLoggedIn = false;
        FB.UserId = "";
        userInfo = null;
    }

    /// <summary>Answers on the next frame: success while signed in (after onSuccess), otherwise failure.</summary>
    void Reply(Action onSuccess, Func<Action<FB_APIResult>> handler)
    {
        SA_Dispatcher.Post(() =>
        {
            var result = IsLoggedIn ? new FB_APIResult(true, "{}") : new FB_APIResult(false, "User is not logged in");
            if (result.IsSucceeded && onSuccess != null)
            {
                onSuccess();
            }
            handler()(result);
        });
    }

    public void LoadUserData()
    {
        Reply(() => userInfo = localUser, () => OnUserDataRequestCompleteAction);
    }

    /// <summary>
    /// The limit is ignored and, on success, the friends list is only emptied, whereas the real
    /// call fetches up to limit friends from Facebook.
    /// </summary>
    public void LoadFrientdsInfo(int limit)
    {
        Reply(friendsList.Clear, () => OnFriendsDataRequestCompleteAction);
    }

    FBScore PlayerScore()
    {
        FBScore score;
        if (!appScores.TryGetValue(LocalUserId, out score))
        {
            score = new FBScore(LocalUserId, LocalUserName, FB.AppId, 0);
            appScores[LocalUserId] = score;
            userScores[FB.AppId] = score;
        }
        return score;
    }

    public void LoadAppScores()
    {
        Reply(() => PlayerScore(), () => OnAppScoresRequestCompleteAction);
    }

    public void LoadPlayerScores()
    {
        Reply(() => PlayerScore(), () => OnPlayerScoresRequestCompleteAction);
    }

    public void SubmitScore(int score)
    {
        Reply(() => PlayerScore().value = score, () => OnSubmitScoreRequestCompleteAction);
    }

    public void DeletePlayerScores()
    {
        Reply(() =>
        {
            appScores.Remove(LocalUserId);
            userScores.Remove(FB.AppId);
        }, () => OnDeleteScoresRequestCompleteAction);
    }

    public FBScore GetScoreObjectByUserId(string userId)
    {
        FBScore score;
        return appScores.TryGetValue(userId, out score) ? score : null;
    }

    public int GetScoreByUserId(string userId)
    {
        var score = GetScoreObjectByUserId(userId);
        return score != null ? score.value : 0;
    }

    public int GetCurrentPlayerIntScoreByAppId(string appId)
    {
        FBScore score;
        return userScores.TryGetValue(appId, out score) ? score.value : 0;
    }

    public void LoadPendingRequests()
    {
        Reply(null, () => OnAppRequestsLoaded);
    }

    /// <summary>
    /// filters, excludeIds and maxRecipients are ignored and no request dialog is shown, unlike the
    /// Facebook SDK's AppRequest, so the request always counts as sent to exactly the ids in to.
    /// </summary>
    public void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "")
    {
        Send(FBAppRequestActionType.Undefined, title, message, data, to);
    }

    public void SendTrunRequest(string title, string message, string data, string[] to)
    {
        Send(FBAppRequestActionType.Turn, title, message, data, to);
    }

    public void SendGift(string title, string message, string objectId, string data, string[] to)
    {
        Send(FBAppRequestActionType.Send, title, message, data, to);
    }

    public void AskGift(string title, string message, string objectId, string data, string[] to)
    {
        Send(FBAppRequestActionType.AskFor, title, message, data, to);
    }

    public void SendInvite(string title, string message, string data, string[] to)
    {
        Send(FBAppRequestActionType.Undefined, title, message, data, to);
    }

    /// <summary>Keeps the request and reports it sent on the next frame.</summary>
    void Send(FBAppRequestActionType type, string title, string message, string data, string[] to)
    {
        var request = new FBAppRequest
        {
            Id = (++requestCounter).ToString(),
            Title = title,
            Message = message,
            Data = data,
            To = to ?? new string[0],
            ActionType = type,
            State = FBAppRequestState.Pending,
        };
        SentRequests.Add(request);
        SA_Dispatcher.Post(() => OnAppRequestCompleteAction(new FBAppRequestResult
        {
            IsSucceeded = true,
            ReuqestId = request.Id,
            Recipients = new List<string>(request.To),
            Result = new FBResult { Text = "{\"request\":\"" + request.Id + "\",\"to\":[" + string.Join(",", request.To) + "]}" },
        }));
    }
}
