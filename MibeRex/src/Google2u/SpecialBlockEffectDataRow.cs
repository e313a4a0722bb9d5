/*
 * Turns one row of string cells into eight float timings and reads them back as text. The
 * constructor parses each cell with the invariant culture. A cell that fails to parse is logged
 * and leaves its field at 0, and construction carries on with the next cell. The ID cell is passed
 * in but not stored, so Length does not count it and neither lookup returns it.
 * GetStringDataByIndex and GetStringData map column indices 0–7 and column names to the same
 * fields, in constructor order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Timings of a special block's deletion effect, one row per special type or mix.
	/// </summary>
	[System.Serializable]
	public class SpecialBlockEffectDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Public fields, so Unity serializes them; each starts at 0 and keeps that value if its
		/// cell fails to parse.
		/// </summary>
		public float _WaitDeletingDuration;
		public float _IntervalDeletingDuration;
		public float _AfterDeletingDuration;
		public float _AfterExplosionDuration;
		public float _WaitDeletingDuration_To;
		public float _AfterDeletingDuration_To;
		public float _AfterExplosionDuration_To;
		public float _ExtraDuration;
		
		/// <summary>
		/// No code here reads __ID, and it is not stored.
		/// </summary>
		public SpecialBlockEffectDataRow(string __ID, 
			string 	__WaitDeletingDuration, 
			string 	__IntervalDeletingDuration, 
			string 	__AfterDeletingDuration, 
			string 	__AfterExplosionDuration, 
			string 	__WaitDeletingDuration_To, 
			string 	__AfterDeletingDuration_To, 
			string 	__AfterExplosionDuration_To, 
			string 	__ExtraDuration
			)
		{
			float _WaitDeletingDuration_tryParseValue;
			// NumberStyles.Any with the invariant culture reads "0.25" as 0.25 whatever the device
			// locale. It also accepts whitespace, signs, exponents and thousands separators, so
			// "1,000" gives 1000.
			if (float.TryParse(__WaitDeletingDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _WaitDeletingDuration_tryParseValue))
			{
				_WaitDeletingDuration = _WaitDeletingDuration_tryParseValue;
			}
			else
			{	
				// The failure is only logged and nothing is thrown, so one bad cell does not stop
				// the rest of the row from loading.
				Debug.LogError("Failed To Convert _WaitDeletingDuration string: " + __WaitDeletingDuration + " to float");
			}
			float _IntervalDeletingDuration_tryParseValue;
			if (float.TryParse(__IntervalDeletingDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _IntervalDeletingDuration_tryParseValue))
			{
				_IntervalDeletingDuration = _IntervalDeletingDuration_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _IntervalDeletingDuration string: " + __IntervalDeletingDuration + " to float");
			}
			float _AfterDeletingDuration_tryParseValue;
			if (float.TryParse(__AfterDeletingDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _AfterDeletingDuration_tryParseValue))
			{
				_AfterDeletingDuration = _AfterDeletingDuration_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _AfterDeletingDuration string: " + __AfterDeletingDuration + " to float");
			}
			float _AfterExplosionDuration_tryParseValue;
			if (float.TryParse(__AfterExplosionDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _AfterExplosionDuration_tryParseValue))
			{
				_AfterExplosionDuration = _AfterExplosionDuration_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _AfterExplosionDuration string: " + __AfterExplosionDuration + " to float");
			}
			float _WaitDeletingDuration_To_tryParseValue;
			if (float.TryParse(__WaitDeletingDuration_To, NumberStyles.Any, CultureInfo.InvariantCulture, out _WaitDeletingDuration_To_tryParseValue))
			{
				_WaitDeletingDuration_To = _WaitDeletingDuration_To_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _WaitDeletingDuration_To string: " + __WaitDeletingDuration_To + " to float");
			}
			float _AfterDeletingDuration_To_tryParseValue;
			if (float.TryParse(__AfterDeletingDuration_To, NumberStyles.Any, CultureInfo.InvariantCulture, out _AfterDeletingDuration_To_tryParseValue))
			{
				_AfterDeletingDuration_To = _AfterDeletingDuration_To_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _AfterDeletingDuration_To string: " + __AfterDeletingDuration_To + " to float");
			}
			float _AfterExplosionDuration_To_tryParseValue;
			if (float.TryParse(__AfterExplosionDuration_To, NumberStyles.Any, CultureInfo.InvariantCulture, out _AfterExplosionDuration_To_tryParseValue))
			{
				_AfterExplosionDuration_To = _AfterExplosionDuration_To_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _AfterExplosionDuration_To string: " + __AfterExplosionDuration_To + " to float");
			}
			float _ExtraDuration_tryParseValue;
			if (float.TryParse(__ExtraDuration, NumberStyles.Any, CultureInfo.InvariantCulture, out _ExtraDuration_tryParseValue))
			{
				_ExtraDuration = _ExtraDuration_tryParseValue;
			}
			else
			{	
				Debug.LogError("Failed To Convert _ExtraDuration string: " + __ExtraDuration + " to float");
			}
		}

		public int Length
		{
			// Counts the eight float columns; the ID column is not included.
			get { return 8; }
		}
		
		/// <summary>
		/// Forwards to GetStringDataByIndex, so the same 0–7 range and empty-string result for
		/// other indices apply.
		/// </summary>
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		/// <summary>
		/// Indices follow the constructor's parameter order after ID: 0 is WaitDeletingDuration and
		/// 7 is ExtraDuration. Any index outside 0–7 falls through the switch and returns an empty
		/// string instead of throwing.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string _value = string.Empty;
			switch(index)
			{
			case 0 :
				// No culture is passed, so the number is formatted with the current culture.
				_value = _WaitDeletingDuration.ToString();
				break;
			case 1 :
				_value = _IntervalDeletingDuration.ToString();
				break;
			case 2 :
				_value = _AfterDeletingDuration.ToString();
				break;
			case 3 :
				_value = _AfterExplosionDuration.ToString();
				break;
			case 4 :
				_value = _WaitDeletingDuration_To.ToString();
				break;
			case 5 :
				_value = _AfterDeletingDuration_To.ToString();
				break;
			case 6 :
				_value = _AfterExplosionDuration_To.ToString();
				break;
			case 7 :
				_value = _ExtraDuration.ToString();
				break;
			}
			return _value;
		}

		/// <summary>
		/// Column names must match exactly, case included; "ID" and any unknown name return an
		/// empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string _value = string.Empty;
			switch(colID)
			{
			case "WaitDeletingDuration" :
				_value = _WaitDeletingDuration.ToString();
				break;
			case "IntervalDeletingDuration" :
				_value = _IntervalDeletingDuration.ToString();
				break;
			case "AfterDeletingDuration" :
				_value = _AfterDeletingDuration.ToString();
				break;
			case "AfterExplosionDuration" :
				_value = _AfterExplosionDuration.ToString();
				break;
			case "WaitDeletingDuration_To" :
				_value = _WaitDeletingDuration_To.ToString();
				break;
			case "AfterDeletingDuration_To" :
				_value = _AfterDeletingDuration_To.ToString();
				break;
			case "AfterExplosionDuration_To" :
				_value = _AfterExplosionDuration_To.ToString();
				break;
			case "ExtraDuration" :
				_value = _ExtraDuration.ToString();
				break;
			}
			return _value;
		}
	}
}
