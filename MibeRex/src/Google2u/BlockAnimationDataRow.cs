/*
 * Holds one row of block animation data, built from four column strings: two trimmed text fields,
 * an integer HP state and a comma-separated list of sprite names. Cells can be read back as
 * strings by position 0 to 3, matching Length, or by column name. The sprite list is rejoined with
 * commas, and an unknown index or name gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Google2u;

namespace Google2u
{
	/// <summary>
	/// Block animation.
	/// </summary>
	[System.Serializable]
	public class BlockAnimationDataRow : IGoogle2uRow
	{
		public string _BlockData;
		public string _AnimationStateName;
		public int _BlockHPState;
		public List<string> _SpriteNames = new List<string>();
		
		/// <summary>
		/// The __ID argument is accepted but not stored.
		/// </summary>
		public BlockAnimationDataRow(string __ID, 
			string 	__BlockData, 
			string 	__AnimationStateName, 
			string 	__BlockHPState, 
			string 	__SpriteNames
			)
		{
			_BlockData = __BlockData.Trim();
			_AnimationStateName = __AnimationStateName.Trim();
			int _BlockHPState_tryParseValue;
			// Parsing uses the invariant culture. If it fails, the error is logged and
			// _BlockHPState keeps its default of 0.
			if (int.TryParse(__BlockHPState, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out _BlockHPState_tryParseValue))
			{
				_BlockHPState = _BlockHPState_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _BlockHPState string: " + __BlockHPState + " to int");
			}
			// Empty entries are dropped before trimming, so "a,,b" gives two names, but "a, ,b"
			// keeps a whitespace-only entry that trims to "".
			string[] _SpriteNames_values = __SpriteNames.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int ii = 0; ii < _SpriteNames_values.Length; ii++)
			{
				_SpriteNames.Add(_SpriteNames_values[ii].Trim());
			}
		}

		public int Length
		{
			get { return 4; }
		}
		
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		public string GetStringDataByIndex(int index)
		{
			string _value = string.Empty;
			switch(index)
			{
			case 0 :
				_value = _BlockData.ToString();
				break;
			case 1 :
				_value = _AnimationStateName.ToString();
				break;
			case 2 :
				_value = _BlockHPState.ToString();
				break;
			case 3 :
				// The names are joined without spaces, so an input of "a, b" reads back as "a,b".
				_value = string.Join(",", _SpriteNames.ToArray());
				break;
			}
			return _value;
		}

		public string GetStringData(string colID)
		{
			string _value = string.Empty;
			switch(colID)
			{
			case "BlockData" :
				_value = _BlockData.ToString();
				break;
			case "AnimationStateName" :
				_value = _AnimationStateName.ToString();
				break;
			case "BlockHPState" :
				_value = _BlockHPState.ToString();
				break;
			case "SpriteNames" :
				_value = string.Join(",", _SpriteNames.ToArray());
				break;
			}
			return _value;
		}

		public override string ToString()
		{
			string _string = string.Empty;
			_string += "{BlockData : " + _BlockData.ToString() + "} ";
			_string += "{AnimationStateName : " + _AnimationStateName.ToString() + "} ";
			_string += "{BlockHPState : " + _BlockHPState.ToString() + "} ";
			_string += "{SpriteNames : " + string.Join(",", _SpriteNames.ToArray()) + "} ";
			return _string;
		}
	}
}
