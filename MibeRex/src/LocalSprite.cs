using UnityEngine;

/// <summary>
/// The sprite shown for one language code; filled in the inspector.
/// </summary>
[System.Serializable]
public class LocalSprite
{
    public string languageCode;
    public Sprite sprite;
}
