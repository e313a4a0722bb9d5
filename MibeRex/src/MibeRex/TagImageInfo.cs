using UnityEngine;

namespace MibeRex
{
	/// <summary>
	/// A sprite found by its tag name; filled in the inspector.
	/// </summary>
	[System.Serializable]
	public class TagImageInfo
	{
		public string tag;
		public Sprite sprite;
	}
}
