/*
 * Serializable holder of a named state and its sprite list, which starts empty.
 */
namespace MibeRex
{
	using System.Collections.Generic;
	using UnityEngine;

	[System.Serializable]
	public class StateSpriteInfo
	{
		public string 				stateName;
		public List<Sprite> 		spritePerHP;
		
		public StateSpriteInfo(string name)
		{
			stateName = name;
			spritePerHP = new List<Sprite>();
		}
	}
}
