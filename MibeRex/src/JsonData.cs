/*
 * Loads a text asset from the MibeRex/JsonData resources folder and returns its text.
 */
using UnityEngine;

public class JsonData
{
    public JsonData() { }

	public static string GetJsonText(string textName)
	{
		TextAsset loadedText = Resources.Load<TextAsset>("MibeRex/JsonData/" + textName);
		return loadedText.ToString();
	}
}
