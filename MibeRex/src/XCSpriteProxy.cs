using UnityEngine;

/// <summary>
/// Points at the sprite renderer of an effect prefab, so code can set the sprite it shows.
/// </summary>
public class XCSpriteProxy : MonoBehaviour
{
	public SpriteRenderer mainSprite;
}
