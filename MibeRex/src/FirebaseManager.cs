/*
 * Answers outgoing protobuf c2s requests on the device instead of over a socket: SendPacket looks
 * up a coroutine handler by message ID, and the handler reads or writes a Firebase realtime
 * database through Android Java objects, then fills in a FirebaseResult with the s2c reply. Awake
 * must run before anything else, because it registers the handlers and fetches the Java auth and
 * database objects that every other method calls. Sign-in goes through Facebook or Google tokens.
 * Its string answer lands in LoginCallback, which queues a CallbackFunction. Update then runs that
 * callback, firing the one-shot login events. Database reads return a request id, and the handler
 * polls PopLoadDataResult once per frame until it gets a non-empty string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FirebaseManager : XCSingletonSeamless<FirebaseManager>
{
	public delegate void LoginSuccessEvent();
	/// <summary>
	/// Both events are one-shot: RunLoginSuccessEvent and RunLoginFailedEvent each clear both of
	/// them after firing, so a caller must subscribe again before every login attempt.
	/// </summary>
	public event LoginSuccessEvent loginSuccessEvent;
	public delegate void LoginFailedEvent(string error);
	public event LoginFailedEvent loginFailedEvent;
	/// <summary>
	/// Set true only by RunLoginSuccessEvent; set false by RunLoginFailedEvent and Logout.
	/// </summary>
	public bool IsLoggedIn { get { return m_isLoggendIn; } }
	private bool m_isLoggendIn;
	
	/// <summary>
	/// Reached from CF_LoginSuccess during Update. The flag is set before the handlers run, so
	/// subscribers already see IsLoggedIn as true. The failed event is cleared too, so a handler
	/// left over from this attempt cannot fire on a later one.
	/// </summary>
	public void RunLoginSuccessEvent()
	{
		this.m_isLoggendIn = true;

		if( loginSuccessEvent != null )
			loginSuccessEvent();

		loginSuccessEvent = null;
		loginFailedEvent = null;
	}

	public void RunLoginFailedEvent(string error)
	{
		// Cleared before invoking, so handlers see IsLoggedIn false even after an earlier
		// successful session.
		this.m_isLoggendIn = false;

		if( loginFailedEvent != null )
			loginFailedEvent(error);

		loginSuccessEvent = null;
		loginFailedEvent = null;
	}

	private AndroidJavaObject m_firebaseUnityManager;
	private AndroidJavaObject m_firebaseUnityAuth;
	private AndroidJavaObject m_firebaseUnityDatabase;
	/// <summary>
	/// Fetched on the first successful sign-in only and kept synced from then on; later sign-ins
	/// reuse this same Java object.
	/// </summary>
	private AndroidJavaObject m_firebaseUnityMyDatabase;
	/// <summary>
	/// Filled by LoginCallback and emptied by Logout. It builds the per-user keys, e.g. UID "abc"
	/// gives "user_abc" for the user's own database and "session_abc" for the session record in the
	/// main database.
	/// </summary>
	private string m_firebaseUserUID;
	/// <summary>
	/// Passed as the web client id to both Google sign-in paths.
	/// </summary>
	private string defaultWebClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com";
	public string FirebaseUserUID { get { return m_firebaseUserUID; } }

	/// <summary>
	/// InitHandler runs before the Java objects are fetched and depends on NetworkManager's
	/// ProtocolManager to map types to IDs. So NetworkManager must already exist when this object
	/// wakes.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		InitHandler();
		m_firebaseUnityManager = new AndroidJavaClass("com.eldetra.firebaseunitylibrary.FirebaseUnityManager").CallStatic<AndroidJavaObject>("getInstance");
		m_firebaseUnityAuth = m_firebaseUnityManager.Call<AndroidJavaObject>("GetFirebaseUnityAuth");
		m_firebaseUnityDatabase = m_firebaseUnityManager.Call<AndroidJavaObject>("GetFirebaseUnityDatabase");
	}

	/// <summary>
	/// Sends the Facebook user id from the SDK's current access token together with the given
	/// token. The Java side gets this GameObject's name and "LoginCallback" as the reply target, so
	/// the outcome arrives later as a string in LoginCallback.
	/// </summary>
	public void Login(string accessToken)
	{
		m_firebaseUnityAuth.Call("loginWithFacebookAccessToken", Facebook.Unity.AccessToken.CurrentAccessToken.UserId, accessToken, this.gameObject.name, "LoginCallback");
	}

	/// <summary>
	/// "SUC_SIGN_IN" is the only success value. Any other string is passed on unchanged as the
	/// error text of the failed event. On success the Java database is pointed at "user_"+UID
	/// before the per-user database object is read. The network connection is opened next. The
	/// events are not fired here but queued for Update.
	/// </summary>
	public void LoginCallback(string result)
	{
		if (result == "SUC_SIGN_IN")
		{
			m_firebaseUserUID = m_firebaseUnityAuth.Call<string>("GetFirebaseUserUID");
			m_firebaseUnityDatabase.Call("SetMyDatabase", "user_" + m_firebaseUserUID);

			if (m_firebaseUnityMyDatabase == null)
			{
				m_firebaseUnityMyDatabase = m_firebaseUnityDatabase.Call<AndroidJavaObject>("getMyDatabase");
				m_firebaseUnityMyDatabase.Call("keepSynced", true);
			}
			
			NetworkManager.instance.Connect();

			m_callbackFunctionList.Add(new CF_LoginSuccess());
		}
		else
		{
			m_callbackFunctionList.Add(new CF_LoginFailed(result));
		}
	}

	/// <summary>
	/// Clears local sign-in state and disconnects before the Java logout. The cached per-user
	/// database object, the login events and any queued callbacks are left as they are.
	/// </summary>
	public void Logout()
	{
		this.m_isLoggendIn = false;

		NetworkManager.instance.Disconnect();

		m_firebaseUserUID = string.Empty;
		m_firebaseUnityAuth.Call("logout");
	}

	/// <summary>
	/// Each call adds the callbacks with +=, so passing the same delegates on two calls subscribes
	/// them twice on GoogleSignInManager's events.
	/// </summary>
	public void AutoLoginGoogle(GoogleSignInManager.GoogleSignInResultSuccess successCallback, GoogleSignInManager.GoogleSignInResultFailed failedCallback)
	{
		GoogleSignInManager.instance.googleSignInResultSuccess += successCallback;
		GoogleSignInManager.instance.googleSignInResultFailed += failedCallback;
		GoogleSignInManager.instance.AutoLogin(m_firebaseUnityAuth, defaultWebClientId);
	}
	
	public void LoginGoogle(GoogleSignInManager.GoogleSignInResultSuccess successCallback, GoogleSignInManager.GoogleSignInResultFailed failedCallback)
	{
		GoogleSignInManager.instance.googleSignInResultSuccess += successCallback;
		GoogleSignInManager.instance.googleSignInResultFailed += failedCallback;
		GoogleSignInManager.instance.Login(m_firebaseUnityAuth, defaultWebClientId);
	}
	
	/// <summary>
	/// A null callback is skipped, but the sign-out itself always goes ahead.
	/// </summary>
	public void LogoutGoogle(GoogleSignInManager.GoogleSignoutResult resultCallback)
	{
		if (resultCallback != null)
		{
			GoogleSignInManager.instance.googleSignOutResult += resultCallback;
		}
		
		GoogleSignInManager.instance.Logout(m_firebaseUnityAuth);
	}
	
	/// <summary>
	/// Uses the same reply target as the Facebook path, so a Google token sign-in ends in the same
	/// LoginCallback handling.
	/// </summary>
	public void LoginWithGoogle(string accessToken)
	{
		m_firebaseUnityAuth.Call("loginWithGoogleAccessToken", accessToken, this.gameObject.name, "LoginCallback");
	}

	//***** Firebase 어플리케이션의 PACKET HANDLER *****
	public delegate IEnumerator PacketHandler(ProtoBuf.IExtensible message, FirebaseResult result);
	
	/// <summary>
	/// Base for work deferred to Update. Update calls Runcallback on each entry that is not yet
	/// complete and then removes the completed ones. An override that never sets IsComplete would
	/// therefore run again every frame.
	/// </summary>
	public class CallbackFunction
	{
		public bool IsComplete;
		
		public CallbackFunction()
		{
			this.IsComplete = false;
		}
		
		public virtual void Runcallback()
		{
			this.IsComplete = true;
		}
	}
	
	/// <summary>
	/// Nested classes have no outer instance, so the singleton accessor is used to reach the
	/// manager.
	/// </summary>
	public class CF_LoginSuccess : CallbackFunction
	{
		public CF_LoginSuccess()
		{
		}
		
		public override void Runcallback()
		{
			XCSingleton<FirebaseManager>.instance.RunLoginSuccessEvent();
			this.IsComplete = true;
		}
	}
	
	/// <summary>
	/// Error holds the raw result string that LoginCallback received.
	/// </summary>
	public class CF_LoginFailed : CallbackFunction
	{
		public CF_LoginFailed( string err )
		{
			this.Error = err;
		}
		
		public string Error;
		
		public override void Runcallback()
		{
			XCSingleton<FirebaseManager>.instance.RunLoginFailedEvent(Error);
			this.IsComplete = true;
		}
	}

	/// <summary>
	/// Written by LoginCallback and drained by Update.
	/// </summary>
	private List<CallbackFunction > m_callbackFunctionList = new List<CallbackFunction>();

	/// <summary>
	/// The count is read on every pass, so an entry appended while a callback runs is also run in
	/// the same frame. Example: one queued CF_LoginSuccess fires the success event, marks itself
	/// complete, and is removed by RemoveAll in that same Update. RemoveAll only runs when at least
	/// one callback ran this frame.
	/// </summary>
	void Update()
	{
		bool isReleaseCallback = false;
		for (int i = 0; i < m_callbackFunctionList.Count; i++)
		{
			if (m_callbackFunctionList[i] == null)
				continue;
			
			if (m_callbackFunctionList[i].IsComplete)
				continue;
			
			m_callbackFunctionList[i].Runcallback();
			isReleaseCallback = true;
		}
		
		if (isReleaseCallback)
			m_callbackFunctionList.RemoveAll(x => x.IsComplete);
	}

	
	/// <summary>
	/// Maps a protocol message ID to its handler; filled once by InitHandler from Awake.
	/// </summary>
	private Dictionary<uint, PacketHandler> ID_HANDLER_TABLE = new Dictionary<uint, PacketHandler> ();

	/// <summary>
	/// Registers all 21 request types. Dictionary.Add throws on a repeated key, so every listed
	/// type must map to a distinct message ID.
	/// </summary>
	private void InitHandler()
	{
		AddPacketHandler(typeof(c2s.Login), ReceivedLogin);
		AddPacketHandler(typeof(c2s.Load), ReceivedLoad);
		AddPacketHandler(typeof(c2s.LoadFriends), ReceivedLoadFriends);
		AddPacketHandler(typeof(c2s.SocialLogin), ReceivedSocialLogin);
		AddPacketHandler(typeof(c2s.StageLog), ReceivedStageLog);
		AddPacketHandler(typeof(c2s.StageStart), ReceivedStageStart);
		AddPacketHandler(typeof(c2s.StageClear), ReceivedStageClear);
		AddPacketHandler(typeof(c2s.StageFail), ReceivedStageFail);
		AddPacketHandler(typeof(c2s.StageAllReset), ReceivedStageAllReset);
		AddPacketHandler(typeof(c2s.BoosterBuy), ReceivedBoosterBuy);
		AddPacketHandler(typeof(c2s.BoosterUse), ReceivedBoosterUse);
		AddPacketHandler(typeof(c2s.StarBoxReceive), ReceivedStarBoxReceive);
		AddPacketHandler(typeof(c2s.TreasureOpen), ReceivedTreasureOpen);
		AddPacketHandler(typeof(c2s.CashBuy), ReceivedCashBuy);
		AddPacketHandler(typeof(c2s.GoldBuy), ReceivedGoldBuy);
		AddPacketHandler(typeof(c2s.PortOpen), ReceivedPortOpen);
		AddPacketHandler(typeof(c2s.CharacterEquip), ReceivedCharacterEquip);
		AddPacketHandler(typeof(c2s.CharacterLevelUp), ReceivedCharacterLevelUp);
		AddPacketHandler(typeof(c2s.CharacterConvert), ReceivedCharacterConvert);
		AddPacketHandler(typeof(c2s.RegisterPushId), ReceivedRegisterPushId);
		AddPacketHandler(typeof(c2s.RegisterCountryCode), ReceivedRegisterCountryCode);
	}

	private void AddPacketHandler(System.Type type, PacketHandler handler)
	{
		uint messageID = XCSingleton<NetworkManager>.instance.ProtocolManager.GetMessageID(type);
		ID_HANDLER_TABLE.Add(messageID, handler);
	}


	/// <summary>
	/// Validates the stored session record "session_"+UID against SessionManager and replies with
	/// the session key to use. If no record exists, or SessionManager is not initialized, a new
	/// GUID is generated, written as {"session_key": guid} and returned with err 0. An invalid
	/// database gives err 1. Otherwise the stored key must equal SessionKey or CachedSessionKey.
	/// </summary>
	private IEnumerator ReceivedLogin(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		s2c.Login login = new s2c.Login ();
		login.err = 0;
		login.session = new s2c.SessionInfo ();
		login.session.expire = 0;
		login.session.session_key = XCSingleton<SessionManager>.instance.SessionKey;

		int uid = m_firebaseUnityDatabase.Call<int>("LoadDataFromMainDatabase", "session_" + m_firebaseUserUID);
		string loadData = null;
		while (true)
		{
			// Yields before the first poll, so the reply always takes at least one frame. The loop
			// has no limit and waits until the Java side returns something non-empty.
			yield return new WaitForEndOfFrame();
			loadData = m_firebaseUnityDatabase.Call<string>("PopLoadDataResult", uid);
			if (!string.IsNullOrEmpty(loadData))
				break;
		}
		
		if (loadData == "ERR_DATA_IS_NULL")
		{
			Debug.Log("login load data : " + loadData );
			string uuid = Guid.NewGuid().ToString();
			string uuidJson = "{\"session_key\" : \"" + uuid + "\"}";
			login.session.session_key = uuid;
			m_firebaseUnityDatabase.Call("UpdateChildrenToMainDatabase", uuidJson, "session_" + m_firebaseUserUID);
		}
		else if (loadData == "ERR_DATABASE_IS_NOT_VALID")
		{
			Debug.Log("login load data : " + loadData );
			login.err = 1;
			login.session.session_key = "ERR_DATABASE_IS_NOT_VALID";
		}
		else if (SessionManager.isInitialized == false)
		{
			Debug.Log("login load data : loaded is session initialized : " + SessionManager.isInitialized );
			string uuid = Guid.NewGuid().ToString();
			string uuidJson = "{\"session_key\" : \"" + uuid + "\"}";
			login.err = 0;
			login.session.session_key = uuid;
			m_firebaseUnityDatabase.Call("UpdateChildrenToMainDatabase", uuidJson, "session_" + m_firebaseUserUID);
		}
		else
		{
			Debug.Log("login load data : loaded is session initialized : " + SessionManager.isInitialized );
			Hashtable hash = JsonManager.ReadJsonString(loadData);
			if (hash != null)
			{
				var sessionKey = hash["session_key"] as string;
				Debug.Log ("Saved Session Key matches : " + (XCSingleton<SessionManager>.instance.SessionKey == sessionKey) + " Cached Session Key matches : " + (XCSingleton<SessionManager>.instance.CachedSessionKey == sessionKey) );
				// Example: SessionKey "A", CachedSessionKey "B". Stored "C" gives err 100 with
				// session_key "C". Stored "B" gives err 0 with session_key "A". Stored "A" gives
				// err 0 with "A".
				if (XCSingleton<SessionManager>.instance.SessionKey != sessionKey && XCSingleton<SessionManager>.instance.CachedSessionKey != sessionKey)
				{
					login.err = 100;
					Debug.Log("session is expired");
				}
				else if (XCSingleton<SessionManager>.instance.CachedSessionKey == sessionKey)
				{
					sessionKey = XCSingleton<SessionManager>.instance.SessionKey;
				}
				login.session.session_key = sessionKey;
			}
			else
			{
				// The reply keeps err 0 and the SessionManager key set at the start.
				Debug.LogError("login : hash failed!");
			}
		}
		
		result.Complete (login);
	}
	
	/// <summary>
	/// Reads the whole per-user database (empty path). If it does not exist, a fresh UserData is
	/// written under "info" and its values are returned, with empty country code and push id. An
	/// invalid database gives err 1 with no info. Otherwise the stored JSON is converted by
	/// LoadFromJson.
	/// </summary>
	private IEnumerator ReceivedLoad(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		int uid = m_firebaseUnityDatabase.Call<int>("LoadDataFromMyDatabase", string.Empty);
		string loadData = null;
		while (true)
		{
			yield return new WaitForEndOfFrame();
			loadData = m_firebaseUnityDatabase.Call<string>("PopLoadDataResult", uid);
			if (!string.IsNullOrEmpty(loadData))
				break;
		}
		
		s2c.Load load = new s2c.Load();
		load.err = 0;
		
		if (loadData == "ERR_DATA_IS_NULL")
		{
			UserData userData = new UserData();
			
			string json = userData.WriteToJson();
			m_firebaseUnityDatabase.Call("UpdateChildrenToMyDatabase", json, "info");
			
			load.info = new s2c.UserInfo();
			load.info.card_mileage = userData.CardMileage;
			load.info.country_code = string.Empty;
			load.info.equipped_card = userData.EquippedCard;
			load.info.essence = userData.Essence;
			load.info.gold = userData.Gold;
			load.info.heart = userData.Heart;
			load.info.last_heart_update_time = userData.LastHeartUpdateTime;
			load.info.last_treasure_open_time = userData.LastTreasureTime;
			load.info.push_id = string.Empty;
		}
		else if (loadData == "ERR_DATABASE_IS_NOT_VALID")
		{
			load.err = 1;
		}
		else
		{
			load = LoadFromJson(loadData);
		}
		
		// Writes the social-id to UID mapping {"user_id": UID} under the social user id in the
		// main database. ReceivedLoadFriends reads this mapping to find a friend's data.
		if (!string.IsNullOrEmpty(XCSingleton<SocialManager>.instance.UserID))
		{
			m_firebaseUnityDatabase.Call("UpdateChildrenToMainDatabase", "{\"user_id\" : \"" + m_firebaseUserUID + "\"}", XCSingleton<SocialManager>.instance.UserID);
		}
		
		result.Complete (load);
	}
	
	/// <summary>
	/// Works in two sequential passes, one database request at a time. First, each friend username
	/// is resolved through the social-id mapping to a "user_"+id key; usernames with no mapping or
	/// an invalid read are dropped. Second, each resolved friend's stage clear records are read.
	/// The reply always has err 0, even when every lookup fails.
	/// </summary>
	private IEnumerator ReceivedLoadFriends(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		s2c.LoadFriends loadFriends = new s2c.LoadFriends();
		
		c2s.LoadFriends packet = msg as c2s.LoadFriends;
		Dictionary<string, string> friendIDList = new Dictionary<string, string>();
		for (int i = 0; i < packet.friend_usernames.Count; ++i)
		{
			int uid = m_firebaseUnityDatabase.Call<int>("LoadDataFromMainDatabase", packet.friend_usernames[i]);
			// Unlike the other handlers, this polls before yielding, so a result that is already
			// available costs no frame.
			while (true)
			{
				string loadData = m_firebaseUnityDatabase.Call<string>("PopLoadDataResult", uid);
				if (!string.IsNullOrEmpty(loadData))
				{
					if (loadData != "ERR_DATA_IS_NULL" && loadData != "ERR_DATABASE_IS_NOT_VALID")
					{
						System.Collections.Hashtable table = JsonManager.ReadJsonString(loadData);
						if (table != null && table["user_id"] != null)
						{
							friendIDList.Add(packet.friend_usernames[i], "user_" + table["user_id"]);
						}
					}
					
					break;
				}
				
				yield return new WaitForEndOfFrame();
			}
		}
		
		foreach (var friendEntry in friendIDList)
		{
			// Example: friend "bob" mapped to user_id "42" reads "user_42/stage/stage_clear_info".
			int uid = m_firebaseUnityDatabase.Call<int>("LoadDataFromMainDatabase", friendEntry.Value + "/stage/stage_clear_info");
			while (true)
			{
				string loadData = m_firebaseUnityDatabase.Call<string>("PopLoadDataResult", uid);
				if (!string.IsNullOrEmpty(loadData))
				{
					if (loadData != "ERR_DATA_IS_NULL" && loadData != "ERR_DATABASE_IS_NOT_VALID")
					{
						Hashtable root = JsonManager.ReadJsonString(loadData);
						if (root != null)
						{
							s2c.FriendInfo friendInfo = new s2c.FriendInfo();
							friendInfo.username = friendEntry.Key;
							foreach (DictionaryEntry entry in root)
							{
								Hashtable item = entry.Value as Hashtable;
								s2c.StageClearInfo info = new s2c.StageClearInfo();
								// stage_id is set only when the stored internal stage name is
								// known to DataManager; the other fields are copied either way.
								GameStageData stageData = DataManager.instance.GameStage.GetStageData(Convert.ToString (item["stage_internal_name"]));
								if (stageData != null)
								{
									info.stage_id = stageData.ID;
								}
								info.play_count = Convert.ToInt32(item["play_count"]);
								info.score = Convert.ToInt32(item["score"]);
								info.star = Convert.ToInt32(item["star"]);
								friendInfo.stage.Add(info);
							}
							loadFriends.friends.Add(friendInfo);
						}
					}
					
					break;
				}
				
				yield return new WaitForEndOfFrame();
			}
		}
		
		loadFriends.err = 0;
		result.Complete (loadFriends);
	}
	
	/// <summary>
	/// Reports whether the per-user database already holds data. If it is empty, all four local
	/// sections and the social-id mapping are uploaded and state is 1. If data exists, state is 2
	/// and nothing is written. An invalid database gives err 1.
	/// </summary>
	private IEnumerator ReceivedSocialLogin(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		int uid = m_firebaseUnityDatabase.Call<int>("LoadDataFromMyDatabase", string.Empty);
		string loadData = null;
		while (true)
		{
			yield return new WaitForEndOfFrame();
			loadData = m_firebaseUnityDatabase.Call<string>("PopLoadDataResult", uid);
			if (!string.IsNullOrEmpty(loadData))
				break;
		}
		
		s2c.SocialLogin socialLogin = new s2c.SocialLogin();
		socialLogin.err = 0;
		
		if (loadData == "ERR_DATA_IS_NULL")
		{
			SaveUserData();
			SaveCharacterData();
			SaveBoosterData();
			SaveStageData();
			
			if (!string.IsNullOrEmpty(XCSingleton<SocialManager>.instance.UserID))
			{
				m_firebaseUnityDatabase.Call("UpdateChildrenToMainDatabase", "{\"user_id\" : \"" + m_firebaseUserUID + "\"}", XCSingleton<SocialManager>.instance.UserID);
			}
			
			socialLogin.state = 1;
		}
		else if (loadData == "ERR_DATABASE_IS_NOT_VALID")
		{
			socialLogin.err = 1;
		}
		else
		{
			socialLogin.state = 2;
		}
		
		result.Complete (socialLogin);
	}
	
	private IEnumerator ReceivedStageLog(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
	}
	
	/// <summary>
	/// This and the handlers below share one pattern: wait one frame, upload all four sections from
	/// UserDataManager, and reply err 0. The reply is built from local state rather than from the
	/// fields of msg.
	/// </summary>
	private IEnumerator ReceivedStageStart(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.StageStart stageStart = new s2c.StageStart();
		stageStart.err = 0;
		result.Complete (stageStart);
	}
	
	private IEnumerator ReceivedStageClear(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.StageClear stageClear = new s2c.StageClear();
		stageClear.err = 0;
		result.Complete (stageClear);
	}
	
	private IEnumerator ReceivedStageFail(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.StageFail stageFail = new s2c.StageFail();
		stageFail.err = 0;
		result.Complete (stageFail);
	}
	
	private IEnumerator ReceivedStageAllReset(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.StageAllReset stageAllReset = new s2c.StageAllReset();
		stageAllReset.err = 0;
		result.Complete (stageAllReset);
	}
	
	private IEnumerator ReceivedBoosterBuy(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.BoosterBuy boosterBuy = new s2c.BoosterBuy();
		boosterBuy.err = 0;
		result.Complete (boosterBuy);
	}
	
	private IEnumerator ReceivedBoosterUse(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.BoosterUse boosterUse = new s2c.BoosterUse();
		boosterUse.err = 0;
		result.Complete (boosterUse);
	}
	
	private IEnumerator ReceivedStarBoxReceive(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.StarBoxReceive starBoxReceive = new s2c.StarBoxReceive();
		starBoxReceive.err = 0;
		result.Complete (starBoxReceive);
	}
	
	private IEnumerator ReceivedTreasureOpen(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.TreasureOpen treasureOpen = new s2c.TreasureOpen();
		treasureOpen.err = 0;
		result.Complete (treasureOpen);
	}
	
	private IEnumerator ReceivedCashBuy(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.CashBuy cashBuy = new s2c.CashBuy();
		cashBuy.err = 0;
		// Essence is reported as the cash total, cast to int.
		cashBuy.cash_total = (int)XCSingleton<UserDataManager>.instance.UserData.Essence;
		result.Complete (cashBuy);
	}
	
	private IEnumerator ReceivedGoldBuy(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.GoldBuy goldBuy = new s2c.GoldBuy();
		goldBuy.err = 0;
		// Totals come from local UserData after the save, not from the database.
		goldBuy.cash_total = (int)XCSingleton<UserDataManager>.instance.UserData.Essence;
		goldBuy.gold_total = (int)XCSingleton<UserDataManager>.instance.UserData.Gold;
		result.Complete (goldBuy);
	}
	
	private IEnumerator ReceivedPortOpen(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.PortOpen portOpen = new s2c.PortOpen();
		portOpen.err = 0;
		result.Complete (portOpen);
	}
	
	private IEnumerator ReceivedCharacterEquip(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.CharacterEquip characterEquip = new s2c.CharacterEquip();
		characterEquip.err = 0;
		result.Complete (characterEquip);
	}
	
	private IEnumerator ReceivedCharacterLevelUp(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.CharacterLevelUp characterLevel = new s2c.CharacterLevelUp();
		characterLevel.err = 0;
		result.Complete (characterLevel);
	}
	
	private IEnumerator ReceivedCharacterConvert(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		SaveUserData();
		SaveCharacterData();
		SaveBoosterData();
		SaveStageData();
		
		s2c.CharacterConvert characterConvert = new s2c.CharacterConvert();
		characterConvert.err = 0;
		result.Complete (characterConvert);
	}
	
	/// <summary>
	/// Replies err 0 after one frame without writing anything to the database.
	/// </summary>
	private IEnumerator ReceivedRegisterPushId(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		s2c.RegisterPushId registerPushId = new s2c.RegisterPushId();
		registerPushId.err = 0;
		result.Complete (registerPushId);
	}
	
	private IEnumerator ReceivedRegisterCountryCode(ProtoBuf.IExtensible msg, FirebaseResult result)
	{
		yield return null;
		
		s2c.RegisterCountryCode registerCountryCode = new s2c.RegisterCountryCode();
		registerCountryCode.err = 0;
		result.Complete (registerCountryCode);
	}
	
	/// <summary>
	/// Returns immediately with an incomplete result that the caller polls. Returns null for a type
	/// with no registered handler. Handlers run as coroutines on this MonoBehaviour, so disabling
	/// or destroying it stops them, and their results never complete.
	/// </summary>
	public FirebaseResult SendPacket(ProtoBuf.IExtensible msg)
	{
		uint msgID = XCSingleton<NetworkManager>.instance.ProtocolManager.GetMessageID(msg.GetType());
		if (ID_HANDLER_TABLE.ContainsKey(msgID))
		{
			FirebaseResult returnResult = new FirebaseResult();
			StartCoroutine(ID_HANDLER_TABLE[msgID](msg, returnResult));
			return returnResult;
		}
		return null;
	}

	/// <summary>
	/// Each top-level section ("info", "boosters", "characters", "stage") is optional. A missing
	/// section leaves its lists empty and its last-modified time unset, while info is always
	/// allocated. err, country_code and push_id are not set here.
	/// </summary>
	public s2c.Load LoadFromJson(string loadData)
	{
		s2c.Load load = new s2c.Load();
		load.info = new s2c.UserInfo();

		Hashtable root = JsonManager.ReadJsonString(loadData);
		UserData info = new UserData();
		if (root["info"] != null)
		{
			info.ReadFrom(root["info"] as Hashtable);
			load.info.card_mileage = info.CardMileage;
			load.info.equipped_card = info.EquippedCard;
			load.info.essence = info.Essence;
			load.info.gold = info.Gold;
			load.info.heart = info.Heart;
			load.info.last_heart_update_time = info.LastHeartUpdateTime;
			load.info.last_treasure_open_time = info.LastTreasureTime;
			
			load.info_last_modified_time = info.LastModifiedTime;
		}

		if (root["boosters"] != null)
		{
			UserBoosterData boosters = new UserBoosterData();
			boosters.ReadFrom(root["boosters"] as Hashtable);
			foreach (KeyValuePair<int, BoosterInfo> item in boosters.boosterInfos)
			{
				// Entries whose booster id has no data definition are skipped rather than sent.
				if (item.Value.BoosterData == null)
				{
					continue;
				}
				
				s2c.BoosterInfo npcBoosterInfo = new s2c.BoosterInfo();
				npcBoosterInfo.booster_id = item.Value.BoosterData.ID;
				npcBoosterInfo.count = item.Value.Count;
				npcBoosterInfo.last_update_time = item.Value.RemainBoosterTime;
				
				load.boosters.Add(npcBoosterInfo);
			}
			
			load.boosters_last_modified_time = boosters.LastModifiedTime;
		}

		if (root["characters"] != null)
		{
			UserCharacterData characters = new UserCharacterData();
			characters.ReadFrom(root["characters"] as Hashtable);
			foreach (KeyValuePair<int, CharacterCardInfo> item in characters.characterInfos)
			{
				if (item.Value.CharacterData == null)
				{
					continue;
				}
			
				s2c.CharacterInfo npcCharacterInfo = new s2c.CharacterInfo();
				npcCharacterInfo.char_id = item.Value.CharacterData.ID;
				npcCharacterInfo.exp = item.Value.Exp;
				npcCharacterInfo.level = item.Value.Level;
				npcCharacterInfo.num = item.Value.Num;
				
				load.characters.Add(npcCharacterInfo);
			}
			
			load.characters_last_modified_time = characters.LastModifiedTime;
		}

		if (root["stage"] != null)
		{
			StageClearData stages = new StageClearData();
			stages.ReadFrom(root["stage"] as Hashtable);
			foreach (KeyValuePair<int, StageClearInfo> item in stages.stageClearInfos)
			{
				s2c.StageClearInfo stageClearInfo = new s2c.StageClearInfo();
				stageClearInfo.play_count = item.Value.PlayCount;
				stageClearInfo.score = item.Value.Score;
				stageClearInfo.stage_id = item.Value.GameStageData.ID;
				stageClearInfo.star = item.Value.Star;
				load.stages.Add(stageClearInfo);
			}
			
			foreach (KeyValuePair<int, StagePlayInfo> item in stages.stagePlayInfos)
			{
				s2c.StagePlayInfo stagePlayInfo = new s2c.StagePlayInfo();
				stagePlayInfo.play_count = item.Value.PlayCount;
				stagePlayInfo.stage_id = item.Value.GameStageData.ID;
				load.stage_plays.Add(stagePlayInfo);
			}
			
			foreach (KeyValuePair<int, StarBoxInfo> item in stages.starBoxInfos)
			{
				s2c.StarBoxInfo starBoxInfo = new s2c.StarBoxInfo();
				// Booleans are sent as 1 or 0.
				starBoxInfo.received = item.Value.Received == true ? 1 : 0;
				starBoxInfo.starbox_id = item.Value.StarBoxData.ID;
				load.starboxes.Add(starBoxInfo);
			}
			
			foreach (KeyValuePair<int, PortInfo> item in stages.portInfos)
			{
				s2c.PortInfo portInfo = new s2c.PortInfo();
				portInfo.passed = item.Value.Passed == true ? 1 : 0;
				portInfo.port_id = item.Value.PortData.ID;
				load.ports.Add (portInfo);
			}
			
			load.stage_last_modified_time = stages.LastModifiedTime;
		}

		return load;
	}

	/// <summary>
	/// Each Save method overwrites one section of the per-user database with the local
	/// UserDataManager state. The four keys it uses are the ones LoadFromJson reads back.
	/// </summary>
	public void SaveUserData()
	{
		UserData userData = XCSingleton<UserDataManager>.instance.UserData;

		String userDataJson = userData.WriteToJson();
		m_firebaseUnityDatabase.Call("UpdateChildrenToMyDatabase", userDataJson, "info");
	}
	
	public void SaveCharacterData()
	{
		UserCharacterData characterData = XCSingleton<UserDataManager>.instance.CharacterCard;
		
		String characterDataJson = characterData.WriteToJson();
		m_firebaseUnityDatabase.Call("UpdateChildrenToMyDatabase", characterDataJson, "characters");
	}
	
	public void SaveBoosterData()
	{
		UserBoosterData boosterData = XCSingleton<UserDataManager>.instance.Booster;
		
		String boosterDataJson = boosterData.WriteToJson();
		m_firebaseUnityDatabase.Call("UpdateChildrenToMyDatabase", boosterDataJson, "boosters");
	}
	
	public void SaveStageData()
	{
		StageClearData stageData = XCSingleton<UserDataManager>.instance.StageClearData;
		
		String stageDataJson = stageData.WriteToJson();
		m_firebaseUnityDatabase.Call("UpdateChildrenToMyDatabase", stageDataJson, "stage");
	}
}
