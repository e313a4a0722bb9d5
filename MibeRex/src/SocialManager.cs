/*
 * Wraps the social, analytics and ad SDKs behind one singleton. Facebook and Google sign-in are
 * both completed through FirebaseManager, and Facebook Graph calls fetch the player's name, photo,
 * friends and app requests. Igaworks sessions follow the app's pause state, and an AdMob banner is
 * shown or destroyed on demand. OnAwake starts Google auto-login, Facebook activation and Igaworks
 * setup, and OnApplicationPause keeps them in step afterwards. Most results come back through
 * public delegate fields or events that are cleared after firing once, so a caller must subscribe
 * again before each request. Friends and app requests are cached in fields that Logout empties
 * along with the stored user data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using IgaworksUnityAOS;
using Facebook.Unity;

public class SocialManager : XCSingletonSeamless<SocialManager>
{
    /// <summary>
    /// Page size for /me/friends. A full page of this many entries triggers a request for the next
    /// page.
    /// </summary>
    private const int FRIEND_LIMIT_ONCE = 25;

    /// <summary>
    /// Callback shapes for the one-shot results below. The bool variants report success and pass
    /// the Graph error string, which is null on the success path.
    /// </summary>
    public delegate void LoginSuccessEvent();
    public delegate void LoginFailedEvent(string error);
    public delegate void LoadPhotoEvent(Texture2D texture);
    public delegate void LoadFriendFailedEvent();
    public delegate void LoadFriendSuccessEvent();
    public delegate void SendAppRequestFinishEvent(bool success, string error);
    public delegate void GetAppRequestFinishEvent(bool success, string error);
    public delegate void DeleteAppRequestFinishEvent(bool success, string error);

    /// <summary>
    /// Null until the first ShowBanner call, and null again after HideBanner destroys the banner.
    /// </summary>
    private GoogleMobileAdBanner m_banner;
    /// <summary>
    /// Cached own photo. Once it is set, LoadProfilePhoto answers synchronously from it.
    /// </summary>
    private Texture2D m_profilePhoto;

    /// <summary>
    /// Raised at most once per login attempt. It is then cleared together with loginFailedEvent,
    /// whichever of the two fires.
    /// </summary>
    public event LoginSuccessEvent loginSuccessEvent;
    public event LoginFailedEvent loginFailedEvent;
    protected event LoadPhotoEvent loadPhotoEvent;

    /// <summary>
    /// A Facebook friend built from one entry of the friends page. It caches its own photo the same
    /// way SocialManager caches the player's.
    /// </summary>
    public class SocialFriend
    {
        protected string m_userID;
        protected string m_name;
        protected Texture2D m_profilePhoto;

        public SocialFriend(string userID, string name)
        {
            m_userID = userID;
            m_name = name;
        }

        /// <summary>
        /// Prefixed form used as the key in the friend dictionary and by GetFriend, while SocialID
        /// gives the bare id for Graph calls; for example id 123 becomes fb_123.
        /// </summary>
        public string UserID { get { return "fb_" + m_userID; } }
        public string SocialID { get { return m_userID; } }
        public string Name { get { return m_name; } }

        /// <summary>
        /// If a previous load succeeded, the callback runs at once. Otherwise it is queued and a
        /// fresh picture request is sent, so two calls before a reply send two requests, but both
        /// callbacks fire on the first success.
        /// </summary>
        public void LoadProfilePhoto(LoadPhotoEvent callback)
        {
            if (null != m_profilePhoto)
            {
                callback(m_profilePhoto);
            }
            else
            {
                loadPhotoEvent += callback;
                FB.API(string.Format("/{0}/picture", m_userID), HttpMethod.GET, ProfilePhotoCallback);
            }
        }

        /// <summary>
        /// Separate from the outer class's loadPhotoEvent, so each friend keeps its own queue of
        /// waiting callbacks.
        /// </summary>
        private event LoadPhotoEvent loadPhotoEvent;

        /// <summary>
        /// On success it stores the texture, then fires and clears the queue. On an error or a
        /// missing texture it only logs, leaving the callbacks queued for a later successful load.
        /// </summary>
        private void ProfilePhotoCallback(IGraphResult result)
        {
            if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
            {
                m_profilePhoto = result.Texture;
                if (loadPhotoEvent != null)
                    loadPhotoEvent.Invoke(m_profilePhoto);
                loadPhotoEvent = null;
            }
            else
            {
                Debug.Log(result.Error);
            }
        }
    }

    /// <summary>
    /// One pending app request, parsed from an entry in the /me/apprequests data array.
    /// </summary>
    public class AppRequest
    {
        protected string m_id;
        protected string m_message;
        protected string m_data;
        protected string m_fromID;
        protected string m_fromName;

        /// <summary>
        /// Reads id, message and data from the entry, and the sender's id and name from its nested
        /// from dictionary. A value that isn't a string comes out null through the as cast.
        /// </summary>
        public AppRequest(System.Collections.IDictionary dic)
        {
            m_id = dic["id"] as string;
            m_message = dic["message"] as string;
            m_data = dic["data"] as string;
            System.Collections.IDictionary dicFrom = dic["from"] as System.Collections.IDictionary;
            m_fromID = dicFrom["id"] as string;
            m_fromName = dicFrom["name"] as string;
        }

        public string ID { get { return m_id; } }
        public string Message { get { return m_message; } }
        public string Data { get { return m_data; } }
        public string FromID { get { return m_fromID; } }
        public string FromName { get { return m_fromName; } }
    }

    /// <summary>
    /// Prefixed with fb_ to match SocialFriend.UserID. It is empty when no Facebook token exists,
    /// even if the player is signed in with Google.
    /// </summary>
    public string UserID
    {
        get
        {
            return Facebook.Unity.AccessToken.CurrentAccessToken != null ? "fb_" + Facebook.Unity.AccessToken.CurrentAccessToken.UserId : string.Empty;
        }
    }
    /// <summary>
    /// Set only by MyInfoCallback, so it stays null until LoadMyInfo succeeds.
    /// </summary>
    public string UserName { get; private set; }

    /// <summary>
    /// Runs on singleton wake-up. It starts Google silent sign-in and brings up Facebook, then
    /// starts the Igaworks plugin and session and initialises AdMob. Last, it finishes Igaworks
    /// setup with the stored push id.
    /// </summary>
    public override void OnAwake()
    {
        base.OnAwake();

        AutoLoginGoogle();
        ActivateFacebook();

        IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityPluginAOS.Common.startSession();

        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.Init("YOUR_ADMOB_AD_UNIT_ID");

        string userId = PlayerPrefsData.PushUUID;
        // 첫 실행일 경우 PlayerPrefs에 저장
        PlayerPrefsData.PushUUID = userId;
        // Gives Igaworks the push id as its user id and sets up LiveOps. Setting m_isInitialized
        // lets OnApplicationPause manage sessions from then on.
        InitiaizeIgaworks(userId);
    }

    /// <summary>
    /// The first call creates a bottom-centred banner that shows itself once loaded, and later
    /// calls re-show the existing one. After HideBanner, a new banner is created.
    /// </summary>
    public void ShowBanner()
    {
        if (m_banner == null)
        {
            m_banner = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
            m_banner.ShowOnLoad = true;
        }
        else
        {
            m_banner.Show();
        }
    }

    /// <summary>
    /// Destroys the banner rather than hiding it, so the next ShowBanner builds and loads a new
    /// one.
    /// </summary>
    public void HideBanner()
    {
        if (m_banner != null)
        {
            SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.DestroyBanner(m_banner.id);
            m_banner = null;
        }
    }

    /// <summary>
    /// On resume, Facebook is activated again, being initialised first if needed. Igaworks sessions
    /// end on pause and restart on resume along with LiveOps, but only after InitiaizeIgaworks has
    /// run.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            ActivateFacebook();
        }

        if (m_isInitialized)
        {
            if (pauseStatus)
            {
                IgaworksUnityPluginAOS.Common.endSession();
            }
            else
            {
                IgaworksUnityPluginAOS.Common.startSession();
                IgaworksUnityPluginAOS.LiveOps.resume();
            }
        }
    }

    /// <summary>
    /// Set once by InitiaizeIgaworks. It guards against both repeated setup and session calls made
    /// before setup.
    /// </summary>
    private bool m_isInitialized = false;

    private void InitiaizeIgaworks(string userId)
    {
        if (m_isInitialized)
            return;

        IgaworksUnityPluginAOS.Common.setUserId(userId);

        IgaworksUnityPluginAOS.LiveOps.initialize();
        IgaworksUnityPluginAOS.LiveOps.setNotificationIconStyle("push_icon", "app_icon", "ff9d261c");
        IgaworksUnityPluginAOS.LiveOps.setStackingNotificationOption(true, true, string.Empty, string.Empty, string.Empty, string.Empty);

        m_isInitialized = true;
    }

    /// <summary>
    /// True while FB.Init is pending, so a resume during start-up doesn't begin a second Init.
    /// </summary>
    private bool m_isActivatingFacebook = false;

    private void ActivateFacebook()
    {
        if (m_isActivatingFacebook)
            return;

        // When the SDK is already initialised, only the app activation is recorded.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            m_isActivatingFacebook = true;
            FB.Init(delegate
            {
                m_isActivatingFacebook = false;
                FB.ActivateApp();
                // A session restored from a saved Facebook token is passed to Firebase here.
                // Unlike FacebookLoginCallback, no success or failure handlers are attached.
                if (FB.IsLoggedIn)
                {
                    XCSingleton<FirebaseManager>.instance.Login(AccessToken.CurrentAccessToken.TokenString);
                }
            },
            null);
        }
    }

    // 페이스북 로그인
    public void Login()
    {
        // Requests read permissions for profile, email and friends. The friends permission is what
        // the /me/friends call in LoadFriendList reads from.
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");

        FB.LogInWithReadPermissions(permissions, FacebookLoginCallback);
    }

    // 페이스북 로그인 콜백
    private void FacebookLoginCallback(ILoginResult result)
    {
        // Checks FB.IsLoggedIn rather than the result, so a cancelled or failed dialog goes
        // straight to FirebaseLoginFailed with the dialog's error.
        if (FB.IsLoggedIn)
        {
            // 파이어베이스를 통해 로그인
            XCSingleton<FirebaseManager>.instance.loginSuccessEvent += FirebaseLoginSuccess;
            // The Facebook-specific failure handler is attached so that a Firebase user collision
            // also logs out of Facebook before the failure is reported.
            XCSingleton<FirebaseManager>.instance.loginFailedEvent += FirebaseLoginFailed_Facebook;
            XCSingleton<FirebaseManager>.instance.Login(AccessToken.CurrentAccessToken.TokenString);
        }
        else
        {
            FirebaseLoginFailed(result.Error);
        }
    }

    // 파이어베이스 로그인 성공
    private void FirebaseLoginSuccess()
    {
        // Fires the caller's success handler, then clears both handlers so the next attempt starts
        // with none.
        if (loginSuccessEvent != null)
            loginSuccessEvent();

        loginSuccessEvent = null;
        loginFailedEvent = null;
    }

    // 파이어베이스 로그인 실패
    private void FirebaseLoginFailed(string err)
    {
        if (loginFailedEvent != null)
            loginFailedEvent(err);

        loginSuccessEvent = null;
        loginFailedEvent = null;
    }

    /// <summary>
    /// On a user collision, Google is signed out of Firebase before the shared failure path runs.
    /// </summary>
    private void FirebaseLoginFailed_Google(string err)
    {
        if (err == "ERR_SIGN_IN_USER_COLLISION")
        {
            XCSingleton<FirebaseManager>.instance.LogoutGoogle(null);
        }
        FirebaseLoginFailed(err);
    }

    private void FirebaseLoginFailed_Facebook(string err)
    {
        if (err == "ERR_SIGN_IN_USER_COLLISION")
        {
            FB.LogOut();
        }
        FirebaseLoginFailed(err);
    }

    // 페이스북 로그아웃
    public void LogoutFacebook()
    {
        // Logout's data wipe runs only when no Google session remains, so logging out of one of
        // two signed-in providers keeps local data.
        if (IsFacebookLoggedIn)
            FB.LogOut();

        if (!IsGoogleLoggedIn)
            Logout();
    }

    /// <summary>
    /// Mirror of LogoutFacebook: the full wipe runs only when Facebook isn't logged in.
    /// </summary>
    public void LogoutGoogle()
    {
        if (IsGoogleLoggedIn)
            XCSingleton<FirebaseManager>.instance.LogoutGoogle(CallbackLogoutGoogle);

        if (!IsFacebookLoggedIn)
            Logout();
    }

    /// <summary>
    /// Clears the stage data, session key and Firebase auth, then the stored sync and user files,
    /// network prefs and the cached friends and requests. It then reports success through
    /// onLogoutComplete.
    /// </summary>
    private void Logout()
    {
        MibeRex.GameManager.nextGameStageData = null;
        MibeRex.GameManager.gameStageData = null;

        XCSingleton<SessionManager>.instance.ClearSessionKey();
        XCSingleton<FirebaseManager>.instance.Logout();

        ServerSyncManager.DeleteAll();
        UserDataManager.DeleteAllFiles();
        PlayerPrefsData.ClearAllNetworkData();
        XCSingleton<UserDataManager>.instance.ClearAll();
        m_friends.Clear();
        m_requestList.Clear();

        LogoutComplete(true);
    }

    public NetworkManager.LoadAllFinishedEvent onLogoutComplete = null;
    /// <summary>
    /// Fires the one-shot logout handler at most once and then clears it. With no handler set, the
    /// call does nothing.
    /// </summary>
    public void LogoutComplete(bool isSuccess)
    {
        if (onLogoutComplete != null)
        {
            onLogoutComplete(isSuccess);
            onLogoutComplete = null;
        }
    }

    // 로그인 상태 확인
    public bool IsLoggedIn { get { return (IsGoogleLoggedIn || IsFacebookLoggedIn); } }
    public bool IsGoogleLoggedIn { get { return GoogleSignInManager.instance.IsLoggedIn; } }
    public bool IsFacebookLoggedIn { get { return FB.IsLoggedIn; } }

    /// <summary>
    /// Both Google paths share the same callbacks: a token goes on to Firebase, and an error goes
    /// straight to FirebaseLoginFailed.
    /// </summary>
    public void AutoLoginGoogle()
    {
        XCSingleton<FirebaseManager>.instance.AutoLoginGoogle(CallbackLoginGoogleSuccess, CallbackLoginGoogleFailed);
    }

    public void LoginGoogle()
    {
        XCSingleton<FirebaseManager>.instance.LoginGoogle(CallbackLoginGoogleSuccess, CallbackLoginGoogleFailed);
    }

    /// <summary>
    /// Attaches the Google-specific failure handler before calling Firebase, so a user collision
    /// signs Google out.
    /// </summary>
    public void CallbackLoginGoogleSuccess(string token)
    {
        XCSingleton<FirebaseManager>.instance.loginSuccessEvent += FirebaseLoginSuccess;
        XCSingleton<FirebaseManager>.instance.loginFailedEvent += FirebaseLoginFailed_Google;
        XCSingleton<FirebaseManager>.instance.LoginWithGoogle(token);
    }

    public void CallbackLoginGoogleFailed(string err)
    {
        FirebaseLoginFailed(err);
    }

    public void CallbackLogoutGoogle(string err)
    {
        Debug.Log("CallbackLogoutGoogle: " + err);
    }

    // 내 정보 가져오기
    public void LoadMyInfo()
    {
        // UserName is filled in asynchronously by MyInfoCallback.
        FB.API("/me", HttpMethod.GET, MyInfoCallback);
    }

    private void MyInfoCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            string username;

            // If the response lacks a string name, UserName keeps its previous value.
            if (Facebook.Unity.Utilities.TryGetValue<string>(result.ResultDictionary, "name", out username))
                UserName = username;
        }
    }

    // 내 프로필 사진 가져오기
    public void LoadProfilePhoto(LoadPhotoEvent callback)
    {
        // Uses the same caching scheme as SocialFriend.LoadProfilePhoto, applied to the player's
        // own picture.
        if (null != m_profilePhoto)
        {
            callback(m_profilePhoto);
        }
        else
        {
            loadPhotoEvent += callback;
            FB.API("/me/picture", HttpMethod.GET, ProfilePhotoCallback);
        }
    }

    private void ProfilePhotoCallback(IGraphResult result)
    {
        // A failed load logs nothing and leaves the callbacks queued for the next successful
        // reply.
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
        {
            m_profilePhoto = result.Texture;
            if (loadPhotoEvent != null)
                loadPhotoEvent(m_profilePhoto);
            loadPhotoEvent = null;
        }
    }

    /// <summary>
    /// Keyed by the fb_-prefixed id. It is filled page by page in FriendListCallback and emptied by
    /// LoadFriendList and Logout.
    /// </summary>
    private Dictionary<string, SocialFriend> m_friends = new Dictionary<string, SocialFriend>();
    public ICollection<SocialFriend> FriendList { get { return m_friends.Values; } }

    /// <summary>
    /// Matches the fb_-prefixed UserID, such as fb_123, not the bare SocialID. Returns null when no
    /// friend matches.
    /// </summary>
    public SocialFriend GetFriend(string userID)
    {
        foreach (SocialFriend f in FriendList)
        {
            if (f.UserID == userID)
                return f;
        }
        return null;
    }

    // 친구 리스트 가져오기
    public void LoadFriendList()
    {
        // Clearing first matters, because the next page offset is taken from the dictionary's
        // count.
        m_friends.Clear();
        LoadFriendList(0);
    }

    public LoadFriendSuccessEvent loadFriendSuccessEvent;
    public LoadFriendFailedEvent loadFriendFailedEvent;

    private void LoadFriendList(int offset)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("offset", offset.ToString());
        param.Add("limit", FRIEND_LIMIT_ONCE.ToString());
        FB.API("/me/friends", HttpMethod.GET, FriendListCallback, param);
    }

    private void FriendListCallback(IGraphResult result)
    {
        // A Graph error on any page ends the whole load with loadFriendFailedEvent, even if
        // earlier pages already added friends.
        if (result.Error != null)
        {
            if (loadFriendFailedEvent != null)
                loadFriendFailedEvent();
            loadFriendSuccessEvent = null;
            loadFriendFailedEvent = null;
        }
        else if (result.ResultDictionary.ContainsKey("data"))
        {
            System.Collections.IList list = result.ResultDictionary["data"] as System.Collections.IList;
            foreach (System.Collections.IDictionary o in list)
            {
                string userID = o["id"] as string;
                string name = o["name"] as string;
                SocialFriend f = new SocialFriend(userID, name);
                m_friends.Add(f.UserID, f);
            }

            // For example, a first page of 25 gives 25 friends and requests offset 25. A second
            // page of 10 brings the total to 35 and, being short, fires loadFriendSuccessEvent.
            // Exactly 50 friends costs one more request, which returns an empty page.
            if (list.Count >= FRIEND_LIMIT_ONCE)
            {
                LoadFriendList(m_friends.Count);
            }
            else
            {
                if (loadFriendSuccessEvent != null)
                    loadFriendSuccessEvent();
                loadFriendSuccessEvent = null;
                loadFriendFailedEvent = null;
            }
        }
    }

    // 친구에게 게임 링크 발송
    public void InviteFriends()
    {
        Uri appLinkUri = new Uri("https://fb.me/YOUR_APP_LINK_ID");
        FB.Mobile.AppInvite(appLinkUri, null, InviteFriendsCallback);
    }

    private void InviteFriendsCallback(IAppInviteResult result)
    {
    }

    private List<AppRequest> m_requestList = new List<AppRequest>();
    /// <summary>
    /// A read-only view over the live list, so it reflects later loads and deletions.
    /// </summary>
    public ICollection<AppRequest> RequestList { get { return m_requestList.AsReadOnly(); } }
    public int RequestCount { get { return m_requestList.Count; } }

    public SendAppRequestFinishEvent sendAppRequestFinishEvent;

    // 친구에게 AppRequest 전송
    public void SendRequest(string message, List<string> friendList, string data, string title)
    {
        // Only the message, recipients, data and title are passed, and the other request options
        // are left null. The outcome goes to sendAppRequestFinishEvent once.
        FB.AppRequest(message, friendList, null, null, null, data, title, SendRequestCallback);
    }

    private void SendRequestCallback(IAppRequestResult result)
    {
        if (result.Error != null)
        {
            if (sendAppRequestFinishEvent != null)
                sendAppRequestFinishEvent(false, result.Error);
        }
        else
        {
            if (sendAppRequestFinishEvent != null)
                sendAppRequestFinishEvent(true, result.Error);
        }
        // Cleared on both paths, so a handler serves exactly one request.
        sendAppRequestFinishEvent = null;
    }

    public GetAppRequestFinishEvent getAppRequestFinishEvent;

    // AppRequest 가져오기
    public void LoadAppRequest()
    {
        // No paging parameters are sent, and only the data array of this one response is read.
        Dictionary<string, string> param = new Dictionary<string, string>();
        FB.API("/me/apprequests", HttpMethod.GET, AppRequestCallback, param);
    }

    private void AppRequestCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            if (getAppRequestFinishEvent != null)
                getAppRequestFinishEvent(false, result.Error);
            getAppRequestFinishEvent = null;
        }
        else
        {
            // The cache is replaced only on success, so an error keeps the previous list.
            m_requestList.Clear();
            if (result.ResultDictionary.ContainsKey("data"))
            {
                System.Collections.IList list = result.ResultDictionary["data"] as System.Collections.IList;
                foreach (System.Collections.IDictionary o in list)
                {
                    AppRequest f = new AppRequest(o);
                    m_requestList.Add(f);
                }
            }
            if (getAppRequestFinishEvent != null)
                getAppRequestFinishEvent(true, result.Error);
        }
        getAppRequestFinishEvent = null;
    }

    public DeleteAppRequestFinishEvent deleteAppRequestFinishEvent;

    // AppRequest 지우기
    public void DeleteRequest(string requestID)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The local entry is removed right after sending, before the reply arrives. This happens
        // regardless of the result later passed to deleteAppRequestFinishEvent.
        FB.API("/" + requestID, HttpMethod.DELETE, DeleteAppRequestCallback, param);

        AppRequest request = GetAppRequest(requestID);
        if (request != null)
            m_requestList.Remove(request);
    }

    private void DeleteAppRequestCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            if (deleteAppRequestFinishEvent != null)
                deleteAppRequestFinishEvent(false, result.Error);
        }
        else
        {
            if (deleteAppRequestFinishEvent != null)
                deleteAppRequestFinishEvent(true, result.Error);
        }
        deleteAppRequestFinishEvent = null;
    }

    /// <summary>
    /// Linear search by request id. Returns null when no cached request matches.
    /// </summary>
    public AppRequest GetAppRequest(string id)
    {
        foreach (AppRequest req in m_requestList)
        {
            if (req.ID == id)
                return req;
        }
        return null;
    }
}
