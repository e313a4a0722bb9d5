/*
 * Provides lookups filled from inspector-set lists. SpriteManager builds a name-to-sprite
 * dictionary in Awake for GetBlockSprite. TimeManager exposes the local clock as a DateTime, as a
 * Unix timestamp, and as a time shifted back by the treasure-open seconds.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Sprite 전역 정보
/// </summary>
public class SpriteManager : XCSingleton<SpriteManager>
{
	public List<SpriteFileInfo> m_blockSprites = new List<SpriteFileInfo>();
    private Dictionary<string, Sprite> m_blockSpritesDic = new Dictionary<string, Sprite>();
    public string blockSpritePath = "Assets/Project Assets/Sprites/";
	
	/// <summary>
	/// Returns null for unknown names and before Awake has filled the dictionary.
	/// </summary>
	public Sprite GetBlockSprite(string name)
    {
		Sprite sprite = null;
        if (m_blockSpritesDic.TryGetValue(name, out sprite))
        {
            return sprite;
        }
		
		return null;
	}

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < m_blockSprites.Count; i++ )
        {
            if (m_blockSprites[i] == null)
                continue;

            // Null entries are skipped, and the first entry for a given name wins.
            if (m_blockSpritesDic.ContainsKey(m_blockSprites[i].spriteFileName) == false)
            {
                m_blockSpritesDic.Add(m_blockSprites[i].spriteFileName, m_blockSprites[i].sprite);
            }
        }
    }
}

[Serializable]
public class SpriteFileInfo
{
    public string spriteFileName;
    public Sprite sprite;

    public SpriteFileInfo(string fileName, Sprite spr)
	{
        spriteFileName = fileName;
        sprite = spr;
	}
}

public class TimeManager : XCSingletonSeamless<TimeManager>
{
    public DateTime CurTime
    {
        get { return DateTime.Now; }
    }

    public DateTime InitTime
    {
        get
        {
            // Example: if TreasureOpenSeconds is 3600, InitTime is one hour before the current
            // local time.
            return CurTime.AddSeconds(-DataManager.instance.Common.TreasureOpenSeconds);
        }
    }

    /// <summary>
    /// unix time
    /// </summary>
    public long CurUnixTime
    {
        get { return TimeUtil.DateTimeToUnixTimeStamp(CurTime); }
    }
}
