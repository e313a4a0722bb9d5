using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	/// <summary>
	/// The frames of one block animation, in spreadsheet order.
	/// </summary>
	[System.Serializable]
	public class SpriteAnimationInfo
	{
		public List<Sprite> sprites = new List<Sprite>();
	}
}
