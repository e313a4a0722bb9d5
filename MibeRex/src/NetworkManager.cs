/*
 * Routes protobuf requests to the server through the Firebase manager. Each response goes first to
 * a handler looked up by message ID, then to the caller's optional callback. Awake builds the
 * ProtocolManager before registering handlers, because handler keys come from its ID table.
 * Loading runs a session check, a Load request, optional social friend loading and a friends
 * request, and ends in the one-shot loadAllFinishedEvent. Social linking runs a social login and
 * then a SocialLogin request, and ends in the one-shot connectFinishedEvent. A session-expired
 * login response sets a flag; Update turns it into a panel whose button clears the session and
 * quits.
 */
using MibeRex;
using ProtoBuf;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using IgaworksUnityAOS;
using System.Collections;
using System.Collections.Generic;

public class NetworkManager : XCSingletonSeamless<NetworkManager>
{
    public const int HEADER_LENGTH = 8;

    public string m_serverURL;

    public int CONNECTION_TIMEOUT = 1;

    public delegate void LoadAllFinishedEvent(bool success);
    public delegate void SocialConnectFinishedEvent(bool success, int state, string error);

    /// <summary>
    /// Both events are one-shot: LoadAllFinished and the social login completion paths invoke the
    /// subscribers and then set the event to null, so callers must subscribe again before each run.
    /// </summary>
    public event LoadAllFinishedEvent loadAllFinishedEvent;
    public event SocialConnectFinishedEvent connectFinishedEvent;

    public delegate void PacketHandler(ProtoBuf.IExtensible message);
    /// <summary>
    /// Maps a response message ID to its handler. Dictionary.Add throws on a duplicate ID, so each
    /// response type can have only one handler. Types with no entry reach only the caller's
    /// postAction.
    /// </summary>
    private Dictionary<uint, PacketHandler> ID_HANDLER_TABLE = new Dictionary<uint, PacketHandler>();

    private ProtocolManager m_protocolManager;

    public ProtocolManager ProtocolManager { get { return m_protocolManager; } }
    private FirebaseManager m_firebaseManager;

    public bool IsConnected;
    /// <summary>
    /// Order matters here: the ProtocolManager must exist before InitHandler, because
    /// AddPacketHandler asks it for message IDs. IsConnected is then restored from PlayerPrefsData,
    /// which Connect and Disconnect write.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_protocolManager = new ProtocolManager();

        m_firebaseManager = XCSingleton<FirebaseManager>.instance;

        InitHandler();

        IsConnected = PlayerPrefsData.IsConnectedToFirebase;
    }

    void AddPacketHandler(Type type, PacketHandler handler)
    {
        // GetMessageID logs and rethrows for a type missing from the ProtocolManager tables, so
        // registering an unlisted type fails here, during Awake.
        uint id = m_protocolManager.GetMessageID(type);
        ID_HANDLER_TABLE.Add(id, handler);
    }

    /// <summary>
    /// While this is true, ReceivedLoad takes every section from the server and ignores the
    /// timestamps.
    /// </summary>
    public static bool IsSessionExpiredLoad = false;

    /// <summary>
    /// Set by CheckAndRefreshSession when the Login response reports SESSION_EXPIRED. Update polls
    /// it to show the expiry panel.
    /// </summary>
    public bool ErrSessionExpired;

    /// <summary>
    /// Holds the single pending CheckAndRefreshSession callback during a social re-login. A second
    /// call made before the login event fires replaces it.
    /// </summary>
    private System.Action<bool> m_reconnectNetworkCallback;

    /// <summary>
    /// Unity runs a started coroutine at once up to its first yield. So when Firebase is not logged
    /// in, or the result is already complete, postAction runs before SendPacket returns; otherwise
    /// it runs on a later frame.
    /// </summary>
    public void SendPacket(ProtoBuf.IExtensible message, Action<bool, ProtoBuf.IExtensible> postAction = null, bool handleErrorInPostAction = false)
    {
        StartCoroutine(SendToServer(message, postAction, handleErrorInPostAction));
    }

    private IEnumerator SendToServer(ProtoBuf.IExtensible message, Action<bool, ProtoBuf.IExtensible> postAction = null, bool handleErrorInPostAction = false)
    {
        // Only a logged-in Firebase user sends. Otherwise the request is reported as failed
        // without calling FirebaseManager.SendPacket.
        if (XCSingleton<FirebaseManager>.instance.IsLoggedIn)
        {
            var result = XCSingleton<FirebaseManager>.instance.SendPacket(message);
            // Polls the pending result once per frame, at end of frame, until it completes.
            while (!result.IsComplete)
            {
                yield return new WaitForEndOfFrame();
            }

            // The registered handler runs before postAction. A callback that reads shared data,
            // for example after Load, therefore sees the state the handler has already applied.
            ReceivePacket(result.Result);

            if (postAction != null)
            {
                postAction(true, result.Result);
            }
        }
        else
        {
            if (postAction != null)
            {
                postAction(false, null);
            }

            // With handleErrorInPostAction set, the caller alone deals with the failure. Otherwise
            // ServerSyncManager is also told which request failed.
            if (!handleErrorInPostAction)
            {
                XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(message);
            }
        }
    }

    public void Connect()
    {
        IsConnected = true;
        PlayerPrefsData.IsConnectedToFirebase = IsConnected;
    }

    public void Disconnect()
    {
        IsConnected = false;
        PlayerPrefsData.IsConnectedToFirebase = IsConnected;
    }

    /// <summary>
    /// Dispatches by the message's runtime type ID. A response type with no registered handler
    /// passes through untouched, and SendToServer does not use the return value.
    /// </summary>
    private ProtoBuf.IExtensible ReceivePacket(ProtoBuf.IExtensible message)
    {
        uint id = m_protocolManager.GetMessageID(message.GetType());

        if (ID_HANDLER_TABLE.ContainsKey(id))
        {
            ID_HANDLER_TABLE[id](message);
        }

        return message;
    }

    /// <summary>
    /// Makes sure a session is usable before calling back. If Firebase is logged out and a Facebook
    /// login exists, or a Google login with an access token, the session key is cleared and a
    /// Firebase re-login starts; the callback then waits for OnReconnectNetwork or
    /// OnReconnectNetworkFailed. Every other logged-out case calls back true at once. If Firebase
    /// is logged in, a Login request is sent and its response decides the callback.
    /// </summary>
    public void CheckAndRefreshSession(System.Action<bool> callback)
    {
        if (XCSingleton<FirebaseManager>.instance.IsLoggedIn == false)
        {
            if (XCSingleton<SocialManager>.instance.IsLoggedIn)
            {
                if (XCSingleton<SocialManager>.instance.IsFacebookLoggedIn)
                {
                    XCSingleton<SessionManager>.instance.ClearSessionKey();

                    XCSingleton<FirebaseManager>.instance.loginSuccessEvent += OnReconnectNetwork;
                    XCSingleton<FirebaseManager>.instance.loginFailedEvent += OnReconnectNetworkFailed;

                    m_reconnectNetworkCallback = callback;

                    XCSingleton<FirebaseManager>.instance.Login(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
                }
                else if (XCSingleton<SocialManager>.instance.IsGoogleLoggedIn && !string.IsNullOrEmpty(GoogleSignInManager.instance.AccessToken))
                {
                    XCSingleton<SessionManager>.instance.ClearSessionKey();

                    XCSingleton<FirebaseManager>.instance.loginSuccessEvent += OnReconnectNetwork;
                    XCSingleton<FirebaseManager>.instance.loginFailedEvent += OnReconnectNetworkFailed;

                    m_reconnectNetworkCallback = callback;

                    XCSingleton<FirebaseManager>.instance.LoginWithGoogle(GoogleSignInManager.instance.AccessToken);
                }
                else
                {
                    callback(true);
                }

                return;
            }

            callback(true);
            return;
        }

        c2s.Login req = new c2s.Login();
        // AccountName falls back to the device identifier until SetAccountName stores a social
        // user ID.
        req.username = XCSingleton<SessionManager>.instance.AccountName;
        req.password = XCSingleton<SessionManager>.instance.AccountName;

        // By the time this lambda runs, ReceivedLogin has already stored any new session, because
        // handlers run before postAction.
        SendPacket(req, (bool success, ProtoBuf.IExtensible msg) =>
        {
            if (success)
            {
                s2c.Login rsp = msg as s2c.Login;
                if (rsp.err == 0)
                {
                    callback(true);
                }
                else if (rsp.err == s2c.ERROR.SESSION_EXPIRED)
                {
                    ErrSessionExpired = true;
                    Debug.Log("Session Expired!");
                }
                else
                {
                    callback(false);
                }
            }
            else
            {
                callback(false);
            }
        });
    }

    /// <summary>
    /// Each frame outside scene loading, this opens the session-expired panel while the flag is set
    /// and the panel is inactive. The flag stays set until the panel's button runs
    /// OnSessionExpired.
    /// </summary>
    public void Update()
    {
        if (GUILoadingCtrl.IsLoading)
            return;

        if (ErrSessionExpired && GUIServerLoadingPanel.instance.isActiveAndEnabled == false)
        {
            GUIServerLoadingPanel.instance.okBtnEvent += OnSessionExpired;
            GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.SessionExpired);
        }
    }

    /// <summary>
    /// Handles login success for a re-login that CheckAndRefreshSession started: it invokes and
    /// then clears the pending callback. A later login event with no pending callback only logs.
    /// </summary>
    public void OnReconnectNetwork()
    {
        if (m_reconnectNetworkCallback != null)
        {
            m_reconnectNetworkCallback(true);
            m_reconnectNetworkCallback = null;
        }

        Debug.Log("OnReconnectNetwork");
    }

    /// <summary>
    /// Invokes and clears the pending callback exactly as OnReconnectNetwork does, then logs.
    /// </summary>
    public void OnReconnectNetworkFailed(string err)
    {
        if (m_reconnectNetworkCallback != null)
        {
            m_reconnectNetworkCallback(true);
            m_reconnectNetworkCallback = null;
        }

        Debug.Log("OnReconnectNetworkFailed");
    }

    /// <summary>
    /// The expiry panel's button handler. The flag is cleared first so Update stops reopening the
    /// panel. It then wipes the session key, sets IsSessionExpiredLoad, ends the
    /// IgaworksUnityPluginAOS session and quits the application.
    /// </summary>
    public void OnSessionExpired()
    {
        ErrSessionExpired = false;
        XCSingleton<SessionManager>.instance.ClearSessionKey();
        IsSessionExpiredLoad = true;
        IgaworksUnityPluginAOS.Common.endSession();
        Application.Quit();
    }

    /// <summary>
    /// Resets IsSessionExpiredLoad so later loads compare timestamps again, then loads the lobby
    /// scene. The success flag is not inspected.
    /// </summary>
    public void OnSessionExpiredLoadComplete(bool success)
    {
        IsSessionExpiredLoad = false;
        GUILoadingCtrl.LoadLevel("LobbyScene");
    }

    bool IsSessionExpired()
    {
        // ReceivedLogin stores CurTime plus the server's expire seconds as ticks. An expire of
        // 3600 adds 36,000,000,000 ticks at 100 ns each, so this turns true one hour after that
        // login.
        return (XCSingleton<SessionManager>.instance.ExpireTime < XCSingleton<TimeManager>.instance.CurTime.Ticks);
    }

    /// <summary>
    /// Fires loadAllFinishedEvent and then removes every subscriber, so a second call in the same
    /// run reaches no one.
    /// </summary>
    void LoadAllFinished(bool success)
    {
        if (loadAllFinishedEvent != null)
        {
            loadAllFinishedEvent(success);
        }
        loadAllFinishedEvent = null;
    }

    /// <summary>
    /// Starts the full load chain. The Load request goes out whatever the session check reports,
    /// with the key SessionManager holds when the callback runs. On a SESSION_EXPIRED login the
    /// callback never runs, so no Load is sent.
    /// </summary>
    public void LoadAllFromServer()
    {
        CheckAndRefreshSession((bool success) =>
        {
            c2s.Load req = new c2s.Load();
            req.session_key = XCSingleton<SessionManager>.instance.SessionKey;

            SendPacket(req, OnLoad);
        });        
    }

    /// <summary>
    /// This is the postAction for Load; ReceivedLoad has already merged the data when it runs. On
    /// success LoadDone runs first. LoadAllFinished clears the event, so the earliest call reaches
    /// the subscribers. That may be a call inside LoadDone, as in the empty-friend-list case.
    /// </summary>
    void OnLoad(bool isComplete, ProtoBuf.IExtensible extensible)
    {
        if (isComplete)
        {
            s2c.Load rcv = extensible as s2c.Load;

            if (rcv.err == s2c.ERROR.NONE)
            {
                LoadDone();
                LoadAllFinished(true);
            }
            else
            {
                LoadAllFinished(false);
            }
        }
        else
        {
            LoadAllFinished(false);
        }
    }

    /// <summary>
    /// Only a Facebook login triggers friend loading. Otherwise control goes straight to
    /// LoadSocialFriendDone, which works from whatever FriendList already holds.
    /// </summary>
    void LoadDone()
    {
        if (SocialManager.instance.IsFacebookLoggedIn)
            LoadSocialFriends();
        else
            LoadSocialFriendDone();
    }

    /// <summary>
    /// LoadSocialFriendDone is subscribed to both the failure and the success event, so the chain
    /// continues with the current FriendList either way.
    /// </summary>
    public void LoadSocialFriends()
    {
        SocialManager.instance.LoadMyInfo();
        SocialManager.instance.loadFriendFailedEvent += LoadSocialFriendDone;
        SocialManager.instance.loadFriendSuccessEvent += LoadSocialFriendDone;
        SocialManager.instance.LoadFriendList();
    }
    
    /// <summary>
    /// Sends the social friends' user IDs to the server. With an empty FriendList it finishes with
    /// true and sends nothing. Otherwise the LoadFriends result, applied by ReceivedLoadFriends,
    /// decides the finish, and app requests are loaded afterwards.
    /// </summary>
    void LoadSocialFriendDone()
    {
        if( SocialManager.instance.FriendList.Count == 0 )
        {
            LoadAllFinished(true);
            return;
        }

        c2s.LoadFriends req = new c2s.LoadFriends();
        req.session_key = SessionManager.instance.SessionKey;
        foreach (var info in SocialManager.instance.FriendList)
        {
            req.friend_usernames.Add(info.UserID);
        }

        SendPacket(req, (bool loadSuccess, ProtoBuf.IExtensible message) =>
        {
            LoadAllFinished(loadSuccess);
            SocialManager.instance.getAppRequestFinishEvent += LoadAppRequestFinished;
            SocialManager.instance.LoadAppRequest();
        });
    }

    void LoadAppRequestFinished(bool success, string error)
    {
    }

    /// <summary>
    /// Each listed response type must also be registered in ProtocolManager. Responses not listed
    /// here, such as SocialLogin or VersionInfo, reach only their postAction.
    /// </summary>
    private void InitHandler()
    {
        AddPacketHandler(typeof(s2c.Login), ReceivedLogin);
        AddPacketHandler(typeof(s2c.Load), ReceivedLoad);
        AddPacketHandler(typeof(s2c.LoadFriends), ReceivedLoadFriends);
        AddPacketHandler(typeof(s2c.StageStart), ReceivedStageStart);
        AddPacketHandler(typeof(s2c.StageClear), ReceivedStageClear);
        AddPacketHandler(typeof(s2c.StageFail), ReceivedStageFail);
        AddPacketHandler(typeof(s2c.BoosterBuy), ReceivedBoosterBuy);
        AddPacketHandler(typeof(s2c.BoosterUse), ReceivedBoosterUse);
        AddPacketHandler(typeof(s2c.RegisterPushId), ReceivedRegisterPushId);
        AddPacketHandler(typeof(s2c.RegisterCountryCode), ReceivedRegisterCountryCode);
    }

    /// <summary>
    /// Only logs on success; error codes are not acted on.
    /// </summary>
    void ReceivedRegisterCountryCode(ProtoBuf.IExtensible msg)
    {
        s2c.RegisterCountryCode rcv = msg as s2c.RegisterCountryCode;
        if (rcv.err == s2c.ERROR.NONE)
        {
            Debug.Log("Register Country Code Complete");
        }
    }

    void ReceivedRegisterPushId(ProtoBuf.IExtensible msg)
    {
        s2c.RegisterPushId rcv = msg as s2c.RegisterPushId;
        if (rcv.err == s2c.ERROR.NONE)
        {
            Debug.Log("Register Push Id Complete");
        }
    }

    void ReceivedLogin(ProtoBuf.IExtensible msg)
    {
        s2c.Login rcv = msg as s2c.Login;

        // A session is stored only on success while Firebase is logged in. SetSession ignores a
        // key equal to the current one, so the expiry is not refreshed when the server returns the
        // same key.
        if (rcv.err == s2c.ERROR.NONE && XCSingleton<FirebaseManager>.instance.IsLoggedIn)
        {
            // Turns the relative expire seconds into an absolute time; for example, expire 600
            // gives CurTime plus ten minutes.
            DateTime expireTime = XCSingleton<TimeManager>.instance.CurTime.AddSeconds(rcv.session.expire);

            XCSingleton<SessionManager>.instance.SetSession(rcv.session.session_key, expireTime.Ticks);
        }
    }

    /// <summary>
    /// Merges the server's data into local data section by section: user info, stage clears,
    /// boosters and characters. Each section is decided separately by its own timestamp.
    /// </summary>
    void ReceivedLoad(ProtoBuf.IExtensible msg)
    {
        s2c.Load rcv = msg as s2c.Load;

        // True when the signed-in Firebase user matches the account whose data is saved locally.
        bool isFirebaseAccount = (XCSingleton<FirebaseManager>.instance.FirebaseUserUID == PlayerPrefsData.SaveDataFirebaseAccountID);

        if (rcv.err == s2c.ERROR.NONE)
        {
            #region Set UserData
            // The server copy wins when the local copy belongs to another account, after a
            // session-expired restart, or when the local timestamp is older. Otherwise the local
            // copy is kept and pushed to Firebase. Example: same account, local 100 and server 200
            // overwrites local. Local 200 and server 200 keeps local, because the comparison is
            // strict.
            if ((isFirebaseAccount && XCSingleton<UserDataManager>.instance.UserData.LastModifiedTime < rcv.info_last_modified_time)
                || (!isFirebaseAccount || IsSessionExpiredLoad))
            {
                XCSingleton<UserDataManager>.instance.UserData.SetInfo(rcv.info);
            }
            else
            {
                XCSingleton<FirebaseManager>.instance.SaveUserData();
            }
            #endregion

            #region Set StageClearInfo
            if ((isFirebaseAccount && XCSingleton<UserDataManager>.instance.StageClearData.LastModifiedTime < rcv.stage_last_modified_time)
                || (!isFirebaseAccount || IsSessionExpiredLoad))
            {
                // The section is cleared and rebuilt from the response, so entries absent on the
                // server are dropped locally. Numeric IDs become internal names through
                // DataManager.
                XCSingleton<UserDataManager>.instance.StageClearData.Clear();

                foreach (var info in rcv.stages)
                {
                    string stageName = DataManager.instance.GameStage.GetInternalName(info.stage_id);
                    XCSingleton<UserDataManager>.instance.StageClearData.AddStageClearInfo(stageName,
                        info.score,
                        info.star,
                        info.play_count);
                }

                foreach (var info in rcv.starboxes)
                {
                    string starboxName = DataManager.instance.StarBox.GetInternalName(info.starbox_id);
                    // A received count above zero maps to true.
                    XCSingleton<UserDataManager>.instance.StageClearData.AddStarBoxInfo(starboxName,
                        (info.received > 0 ? true : false));
                }

                foreach (var info in rcv.stage_plays)
                {
                    string stageName = DataManager.instance.GameStage.GetInternalName(info.stage_id);
                    XCSingleton<UserDataManager>.instance.StageClearData.AddStagePlayInfo(stageName,
                        info.play_count);
                }

                foreach (var info in rcv.ports)
                {
                    string portName = DataManager.instance.Port.GetInternalName(info.port_id);
                    // Ports are stored with a fixed 0 as the second argument and their passed
                    // count mapped to a bool.
                    XCSingleton<UserDataManager>.instance.StageClearData.AddPortInfo(portName,
                        0,
                        (info.passed > 0 ? true : false));
                }
            }
            else
            {
                XCSingleton<FirebaseManager>.instance.SaveStageData();
            }
            #endregion

            #region Set Booster
            if ((isFirebaseAccount && XCSingleton<UserDataManager>.instance.Booster.LastModifiedTime < rcv.boosters_last_modified_time)
                || (!isFirebaseAccount || IsSessionExpiredLoad))
            {
                XCSingleton<UserDataManager>.instance.Booster.Clear();

                foreach (var info in rcv.boosters)
                {
                    string boosterName = DataManager.instance.Booster.GetInternalName(info.booster_id);

                    XCSingleton<UserDataManager>.instance.Booster.AddBooster(
                        boosterName,
                        info.count,
                        info.last_update_time,
                        false);
                }
            }
            else
            {
                XCSingleton<FirebaseManager>.instance.SaveBoosterData();
            }
            #endregion

            #region Set Character
            if ((isFirebaseAccount && XCSingleton<UserDataManager>.instance.CharacterCard.LastModifiedTime < rcv.characters_last_modified_time)
                || (!isFirebaseAccount || IsSessionExpiredLoad))
            {
                XCSingleton<UserDataManager>.instance.CharacterCard.Clear();

                foreach (var info in rcv.characters)
                {
                    string charName = DataManager.instance.Character.GetInternalName(info.char_id);
                    XCSingleton<UserDataManager>.instance.CharacterCard.AddCharacterInfo(
                    charName,
                    info.num,
                    info.level,
                    info.exp);
                }
            }
            else
            {
                XCSingleton<FirebaseManager>.instance.SaveCharacterData();
            }
            #endregion

            // Runs after every section is merged, so ServerSyncManager and SaveAll work from the
            // final state.
            XCSingleton<ServerSyncManager>.instance.SyncClient();
            XCSingleton<ServerSyncManager>.instance.SyncServer();
            XCSingleton<UserDataManager>.instance.SaveAll();
        }
    }

    void ReceivedLoadFriends(ProtoBuf.IExtensible msg)
    {
        s2c.LoadFriends rcv = msg as s2c.LoadFriends;

        if (rcv.err == s2c.ERROR.NONE)
        {
            // Friend data is replaced only on success.
            XCSingleton<UserDataManager>.instance.Friend.InitFriendData(rcv.friends);
        }
    }

    /// <summary>
    /// The stage and booster handlers share this pattern. Success triggers SyncServer. An error
    /// logs the code and hands the response to PacketErrorOccured, whereas SendToServer passes the
    /// request.
    /// </summary>
    void ReceivedStageStart(ProtoBuf.IExtensible msg)
    {
        s2c.StageStart rcv = msg as s2c.StageStart;

        if (rcv.err == s2c.ERROR.NONE)
        {
            XCSingleton<ServerSyncManager>.instance.SyncServer();
        }
        else
        {
            Debug.LogError(rcv.err);

            XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(rcv);
        }
    }

    void ReceivedStageClear(ProtoBuf.IExtensible msg)
    {
        s2c.StageClear rcv = msg as s2c.StageClear;

        if (rcv.err == s2c.ERROR.NONE)
        {
            XCSingleton<ServerSyncManager>.instance.SyncServer();
        }
        else
        {
            Debug.LogError(rcv.err);

            XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(rcv);
        }
    }

    void ReceivedStageFail(ProtoBuf.IExtensible msg)
    {
        s2c.StageFail rcv = msg as s2c.StageFail;

        if (rcv.err == s2c.ERROR.NONE)
        {
            XCSingleton<ServerSyncManager>.instance.SyncServer();
        }
        else
        {
            Debug.LogError(rcv.err);

            XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(rcv);
        }
    }

    void ReceivedBoosterBuy(ProtoBuf.IExtensible msg)
    {
        s2c.BoosterBuy rcv = msg as s2c.BoosterBuy;

        if (rcv.err == s2c.ERROR.NONE)
        {
            XCSingleton<ServerSyncManager>.instance.SyncServer();
        }
        else
        {
            Debug.LogError(rcv.err);

            XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(rcv);
        }
    }

    void ReceivedBoosterUse(ProtoBuf.IExtensible msg)
    {
        s2c.BoosterUse rcv = msg as s2c.BoosterUse;

        if (rcv.err == s2c.ERROR.NONE)
        {
            XCSingleton<ServerSyncManager>.instance.SyncServer();
        }
        else
        {
            Debug.LogError(rcv.err);

            XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(rcv);
        }
    }

    /// <summary>
    /// The callback is subscribed before the attempt starts. If Facebook is already logged in,
    /// nothing fires now and the callback stays subscribed until the next completion.
    /// </summary>
    public void ConnectSocial(SocialConnectFinishedEvent callback)
    {
        connectFinishedEvent += callback;

        ConnectSocial();
    }

    public void ConnectSocial()
    {
        if (SocialManager.instance.IsFacebookLoggedIn)
            return;

        SocialManager.instance.loginFailedEvent += SocialLoginFailed;
        // Removing before adding keeps a single SocialLoginSuccess subscription across repeated
        // calls.
        SocialManager.instance.loginSuccessEvent -= SocialLoginSuccess;
        SocialManager.instance.loginSuccessEvent += SocialLoginSuccess;
        SocialManager.instance.Login();
    }

    /// <summary>
    /// Same flow as ConnectSocial, but for Google; it is skipped when Google is already logged in.
    /// </summary>
    public void ConnectSocialGoogle()
    {
        if (SocialManager.instance.IsGoogleLoggedIn)
            return;

        SocialManager.instance.loginFailedEvent += SocialLoginFailed;
        SocialManager.instance.loginSuccessEvent -= SocialLoginSuccess;
        SocialManager.instance.loginSuccessEvent += SocialLoginSuccess;
        SocialManager.instance.LoginGoogle();
    }

    void SocialLoginSuccess()
    {
        SendSocialLoginPacket(SocialManager.instance.UserID);
    }

    /// <summary>
    /// Reports failure with state 0 and the error text, then clears all subscribers.
    /// </summary>
    void SocialLoginFailed(string error)
    {
        if (connectFinishedEvent != null)
        {
            connectFinishedEvent(false, 0, error);
        }
        connectFinishedEvent = null;
    }

    /// <summary>
    /// Links the social ID to the current account name. AccountName is still the previous name
    /// here, or the device ID if none was set, because SetAccountName runs only after a successful
    /// response.
    /// </summary>
    void SendSocialLoginPacket(string socialId)
    {
        CheckAndRefreshSession((bool success) =>
        {
            c2s.SocialLogin req = new c2s.SocialLogin();
            req.new_username = socialId;
            req.old_username = SessionManager.instance.AccountName;

            NetworkManager.instance.SendPacket(req, ReceivedSocialLoginPacket);
        });        
    }

    /// <summary>
    /// State 2 clears the session key and ServerSyncManager, then saves it, before the account name
    /// switches. Every state is passed to the callback. A failed send or an error response reports
    /// false with a fixed message.
    /// </summary>
    void ReceivedSocialLoginPacket(bool success, ProtoBuf.IExtensible message)
    {
        if (success)
        {
            s2c.SocialLogin rsp = message as s2c.SocialLogin;
            if (rsp.err == s2c.ERROR.NONE)
            {
                if (rsp.state == 2)
                {
                    XCSingleton<SessionManager>.instance.ClearSessionKey();
                    XCSingleton<ServerSyncManager>.instance.Clear();
                    XCSingleton<ServerSyncManager>.instance.SaveAll();
                }

                XCSingleton<SessionManager>.instance.SetAccountName(XCSingleton<SocialManager>.instance.UserID);

                if (connectFinishedEvent != null)
                {
                    connectFinishedEvent(true, rsp.state, null);
                }
                connectFinishedEvent = null;
                return;
            }
        }

        if (connectFinishedEvent != null)
        {
            connectFinishedEvent(false, 0, "SocialLogin Packet Error");
        }
        connectFinishedEvent = null;
    }
}
