using System.Collections;

/// <summary>
/// Reads a JSON object into a Hashtable (see MiniJSON); invalid text or a root that is not an
/// object gives null.
/// </summary>
public static class JsonManager
{
    public static Hashtable ReadJsonString(string json)
    {
        return MiniJSON.JsonDecode(json) as Hashtable;
    }
}
