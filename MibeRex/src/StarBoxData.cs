/*
 * Holds one star box read from a JSON table: its ID, internal name, theme name, required star
 * count and reward. The theme's data is looked up lazily through DataManager by ThemeName.
 */
using UnityEngine;
using System.Collections;

public class StarBoxData
{
	protected GameThemeData m_themeData = null;
    
    public StarBoxData(Hashtable boxTable)
    {
        ID              = ParseUtil.ConvertInt(boxTable["ID"], 0);
        InternalName    = boxTable["InternalName"] as string;
        ThemeName       = boxTable["ThemeName"] as string;
        NeedStar        = ParseUtil.ConvertInt(boxTable["NeedStar"], 0);
        Reward          = new RewardData(boxTable["Reward"] as Hashtable);
    }

    public int ID { get; private set; }
    public string InternalName { get; private set; }
    public string ThemeName { get; private set; }
    public int NeedStar { get; private set; }
	/// <summary>
	/// The theme is resolved on first access and then cached. If the lookup returns null, it is
	/// tried again on the next access, because the cache test is a null check.
	/// </summary>
	public GameThemeData ThemeData
	{
		get
		{
			if(m_themeData == null)
			{
				m_themeData = DataManager.instance.GameTheme.GetThemeData(ThemeName);
			}

			return m_themeData;
		}
	}
    public RewardData Reward { get; private set; }
}
