/*
 * Holds the account name and the current session key with its expiry tick count. It persists both
 * to PlayerPrefsData and restores them in Awake. SetSession moves the outgoing key into
 * CachedSessionKey, so one previous key stays readable.
 */
using UnityEngine;

public class SessionManager : XCSingletonSeamless<SessionManager>
{
    private string m_accountName;
    public static bool isInitialized = false;

    public string AccountName
    {
        get
        {
            // Falls back to the device's unique identifier until an account name is set or loaded.
            if (string.IsNullOrEmpty(m_accountName))
            {
                return SystemInfo.deviceUniqueIdentifier;
            }

            return m_accountName;
        }
    }
    public void SetAccountName(string accountName)
    {
        m_accountName = accountName;
        SaveAccountName();
    }
    void SaveAccountName()
    {
        PlayerPrefsData.AccountName = m_accountName;
    }
    void LoadAccountName()
    {
        m_accountName = PlayerPrefsData.AccountName;
    }

    private string m_cachedSessionKey;
    public string CachedSessionKey
    {
        get
        {
            return m_cachedSessionKey; 
        }
        set
        {
            m_cachedSessionKey = value; 
        }
    }

    private string m_sessionKey;
    public string SessionKey
    {
        get { return m_sessionKey; }
    }

    private long m_expireTime;
    public long ExpireTime
    {
        get { return m_expireTime; }
    }

    /// <summary>
    /// An identical key is ignored, leaving the expiry and the cached key unchanged. Otherwise the
    /// previous key becomes the cached one and the new values are persisted.
    /// </summary>
    public void SetSession(string key, long expireTime)
    {
        if (key == m_sessionKey)
            return;

        isInitialized = true;
        m_cachedSessionKey = m_sessionKey;
        m_sessionKey = key;
        m_expireTime = expireTime;
        SaveSessionKey();
    }
    void SaveSessionKey()
    {
        PlayerPrefsData.SessionKey = m_sessionKey;
        PlayerPrefsData.SessionExpireTime = m_expireTime;
    }
    void LoadSessionKey()
    {
        m_sessionKey = PlayerPrefsData.SessionKey;
        m_expireTime = PlayerPrefsData.SessionExpireTime;
    }
    /// <summary>
    /// Clears through SetSession, which persists the cleared values, then also empties the cached
    /// key and resets isInitialized.
    /// </summary>
    public void ClearSessionKey()
    {
        SetSession(string.Empty, 0);
        m_cachedSessionKey = string.Empty;
        isInitialized = false;
    }

    protected override void Awake()
    {
        base.Awake();
        // Restores the account name, then the session key and expiry, from PlayerPrefsData.
        LoadAccountName();
        LoadSessionKey();
    }
}
