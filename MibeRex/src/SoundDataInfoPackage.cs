using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The sound data file: {"root":[{"SoundName","IsLoop","Volume","Pitch","SoundMax"}, ...]}.
/// Missing values give no loop, volume 1, pitch 1 and no limit; a null table gives no entries.
/// </summary>
public class SoundDataInfoPackage
{
    public List<SoundDataInfo> SoundDataInfoes = new List<SoundDataInfo>();

    public SoundDataInfoPackage(Hashtable table)
    {
        ArrayList list = table != null ? table["root"] as ArrayList : null;
        if (list == null)
            return;

        foreach (Hashtable t in list)
        {
            SoundDataInfoes.Add(new SoundDataInfo(
                t["SoundName"] as string,
                t["IsLoop"] is bool ? (bool)t["IsLoop"] : ParseUtil.ConvertInt(t["IsLoop"]) != 0,
                ParseUtil.ConvertFloat(t["Volume"], 1f),
                ParseUtil.ConvertFloat(t["Pitch"], 1f),
                ParseUtil.ConvertInt(t["SoundMax"])));
        }
    }
}
