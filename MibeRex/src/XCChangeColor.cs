using UnityEngine;

/// <summary>
/// Tints an effect: every sprite renderer under it takes the given colour.
/// </summary>
public class XCChangeColor : MonoBehaviour
{
	public void ChangeColor(Color color)
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
			renderers[i].color = color;
	}
}
