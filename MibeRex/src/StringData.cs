/*
 * Holds localized text for one language, read from a JSON root array in which each row has a key
 * under n and one text per language code. The constants are keys for Get. Text is stored under the
 * hash of its key. Get logs and returns an empty string for a null or unknown key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StringData
{
    /// <summary>
    /// Keys for Get; each must match an n value in the string table or Get logs an error.
    /// </summary>
    public const string SOCIAL_SEND_HEART_TITLE = "social_send_heart_title";
    public const string SOCIAL_SEND_HEART_MESSAGE = "social_send_heart_message";
    public const string SOCIAL_REQUEST_HEART_TITLE = "social_request_heart_title";
    public const string SOCIAL_REQUEST_HEART_MESSAGE = "social_request_heart_message";
    public const string MESSAGE_SEND_HEART = "message_send_heart";
    public const string MESSAGE_REQUEST_HEART = "message_request_heart";
    public const string UI_COMMON_CANCEL = "ui_common_cancel";
    public const string UI_COMMON_BUY = "ui_common_buy";
    public const string UI_MESSAGE_RECEIVE = "ui_message_receive";
    public const string UI_MESSAGE_SEND = "ui_message_send";
    public const string UI_CONNECT_SOCIAL_DESCRIPTION = "ui_connect_social_description";
    public const string UI_INVITE_FRIENDS_DESCRIPTION = "ui_invite_friends_description";
    public const string UI_CONNECT = "ui_connect";
    public const string UI_INVITE = "ui_invite";
    public const string UI_SEND_HEART = "ui_send_heart";
    public const string UI_REQUEST_HEART = "ui_request_heart";
    public const string UI_HEART_EMPTY_TITLE = "ui_heart_empty_title";
    public const string UI_HEART_REQUEST_TITLE = "ui_heart_request_title";
    public const string UI_HEART_EMPTY_DESCRIPTION = "ui_heart_empty_description";
    public const string UI_HEART_REQUEST_DESCRIPTION = "ui_heart_request_description";
    public const string UI_HEART_FULL = "ui_heart_full";
    public const string UI_NPC_BOOSTER_LOCK_STAGE_CLEAR = "ui_npc_booster_lock_stage_clear";
    public const string UI_NPC_BOOSTER_READY = "ui_npc_booster_ready";
    public const string UI_NPC_BOOSTER_MAX = "ui_npc_booster_max";
    public const string UI_NPC_BOOSTER_DONE = "ui_npc_booster_done";
    public const string UI_STAGE_BONUS_LEFT = "ui_stage_bonus_left";
    public const string UI_TREASURE_OPEN = "ui_treasure_open";
    public const string UI_YESORNO_BUY_TITLE = "ui_yesorno_buy_title";
    public const string UI_YESORNO_BUY_ASK = "ui_yesorno_buy_ask";

    /// <summary>
    /// Maps the hash code of each key to its text in the language chosen at construction.
    /// </summary>
    private Dictionary<int, string> m_data   = new Dictionary<int, string>();

    /// <summary>
    /// languageCode picks which column of every row is read, and rows in other languages are
    /// ignored.
    /// </summary>
    public StringData(Hashtable jsonHash, string languageCode)
    {
        ArrayList root = jsonHash["root"] as ArrayList;

        foreach (Hashtable hash in root)
        {
            string name = hash["n"] as string;
            // A row with no text for this language, or with a non-string value there, gives null
            // here.
            string wordString = hash[languageCode] as string;

            try
            {
                // Missing text is stored as an empty string, so the key still resolves rather than
                // being reported as missing.
                if(string.IsNullOrEmpty(wordString))
                {
                    wordString = string.Empty;
                }
                
                // A repeated key throws and is logged, so the first text for a key is kept. A row
                // without n throws and is logged too.
                m_data.Add(name.GetHashCode(), wordString);
            }
            catch (Exception e)
            {
				Debug.LogError("String_" + languageCode + " Error : " + name + "\n" + e.ToString());
            }
        }
    }

    public string Get(string internalName)
    {
        // A null key is logged as a warning and an unknown key below as an error; both return an
        // empty string.
        if (internalName == null)
        {
            Debug.LogWarning("String Missing : internalName is null");
            return string.Empty;
        }

        string result;

        // The lookup hashes the key the same way the constructor did when storing rows.
        if(m_data.TryGetValue(internalName.GetHashCode(), out result))
        {
            return result;
        }

		Debug.LogError("String Missing : " + internalName);
        return string.Empty;
    }
}
