/*
 * ScriptableObject asset holding a list of animations, each with a name, a tag and its sprite
 * frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteData : ScriptableObject
{
    public List<SpriteDataItem> spriteDataItems = new List<SpriteDataItem>();
}

/// <summary>
/// Serializable so Unity can store these items inside the SpriteData asset's list.
/// </summary>
[System.Serializable]
public class SpriteDataItem
{
    public string animationName = string.Empty;
    public string animationTag = string.Empty;
    public List<Sprite> animationSprites = new List<Sprite>();      //SpriteList
}
