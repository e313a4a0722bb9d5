/*
 * A static facade over Unity PlayerPrefs that holds device-local settings, account and session
 * values, timestamps and a list of characters marked as new. Each property reads its key with a
 * fallback default and writes straight back to PlayerPrefs. Values PlayerPrefs cannot hold
 * directly are encoded: longs and DateTime ticks as decimal strings, and booleans as 0/1 integers
 * or "true"/"false" text. The character-card list is the only state cached in memory.
 * ClearAllNetworkData removes the account-related subset of keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsData
{
	public const string HEART_REQUEST_FRIEND_TIME = "HEART_REQUEST_FRIEND_TIME";
	public const string HEART_REQUEST_AD_TIME = "HEART_REQUEST_AD_TIME";
    public const string TREASURE_OPEN_AD_TIME = "TREASURE_OPEN_AD_TIME";

	/// <summary>
	/// Longs are stored as strings because PlayerPrefs has no long type. A missing or unparsable
	/// value reads as 0.
	/// </summary>
	public static long HeartRequestFriendTime
	{
		get
		{
			long ret;
			if (!long.TryParse(PlayerPrefs.GetString (HEART_REQUEST_FRIEND_TIME, "0"), out ret))
			{
				ret = 0;
			}
			return ret;
		}
		set
		{
			PlayerPrefs.SetString (HEART_REQUEST_FRIEND_TIME, value.ToString());
		}
	}

	public static long HeartRequestAdTime
	{
		get
		{
			long ret;
			if (!long.TryParse(PlayerPrefs.GetString (HEART_REQUEST_AD_TIME, "0"), out ret))
			{
				ret = 0;
			}
			return ret;
		}
		set
		{
			PlayerPrefs.SetString (HEART_REQUEST_AD_TIME, value.ToString());
		}
	}

    public static long TreasureOpenAdTime
    {
        get
        {
            long ret;
            if (!long.TryParse(PlayerPrefs.GetString(TREASURE_OPEN_AD_TIME, "0"), out ret))
            {
                ret = 0;
            }
            return ret;
        }
        set
        {
            PlayerPrefs.SetString(TREASURE_OPEN_AD_TIME, value.ToString());
        }
    }



////////////////////////////////////////////////////////////////////////
	public const string VELROVO_UUID = "VELROVO_UUID";
	
	public const string ACCOUNT_NAME = "ACCOUNT_NAME";
	public const string SESSION_KEY = "SESSION_KEY";
	public const string SESSION_EXPIRE_TIME = "SESSION_EXPIRE_TIME";
    public const string SAVE_DATA_FIREBASE_ACCOUNT_ID = "SAVE_DATA_FIREBASE_ACCOUNT_ID";
	
	public const string IOS_FACEBOOK_ENABLED = "IOSFacebookEnabled";
	
	/// <summary>
	/// The first read generates and stores the ID. A GUID without dashes is 32 hex characters, and
	/// Random.Range with int arguments excludes its maximum, so the start index is 0 to 19 and the
	/// 12-character window always fits. Later reads return the stored value.
	/// </summary>
	public static string VelrovoUUID
	{
		get
		{
			string ret = PlayerPrefs.GetString (VELROVO_UUID, string.Empty);
		
			if (string.IsNullOrEmpty(ret))
            {
				ret = Guid.NewGuid ().ToString ();
				ret = ret.Replace ("-", string.Empty);
				ret = ret.Substring(UnityEngine.Random.Range(0, ret.Length-12), 12);
				PlayerPrefs.SetString (VELROVO_UUID, ret);
			}
			return ret;
		}
	}

	public static string AccountName
	{
		get
		{
			return PlayerPrefs.GetString (ACCOUNT_NAME, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString (ACCOUNT_NAME, value);
		}
	}

	public static string SessionKey
	{
		get
		{
			return PlayerPrefs.GetString (SESSION_KEY, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString (SESSION_KEY, value);
		}
	}
	
	/// <summary>
	/// Parsed like HeartRequestFriendTime, so a missing or unparsable value reads as 0.
	/// </summary>
	public static long SessionExpireTime
	{
		get
		{
			long ret;
			if (!long.TryParse(PlayerPrefs.GetString (SESSION_EXPIRE_TIME, "0"), out ret))
			{
				ret = 0;
			}
			return ret;
		}
		set
		{
			PlayerPrefs.SetString (SESSION_EXPIRE_TIME, value.ToString());
		}
	}

    public static string SaveDataFirebaseAccountID
    {
        get
        {
            return PlayerPrefs.GetString(SAVE_DATA_FIREBASE_ACCOUNT_ID, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(SAVE_DATA_FIREBASE_ACCOUNT_ID, value);
        }
    }

	/// <summary>
	/// Removes the account, session, push and per-player UI keys. The device ID, sound and consent
	/// flags and the request timestamps are left in place.
	/// </summary>
	public static void ClearAllNetworkData()
	{
		PlayerPrefs.DeleteKey(ACCOUNT_NAME);
		PlayerPrefs.DeleteKey(SESSION_KEY);
		PlayerPrefs.DeleteKey(SESSION_EXPIRE_TIME);
	    PlayerPrefs.DeleteKey(SAVE_DATA_FIREBASE_ACCOUNT_ID);    
		PlayerPrefs.DeleteKey(PUSH_UUID);
        PlayerPrefs.DeleteKey(GAME_START_EFFECT);
        PlayerPrefs.DeleteKey(CHARACTER_CARD_NEW);
	}

	/// <summary>
	/// Ignores stored data: the getter always returns true and the setter discards its value.
	/// </summary>
	public static bool IOSFacebookEnabled
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

    public const string PUSH_UUID = "PushUUID";

    /// <summary>
    /// When nothing is stored, each read returns a newly generated GUID without saving it. The
    /// value stays the same across reads only after the setter has run.
    /// </summary>
    public static string PushUUID
    {
        get
        {
            return PlayerPrefs.GetString(PUSH_UUID, Guid.NewGuid().ToString());
        }
        set
        {
            PlayerPrefs.SetString(PUSH_UUID, value);
        }
    }
    
    public const string GAME_START_EFFECT = "GameStartEffect";
    /// <summary>
    /// Only a stored 1 reads as true, and any other integer reads as false. The 0/1 flags below use
    /// the same rule.
    /// </summary>
    public static bool IsFinishedGameStartEffect
    {
        get
        {
            return PlayerPrefs.GetInt(GAME_START_EFFECT, 0) == 1 ? true : false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(GAME_START_EFFECT, 1);
            }
            else
            {
                PlayerPrefs.SetInt(GAME_START_EFFECT, 0);
            }
        }
    }

	public const string DEVICE_LANGUAGE = "device_language";

	public static string DeviceLanguage
	{
		get
		{
			return PlayerPrefs.GetString (DEVICE_LANGUAGE, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString (DEVICE_LANGUAGE, value);
		}
	}
	
	public const string APP_REVIEW_COMPLETE = "app_review_complete";
	public static bool IsAppReviewComplete
	{
		get
		{
			return PlayerPrefs.GetInt(APP_REVIEW_COMPLETE, 0) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt (APP_REVIEW_COMPLETE, 1);
			}
			else
			{
				PlayerPrefs.SetInt (APP_REVIEW_COMPLETE, 0);
			}
		}
	}

	public const string PUSH_NOTIFICATION_ENABLED = "push_notification_enabled";
	/// <summary>
	/// Defaults to 1, so notifications count as enabled until they are turned off. BGM and VFX use
	/// the same default.
	/// </summary>
	public static bool IsPushNotificationEnabled
	{
		get
		{
			return PlayerPrefs.GetInt(PUSH_NOTIFICATION_ENABLED, 1) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt (PUSH_NOTIFICATION_ENABLED, 1);
			}
			else
			{
				PlayerPrefs.SetInt (PUSH_NOTIFICATION_ENABLED, 0);
			}
		}
	}

	public const string TERMS_OF_SERVICE = "terms_of_service";
	public static bool IsTermsOfServicesComplete
	{
		get
		{
			return PlayerPrefs.GetInt(TERMS_OF_SERVICE, 0) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt (TERMS_OF_SERVICE, 1);
			}
			else
			{
				PlayerPrefs.SetInt (TERMS_OF_SERVICE, 0);
			}
		}
	}

	public const string IS_ICLOUD_WARNING_AVAILABLE = "is_icloud_warning_available";
	/// <summary>
	/// Stored as the text "true" or "false", with "true" as the default. Any other stored text
	/// reads as false.
	/// </summary>
	public static bool IsiCloudWarningAvailable
	{
		get
		{
			return PlayerPrefs.GetString(IS_ICLOUD_WARNING_AVAILABLE, "true").Equals("true") ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetString (IS_ICLOUD_WARNING_AVAILABLE, "true");
			}
			else
			{
				PlayerPrefs.SetString (IS_ICLOUD_WARNING_AVAILABLE, "false");
			}
		}
	}

	//처음 실행 구별
	public const string IS_FIRST_START = "is_first_start";
	public static bool IsFirstStart
	{
		get
		{
			return PlayerPrefs.GetString(IS_FIRST_START, "true").Equals("true") ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetString (IS_FIRST_START, "true");
			}
			else
			{
				PlayerPrefs.SetString (IS_FIRST_START, "false");
			}
		}
	}

	//BGM
	public const string BGM_ON = "IsBGMOn";
	public static bool IsBGMOn
	{
		get
		{
			return PlayerPrefs.GetInt(BGM_ON, 1) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt (BGM_ON, 1);
			}
			else
			{
				PlayerPrefs.SetInt (BGM_ON, 0);
			}
		}
	}
	//VFX
	public const string VFX_ON = "IsVFXOn";
	public static bool IsVFXOn
	{
		get
		{
			return PlayerPrefs.GetInt(VFX_ON, 1) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt (VFX_ON, 1);
			}
			else
			{
				PlayerPrefs.SetInt (VFX_ON, 0);
			}
		}
	}
	//GoogleLogin
	public const string GOOGLE_LOGGINED = "IsGoogleLoggedIn";
	public static bool IsGoogleLoggedIn
	{
		get
		{
			return PlayerPrefs.GetInt(GOOGLE_LOGGINED, 0) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt (GOOGLE_LOGGINED, 1);
			}
			else
			{
				PlayerPrefs.SetInt (GOOGLE_LOGGINED, 0);
			}
		}
	}
	
	//Firebase
	public const string CONNECTED_TO_FIREBASE = "connected_to_firebase";
	public static bool IsConnectedToFirebase
	{
		get
		{
			return PlayerPrefs.GetInt(CONNECTED_TO_FIREBASE, 0) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt (CONNECTED_TO_FIREBASE, 1);
			}
			else
			{
				PlayerPrefs.SetInt (CONNECTED_TO_FIREBASE, 0);
			}
		}
	}

    public const string OFFLINE_SAVED_DATE = "offline_saved_date";
    public static string OfflineSavedDate
    {
        get
        {
            return PlayerPrefs.GetString(OFFLINE_SAVED_DATE, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(OFFLINE_SAVED_DATE, value);
        }
    }

    public const string SEND_HEART_WINDOW = "send_heart_window";
    /// <summary>
    /// Stores DateTime.Ticks as text, and the default "0" gives DateTime.MinValue. Unlike the long
    /// properties above, a non-numeric value makes Convert.ToInt64 throw. The DateTimeKind is not
    /// stored, so values read back have Unspecified kind.
    /// </summary>
    public static DateTime SendHeartWindowTime
    {
        get
        {
            string tickString = PlayerPrefs.GetString(SEND_HEART_WINDOW, "0");
            long tickValue = Convert.ToInt64(tickString);
            return new DateTime(tickValue);
        }
        set
        {
            PlayerPrefs.SetString(SEND_HEART_WINDOW, value.Ticks.ToString());
        }
    }

    public const string INVITE_FRIENDS_WINDOW = "invite_friends_window";
    public static DateTime InviteFriendsWindowTime
    {
        get
        {
            string tickString = PlayerPrefs.GetString(INVITE_FRIENDS_WINDOW, "0");
            long tickValue = Convert.ToInt64(tickString);
            return new DateTime(tickValue);
        }
        set
        {
            PlayerPrefs.SetString(INVITE_FRIENDS_WINDOW, value.Ticks.ToString());
        }
    }

    public const string CHARACTER_CARD_NEW = "character_card_new";
    /// <summary>
    /// In-memory list of character names marked as new, shared by the methods below. It stays null
    /// until the first load.
    /// </summary>
    public static List<string> s_characterNewInfo = null;
    /// <summary>
    /// Example: a list holding a and b is written as "a|b". A name that contains a pipe would split
    /// into two entries on the next load.
    /// </summary>
    public static void SaveCharacterCardNewInfo()
    {
        LoadCharacterCardNewInfo();

        string saveString = string.Empty;
        for (int i = 0; i < s_characterNewInfo.Count; ++i)
        {
            saveString += s_characterNewInfo[i];
            if (i != s_characterNewInfo.Count - 1)
            {
                saveString += "|";
            }
        }
        PlayerPrefs.SetString(CHARACTER_CARD_NEW, saveString);
    }

    /// <summary>
    /// Reads storage only while the list is null, so later calls keep the in-memory list even if
    /// the stored string changes. An empty string loads as an empty list rather than as one empty
    /// name.
    /// </summary>
    public static void LoadCharacterCardNewInfo()
    {
        if (s_characterNewInfo == null)
        {
            s_characterNewInfo = new List<string>();

            string saveString = PlayerPrefs.GetString(CHARACTER_CARD_NEW, string.Empty);
            if (!string.IsNullOrEmpty(saveString))
            {
                string[] nameList = saveString.Split('|');
                s_characterNewInfo.AddRange(nameList);
            }
        }
    }

    /// <summary>
    /// Changes only the in-memory list, so SaveCharacterCardNewInfo must be called to persist the
    /// change. Adding skips a name already present, and removing deletes every copy.
    /// </summary>
    public static void SetCharacterCardNewInfo(string characterName, bool isNew)
    {
        LoadCharacterCardNewInfo();
        if (isNew)
        {
            if (s_characterNewInfo.Exists(x => x == characterName) == false)
            {
                s_characterNewInfo.Add(characterName);
            }
        }
        else
        {
            s_characterNewInfo.RemoveAll(x => x == characterName);
        }
    }

    public static bool GetCharacterCardNewInfo(string characterName)
    {
        LoadCharacterCardNewInfo();
        return s_characterNewInfo.Exists(x => x == characterName);
    }

    public static bool IsExistNewCharacterCard()
    {
        LoadCharacterCardNewInfo();
        return s_characterNewInfo.Count > 0;
    }
}
