/*
 * Wraps the SPFacebook singleton so the game can log in, read the player's profile and build a
 * Facebook score leaderboard. PreSetupAsync subscribes handlers to SPFacebook's completion events,
 * starts initialization and a 45-second timeout, then reports setup finished without waiting for
 * initialization to complete. A login through Connect reaches OnAuth, which requests user data and
 * app scores. OnAppScoreRequestComplete rebuilds scoreLeaderBoardList in rank order and raises
 * onLoadedScore. Profile pictures that arrive later are patched into entries already in the list
 * and reported through onLoadedScoreTexture. Static flags hold init and login state shared by
 * every instance, and LogOut resets them, notifies listeners with false or null, and empties the
 * leaderboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.Utility;
using UnityEngine;
using System.Linq;

/// <summary>
/// Overrides PreSetupAsync from SolneDex.SystemService and ends it by calling OnFinishPreSetup.
/// </summary>
public class FacebookManager : SolneDex.SystemService
{
		/// <summary>
		/// Raised with the current login state by OnInit and OnAuth, and with false by LogOut.
		/// </summary>
		public  System.Action<bool> OnLoginCallback;
		public  System.Action<FacebookUserInfo> OnUserDataCallback;
		/// <summary>
		/// Receives SPFacebook's friends list on a successful load, and null on a failed load or on
		/// LogOut.
		/// </summary>
		public  System.Action<List<FacebookUserInfo>> OnFrindsDataCallback;

		static bool IsUserInfoLoaded = false; 
		/// <summary>
		/// Connect reads this flag to choose between logging in and logging out. OnInit and OnAuth
		/// set it, and LogOut clears it.
		/// </summary>
		static bool IsAuntificated = false;
		static bool IsFrindsInfoLoaded = false; 
		
		/// <summary>
		/// PreSetupAsync resets this flag and OnInit sets it. WaitInitTimeout reads it to decide
		/// whether initialization timed out.
		/// </summary>
		static bool IsFbInited = false;
		static bool IsFbInitedTimeout = false;
		
		public  System.Action<FacebookUserInfo> OnFbProfileImageLoaded;
		 
		string BombItemId = "YOUR_FB_BOMB_OBJECT_ID";
		
		/// <summary>
		/// Created in PreSetupAsync. LogOut, getHeadSpriteByLevel and the score handlers
		/// dereference it, so PreSetupAsync must run before any of them.
		/// </summary>
		public LinkedList<FBUserDataInfor> scoreLeaderBoardList { get; private set;}
		
		/// <summary>
		/// Built in OnUserDataLoaded and set back to null when the user data request fails. Callers
		/// of getDefaultPlayerInfor must handle null.
		/// </summary>
		public FBUserDataInfor playerDataInfor { get; private set;}
		
		public  System.Action onLoadedScore; 
		/// <summary>
		/// Raised once for each leaderboard entry whose picture arrives after the list was built,
		/// passing the updated entry.
		/// </summary>
		public  System.Action<FBUserDataInfor> onLoadedScoreTexture; 


		void Awake()
		{
				 
		}
		 
		/// <summary>
		/// Only logs a warning and sets IsFbInitedTimeout when OnInit has not run within 45
		/// seconds. It does not stop or retry initialization.
		/// </summary>
		IEnumerator WaitInitTimeout()
		{
				yield return new WaitForSeconds(45f);
				if(!IsFbInited) {
						Debug.LogWarning("wait facebook init time out!!");
						IsFbInitedTimeout = true;
				}
		}
	
		public override IEnumerator  PreSetupAsync ()
		{
				DebugUtils.Log("FacebookManager:initializing Facebook");
				

				IsFbInited = false;
				// All handlers are attached before Init() so that a completion raised during that
				// call still reaches OnInit.
				SPFacebook.instance.OnInitCompleteAction += OnInit;
				SPFacebook.instance.OnAuthCompleteAction += OnAuth;
				SPFacebook.instance.OnPostingCompleteAction += OnPost;
				
				//Scores request events
				SPFacebook.instance.OnPlayerScoresRequestCompleteAction +=  OnPlayerScoreRequestComplete;
				SPFacebook.instance.OnAppScoresRequestCompleteAction += OnAppScoreRequestComplete;
				SPFacebook.instance.OnSubmitScoreRequestCompleteAction += OnSubmitScoreRequestComplete;
				SPFacebook.instance.OnDeleteScoresRequestCompleteAction += OnDeleteScoreRequestComplete;

				SPFacebook.instance.Init();
				
				scoreLeaderBoardList = new LinkedList<FBUserDataInfor>();
				 
				StartCoroutine(WaitInitTimeout());
				// Setup is reported finished here, before initialization completes. Code that
				// depends on Facebook must wait for OnLoginCallback instead.
				OnFinishPreSetup();
				yield break;
		}
		void OnApplicationPause(bool pauseStatus)
		{
				// On resume (pauseStatus false), the app is activated again, but only when the FB
				// SDK is already initialized.
				if(!pauseStatus && FB.IsInitialized) {
						FB.ActivateApp();
				}
		}
		
		void OnPost(FBPostResult res) 
		{
				if(res.IsSucceeded) {
						DebugUtils.Log("Posting complete");
						DebugUtils.Log("Posy id: " + res.PostId);
			
				} else {
						DebugUtils.Log("Oops, post failed, something was wrong");
			
				}
		}
		
		/// <summary>
		/// Requests pending app requests. OnAppRequestsLoaded logs them and then removes itself
		/// from the event.
		/// </summary>
		public void RetriveAppRequests()
		{
				SPFacebook.instance.LoadPendingRequests();
				SPFacebook.instance.OnAppRequestsLoaded += OnAppRequestsLoaded;
	
		}
		
		void OnAppRequestsLoaded(FB_APIResult result) 
		{
				if(result.IsSucceeded) {
			
						foreach(FBAppRequest r in  SPFacebook.instance.AppRequests) {
								DebugUtils.Log("--------------------------");
								DebugUtils.Log(r.Id);
								DebugUtils.Log(r.Message);
								DebugUtils.Log(r.ActionType.ToString());
								DebugUtils.Log(r.State.ToString());
								DebugUtils.Log(r.Data);
								DebugUtils.Log("--------------------------");
						}
				} 
		
				SPFacebook.instance.OnAppRequestsLoaded -= OnAppRequestsLoaded;
		}
		
		void AppRequest(string msg)
		{
				// Does nothing when the user is not logged in. The score methods below use the
				// same guard.
				if(!isLogin())return;
		
				SPFacebook.instance.AppRequest(msg, null, null, null, null, string.Empty,string.Empty);
		}
		
		//--------------------------------------
		//  FB Low level
		//--------------------------------------
		
		public void LoadScore()
		{
				if(!isLogin())return;
		
				SPFacebook.instance.LoadPlayerScores();
		}
		
		
		public void LoadAppScores()
		{
				if(!isLogin())return;
		
				SPFacebook.instance.LoadAppScores();
		}
		
		
		public void SubmitScore(int score)
		{
				if(!isLogin())return;
		
				SPFacebook.instance.SubmitScore(score);
		}
		
		
		public void DeletePlayerScores()
		{
				if(!isLogin())return;
		
				SPFacebook.instance.DeletePlayerScores();
		}
		
		//--------------------------------------
		// F.Low level
		//--------------------------------------
		
		
		public void SendTrunhRequest(string title, string msg)
		{
				SPFacebook.instance.SendTrunRequest(title, msg, string.Empty, null);
		}
		public void SendTrunhRequestToSpecifiedFriend()
		{
				string person = "100000000000001"; 
		
				SPFacebook.instance.SendTrunRequest("Sample Titile", "Sample message", "some_request_data", new string[]{person, "100000000000002"});
				SPFacebook.instance.OnAppRequestCompleteAction += OnAppRequestCompleteAction;
		
				SPFacebook.instance.AppRequest("Play with me", new string[]{person, "100000000000002"});
		}
		
		public void AskItem()
		{
				SPFacebook.instance.AskGift("Sample Titile", "Sample message", BombItemId, string.Empty, null);
		}
		
		public void SendItem()
		{
				SPFacebook.instance.SendGift("Sample Titile", "Sample message", BombItemId, string.Empty, null);
		}

		public void SendInv(string title, string message)
		{
				SPFacebook.instance.SendInvite(title, message, string.Empty, null);
		
				SPFacebook.instance.OnAppRequestCompleteAction += OnAppRequestCompleteAction;
		}
		
		public void SendInvToSpecifayedFirend(string friendId,string title , string message, string requestDate)
		{
				SPFacebook.instance.SendInvite(title, message, requestDate, new string[] { friendId });
				SPFacebook.instance.OnAppRequestCompleteAction += OnAppRequestCompleteAction;
		}

		public void SendToSpecifiedFriend()
		{
				string person = "100000000000001"; 
		
				SPFacebook.instance.SendGift("Sample Titile", "Sample message", BombItemId, "some_request_dara", new string[] { person });
				SPFacebook.instance.OnAppRequestCompleteAction += OnAppRequestCompleteAction;
		}

 
		void OnPlayerScoreRequestComplete(FB_APIResult result)
		{
				if(result.IsSucceeded) {
						string log = "Player has scores in " + SPFacebook.instance.userScores.Count + " apps\n";
						log +=  "Current Player Score = " + SPFacebook.instance.GetCurrentPlayerIntScoreByAppId(FB.AppId);
						SA_StatusBar.text = log;
				} else {
						SA_StatusBar.text = result.Responce;
				}
		}

	
		public LinkedList<FBUserDataInfor> getLeaderBoardlist()
		{
				return scoreLeaderBoardList;
		}
		
		/// <summary>
		/// Compares the id with the logged-in user's id. It returns false for any id that differs,
		/// including the case where no user is logged in.
		/// </summary>
		public bool isPlayerId(string id)
		{
				return id == FB.UserId;
		}
		
		public FBUserDataInfor getDefaultPlayerInfor()
		{
				if(playerDataInfor == null) {
						DebugUtils.Log("FacebookManager:getDefaultPlayerInfor==========>");
				}
				return playerDataInfor;
		}
		
		/// <summary>
		/// Creates a sprite only if the profile image is already available; otherwise the sprite
		/// stays null. The sprite is centred on a (0.5, 0.5) pivot. Level and rank are fixed at 1
		/// for a profile built from user data rather than from a score.
		/// </summary>
		FBUserDataInfor getUserInforByFbUser(FacebookUserInfo user)
		{
				Sprite sprite = null;
				Texture2D texture = user.GetProfileImage(FacebookProfileImageSize.square);
				if(texture != null) {
						sprite =  Sprite.Create(texture,new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
						DebugUtils.Log("FacebookManager:getUserInforByFbUser==========> sprite w =" + sprite.bounds.size.x);
				}
		
				bool isPlayer = FB.UserId == user.id;
				FBUserDataInfor infor = new FBUserDataInfor (sprite,user.name,user.id,1,1, isPlayer );
				return infor;
		}
		
		/// <summary>
		/// Walks the list from its head and returns the sprite of the first entry whose levelName
		/// equals level and that is not the current player. For example, with entries [player at 3,
		/// friend at 3], level 3 yields the friend's sprite. The result is null when nothing
		/// matches, or when the matching entry's picture has not loaded yet.
		/// </summary>
		public Sprite getHeadSpriteByLevel(int level)
		{
				LinkedListNode<FBUserDataInfor> nextNode = scoreLeaderBoardList.First;
				while (nextNode != null) {
						LinkedListNode<FBUserDataInfor> node = nextNode;
						nextNode = node.Next;
						FBUserDataInfor infor = node.Value;
						if(infor.levelName == level && infor.userId != FB.UserId) {  
								return infor.texture; 
						} 
				}
				return null;
		}
		
		/// <summary>
		/// When the picture is not cached yet, the entry is still created with a null sprite. A
		/// load is then requested, and OnScoreDataDownload fills the sprite in later.
		/// </summary>
		FBUserDataInfor getUserInforByFbScore (FBScore score,int rank)
		{
				Sprite sprite = null;
				Texture2D texture = score.GetProfileImage(FacebookProfileImageSize.square);
				if(texture != null) {
						sprite =  Sprite.Create(texture,new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
						DebugUtils.Log("FacebookManager:getUserInforByFbScore==========> sprite w =" + sprite.bounds.size.x);
				} else {
						score.OnProfileImageLoaded += OnScoreDataDownload;
						score.LoadProfileImage(FacebookProfileImageSize.square);
				}
		
				bool isPlayer = FB.UserId == score.UserId;
				// A score of 0 becomes level 1, and any other value is used as is. For example, a
				// value of 7 gives level 7.
				int levelName = score.value  != 0? score.value:1;
				FBUserDataInfor infor = new FBUserDataInfor (sprite,score.UserName,score.UserId,levelName,rank, isPlayer );
				return infor;
		}
		
		/// <summary>
		/// Removes itself from the event so that each score object triggers only one sprite update.
		/// </summary>
		void OnScoreDataDownload(FBScore score)
		{
				StartCoroutine(updateLeaderBoardImage(score));
				score.OnProfileImageLoaded -= OnScoreDataDownload;
		}
		
		/// <summary>
		/// Gives up if the image is still missing. Otherwise it matches the first entry with the
		/// same user id in the current list and raises onLoadedScoreTexture for that entry. If no
		/// entry matches, nothing is raised.
		/// </summary>
		IEnumerator updateLeaderBoardImage(FBScore score) 
		{
				Texture2D texture = score.GetProfileImage(FacebookProfileImageSize.square);
				if(texture == null) yield break;
		
				Sprite sprite =  Sprite.Create(texture,new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
				DebugUtils.Log("FacebookManager:updateLeaderBoardImage ========> entry!");
		
				LinkedListNode<FBUserDataInfor> nextNode = scoreLeaderBoardList.First;
				while (nextNode != null) {
						LinkedListNode<FBUserDataInfor> node = nextNode;
						nextNode = node.Next;
						FBUserDataInfor infor = node.Value;
						if(infor.userId == score.UserId) {
								infor.setupSprite(sprite);
								if(onLoadedScoreTexture != null) {
										onLoadedScoreTexture(infor);
								}
								DebugUtils.Log("FacebookManager:updateLeaderBoardImage ========>send isPlayer =  " + isPlayerId(score.UserId) + " score.UserId=" + score.UserId);
								break;
						} 
				}
		}
		
		/// <summary>
		/// Clears the list before checking the result, so a failed request leaves the leaderboard
		/// empty.
		/// </summary>
		void OnAppScoreRequestComplete(FB_APIResult result)
		{
				if(scoreLeaderBoardList != null && scoreLeaderBoardList.Count != 0) {
						scoreLeaderBoardList.Clear();
				}
				DebugUtils.Log("FacebookManager:OnAppScoreRequestComplete ==start ");
				if(result.IsSucceeded) {
						FBScore pScore = SPFacebook.instance.GetScoreObjectByUserId(FB.UserId);
						string log = "FacebookManager:OnAppScoreRequestComplete:Loaded " + SPFacebook.instance.appScores.Count + " scores results\n";
						log +=  "Current Player Score = " + pScore.value;
						DebugUtils.Log(log);
			
						List<FBScore> scores = SPFacebook.instance.appScores.Values.ToList();
						// Rank comes from the position in appScores.Values, counting from 1. The
						// third value gets rank 3.
						for(int i =0; i < scores.Count; i++) {	
								FBScore score = scores[i];
								FBUserDataInfor infor = getUserInforByFbScore (score,i + 1);
								scoreLeaderBoardList.AddLast(infor);
						}
			
						// Listeners are notified once all entries are in the list. Pictures still
						// loading at that point arrive later through onLoadedScoreTexture.
						if(onLoadedScore != null) {
								onLoadedScore();
						}
				
				} else {
						DebugUtils.Log("FacebookManager:OnAppScoreRequestComplete: responce=" + result.Responce + " error=" + result.Error);
				}
		}
		
		void OnSubmitScoreRequestComplete(FB_APIResult result)
		{
				if(result.IsSucceeded) {
			
						string log = "Score successfully submited\n";
						log +=  "FacebookManager:OnSubmitScoreRequestComplete:Current Player Score = " + SPFacebook.instance.GetScoreByUserId(FB.UserId);
						DebugUtils.Log(log);
			
				} else {
						DebugUtils.Log("FacebookManager:OnSubmitScoreRequestComplete:" + result.Responce);
				}
		}
		
		void OnDeleteScoreRequestComplete(FB_APIResult result)
		{
				if(result.IsSucceeded) {
						string log = "Score successfully deleted\n";
						log += "Current Player Score = " + SPFacebook.instance.GetScoreByUserId(FB.UserId);
						DebugUtils.Log(log);
			
				} else {
						DebugUtils.Log(result.Responce);
				}
		}
		/// <summary>
		/// Logs the outcome and removes itself from the event. Each send method that subscribes it
		/// gets a single callback.
		/// </summary>
		void OnAppRequestCompleteAction(FBAppRequestResult result) 
		{
				if(result.IsSucceeded) {
						DebugUtils.Log("App request succeeded");
						DebugUtils.Log("ReuqetsId: " + result.ReuqestId);
						foreach(string s in result.Recipients) {
								DebugUtils.Log(s);
						}
						
						DebugUtils.Log("Original Facebook Responce: " + result.Result.Text);
			
				} else {
						DebugUtils.Log("App request has failed");
				}
		
				SPFacebook.instance.OnAppRequestCompleteAction -= OnAppRequestCompleteAction;
		}
		internal  bool isLogin ()
		{
				return SPFacebook.instance.IsLoggedIn;
		}
		
		/// <summary>
		/// Acts as a toggle: it logs in with the listed permissions when not authenticated, and
		/// logs out when authenticated.
		/// </summary>
		internal void Connect ()
		{
				if (!IsAuntificated) {
						SPFacebook.instance.Login("user_friends,email,publish_actions");
						DebugUtils.Log("Log in...");
				} else {
						LogOut(); 
						DebugUtils.Log("Logged out");
				}
		}
		
		internal void LoadFriends ()
		{
				// The handler is attached before the request so that its completion is caught. The
				// request asks for 5 friends.
				SPFacebook.instance.OnFriendsDataRequestCompleteAction += OnFriendsDataLoaded;
				int frindsCount = 5;
				SPFacebook.instance.LoadFrientdsInfo(frindsCount);
		}
		
		internal void LoadUserData ()
		{
				SPFacebook.instance.OnUserDataRequestCompleteAction += OnUserDataLoaded;
				SPFacebook.instance.LoadUserData();
		}
		
		
		/// <summary>
		/// Freezes game time (timeScale 0) while focus is lost and restores normal speed (1) when
		/// focus returns.
		/// </summary>
		void OnFocusChanged(bool focus)
		{
				if(!focus) {
						Time.timeScale = 0;
				} else {
						Time.timeScale = 1;
				}
		}

 
		
		void OnFriendsDataLoaded(FB_APIResult res)
		{
				// The handler removes itself before checking the result, so it runs once for each
				// LoadFriends call.
				SPFacebook.instance.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
				if(res.Error == null) {			
						// Starts a picture load for every friend without waiting for it. The
						// callback below gets the list while those images may still be loading.
						foreach(FacebookUserInfo info in SPFacebook.instance.friendsList) {
								// Load all frinds profile pictures
								info.LoadProfileImage(FacebookProfileImageSize.square);
						}
						IsFrindsInfoLoaded = true;
						if(OnFrindsDataCallback != null) {
								OnFrindsDataCallback(SPFacebook.instance.friendsList);
						}
				} else {
						if(OnFrindsDataCallback != null) {
								OnFrindsDataCallback(null);
						}
						DebugUtils.Log("Opps, friends data load failed, something was wrong");	
				}
		}
		
 
		/// <summary>
		/// Applies the loaded picture to playerDataInfor only if that object exists, then raises
		/// OnFbProfileImageLoaded and removes itself from the event.
		/// </summary>
		void OnPlayerDataDownload(FacebookUserInfo userInfor)
		{
				if(playerDataInfor != null) {
						Texture2D texture = userInfor.GetProfileImage(FacebookProfileImageSize.square);
						Sprite sprite = Sprite.Create (texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
						playerDataInfor.setupSprite(sprite);
				}
				if(OnFbProfileImageLoaded != null) {
						OnFbProfileImageLoaded(userInfor);
				}
				userInfor.OnProfileImageLoaded -= OnPlayerDataDownload;
		}
				
		void OnUserDataLoaded(FB_APIResult result)
		{
				SPFacebook.instance.OnUserDataRequestCompleteAction -= OnUserDataLoaded;
				if(result.IsSucceeded) {
						IsUserInfoLoaded = true;
			
						// The handler is attached before LoadProfileImage so that a load that
						// completes at once still updates the player's sprite.
						SPFacebook.instance.userInfo.OnProfileImageLoaded += OnPlayerDataDownload;
				
						SPFacebook.instance.userInfo.LoadProfileImage(FacebookProfileImageSize.square);
						// The previous player object is kept so that its sprite can carry over
						// when the new object has no picture yet, instead of briefly showing none.
						FBUserDataInfor oldPlayerDataInfor = playerDataInfor; 
						playerDataInfor = getUserInforByFbUser(SPFacebook.instance.userInfo);
			
						if(oldPlayerDataInfor != null) {
								Sprite texture = oldPlayerDataInfor.texture;
								Sprite playerTexture = playerDataInfor.texture;
								if(texture != null && playerTexture == null) {
										playerDataInfor.setupSprite(texture);
								}
						} 
			
						if(OnUserDataCallback != null) {
								OnUserDataCallback(SPFacebook.instance.userInfo);
						}
			
						// A sprite that is still missing is logged with size 0.
						float imageSize = playerDataInfor.texture != null ? playerDataInfor.texture.bounds.size.x : 0f;
						DebugUtils.Log("OnUserDataLoaded: ============>Name = " + playerDataInfor.name + " image size=" + imageSize);
			
				} else {
						playerDataInfor = null;
						if(OnUserDataCallback != null) {
								OnUserDataCallback(null);
						}
				}
		
				
		}
		/// <summary>
		/// Marks initialization as done whatever the login result, activates the app when the FB
		/// SDK reports itself initialized, and passes the login state to OnLoginCallback.
		/// </summary>
		void OnInit ()
		{
				if(SPFacebook.instance.IsLoggedIn) {
						IsAuntificated = true;
				} else {
						DebugUtils.Log("user Login -> fale");
		
				}
		
				DebugUtils.Log("FacebookManager:OnInit============ -> IsAuntificated" + IsAuntificated);
				IsFbInited = true;
				if(FB.IsInitialized ) {
						SPFacebookAnalytics.ActivateApp();
				}
		
				if(OnLoginCallback != null) {
						OnLoginCallback(SPFacebook.instance.IsLoggedIn);
				}
		}

		/// <summary>
		/// Coroutine that requests app scores once and ends. OnAuth runs it after a successful
		/// login.
		/// </summary>
		IEnumerator startLoadFacebookLevel() 
		{
				LoadAppScores();
				yield break;
		}

		/// <summary>
		/// After a successful login, it requests both user data and app scores. OnLoginCallback is
		/// raised on success and on failure alike.
		/// </summary>
		void OnAuth (FB_APIResult result)
		{
				if(SPFacebook.instance.IsLoggedIn) {
						IsAuntificated = true;
						LoadUserData();
			
						StartCoroutine(startLoadFacebookLevel());
						DebugUtils.Log("FacebookManager:user Login -> true");
				} else {
						DebugUtils.Log("FacebookManager:Failed to log in");
		
				}
		
				DebugUtils.Log("FacebookManager:OnAuth============ -> IsAuntificated" + IsAuntificated);
				if(OnLoginCallback != null) {
						OnLoginCallback(SPFacebook.instance.IsLoggedIn);
				}
		}

		/// <summary>
		/// Resets the shared flags and tells every listener the user is gone, with false or null.
		/// It empties the leaderboard and only then logs out of SPFacebook.
		/// </summary>
		void LogOut ()
		{
				IsUserInfoLoaded = false; 
				IsAuntificated = false;
				IsFrindsInfoLoaded = false;

				if(OnLoginCallback != null) {
						OnLoginCallback(IsAuntificated);
				}
		
				if(OnUserDataCallback != null) {
						OnUserDataCallback(null);
				}
		
				if(OnFrindsDataCallback != null) {
						OnFrindsDataCallback(null);
				}
		
				if(scoreLeaderBoardList.Count != 0) {
						scoreLeaderBoardList.Clear();
				}
		
				SPFacebook.instance.Logout();
		}
}
