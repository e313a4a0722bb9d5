/*
 * Holds one stage's client row: a trimmed boss ID, achievement key and open-effect type, plus a
 * list of effect parameters and a list of float durations, both split from comma-separated cells.
 * Values come back as text by index 0 to 4 or by column name, with lists joined by commas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Client side of a stage, one row per stage InternalName: its boss, achievement and how the map opens it.
	/// </summary>
	[System.Serializable]
	public class ClientStageDataRow : IGoogle2uRow
	{
		public string _BossID;
		public string _PGSAchievekey;
		public string _StageOpenEffectType;
		public List<string> _StageOpenEffectParam = new List<string>();
		public List<float> _StageOpenEffectDurationParam = new List<float>();
		
		public ClientStageDataRow(string __ID, 
			string 	__BossID, 
			string 	__PGSAchievekey, 
			string 	__StageOpenEffectType, 
			string 	__StageOpenEffectParam, 
			string 	__StageOpenEffectDurationParam
			)
		{
			_BossID = __BossID.Trim();
			_PGSAchievekey = __PGSAchievekey.Trim();
			_StageOpenEffectType = __StageOpenEffectType.Trim();
			// Empty pieces are dropped before trimming, so "a,,b" gives [a, b], but "a, ,b" keeps
			// an empty middle entry.
			string[] _StageOpenEffectParam_values = __StageOpenEffectParam.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int ii = 0; ii < _StageOpenEffectParam_values.Length; ii++)
			{
				_StageOpenEffectParam.Add(_StageOpenEffectParam_values[ii].Trim());
			}
			// Pieces are not trimmed here, but NumberStyles.Any allows surrounding spaces, so
			// "0.5, 1" gives [0.5, 1].
			string[] _StageOpenEffectDurationParam_values = __StageOpenEffectDurationParam.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int ii = 0; ii < _StageOpenEffectDurationParam_values.Length; ii++)
			{
				float _StageOpenEffectDurationParam_tryParseValue;
				// A duration that fails to parse is logged and skipped, so "1.5,x,2" gives [1.5,
				// 2] and every later entry moves up one place relative to the parameter list.
				if (float.TryParse(_StageOpenEffectDurationParam_values[ii], NumberStyles.Any, CultureInfo.InvariantCulture, out _StageOpenEffectDurationParam_tryParseValue))
					_StageOpenEffectDurationParam.Add(_StageOpenEffectDurationParam_tryParseValue);
				else
					Debug.LogError("Failed To Convert _StageOpenEffectDurationParam string: " + _StageOpenEffectDurationParam_values[ii] + " to float");
			}
		}

		public int Length
		{
			get { return 5; }
		}
		
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		public string GetStringDataByIndex(int index)
		{
			string _value = string.Empty;
			// Indices follow the column order after ID; any other index gives empty text.
			switch(index)
			{
			case 0 :
				_value = _BossID.ToString();
				break;
			case 1 :
				_value = _PGSAchievekey.ToString();
				break;
			case 2 :
				_value = _StageOpenEffectType.ToString();
				break;
			case 3 :
				_value = string.Join(",", _StageOpenEffectParam.ToArray());
				break;
			case 4 :
				// Rejoins only the parsed values, so a skipped duration is missing from this text
				// too.
				_value = string.Join(",", _StageOpenEffectDurationParam.ToArray());
				break;
			}
			return _value;
		}

		public string GetStringData(string colID)
		{
			string _value = string.Empty;
			switch(colID)
			{
			case "BossID" :
				_value = _BossID.ToString();
				break;
			case "PGSAchievekey" :
				_value = _PGSAchievekey.ToString();
				break;
			case "StageOpenEffectType" :
				_value = _StageOpenEffectType.ToString();
				break;
			case "StageOpenEffectParam" :
				_value = string.Join(",", _StageOpenEffectParam.ToArray());
				break;
			case "StageOpenEffectDurationParam" :
				_value = string.Join(",", _StageOpenEffectDurationParam.ToArray());
				break;
			}
			return _value;
		}
	}
}
