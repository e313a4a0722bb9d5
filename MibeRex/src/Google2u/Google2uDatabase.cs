using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// A spreadsheet table exported as a text asset MibeRex/Google2u/&lt;table&gt;:
	/// {"root":[{"ID":"row name","Column":"value", ...}, ...]}. Every cell is handed to the row as
	/// text, lists as comma-separated text. Rows keep sheet order and are found by their ID.
	/// </summary>
	public class Google2uDatabase<TRow> where TRow : class, IGoogle2uRow
	{
		public const string RESOURCE_PATH = "MibeRex/Google2u/";

		public List<TRow> Rows = new List<TRow>();
		private Dictionary<string, TRow> m_rowsById = new Dictionary<string, TRow>();
		private string m_tableName;

		protected Google2uDatabase(string tableName, Func<Hashtable, TRow> createRow)
		{
			m_tableName = tableName;
			TextAsset textAsset = Resources.Load<TextAsset>(RESOURCE_PATH + tableName);
			Hashtable table = textAsset != null ? JsonManager.ReadJsonString(textAsset.text) : null;
			ArrayList list = table != null ? table["root"] as ArrayList : null;
			if (list == null)
			{
				Debug.LogError(tableName + " : table is missing or broken");
				return;
			}

			foreach (Hashtable cells in list)
			{
				string id = Cell(cells, "ID");
				TRow row = createRow(cells);
				Rows.Add(row);
				if (m_rowsById.ContainsKey(id))
					Debug.LogError(tableName + " : duplicate row " + id);
				else
					m_rowsById.Add(id, row);
			}
		}

		/// <summary>
		/// Null, with an error logged, for a name that is no row of the table.
		/// </summary>
		public TRow GetRow(string rowId)
		{
			TRow row;
			if (rowId != null && m_rowsById.TryGetValue(rowId, out row))
				return row;
			Debug.LogError(rowId + " is not a member of the rowIds enumeration of " + m_tableName + ".");
			return null;
		}

		/// <summary>
		/// A cell as text: a missing cell is empty, a number is written in the invariant culture.
		/// </summary>
		protected static string Cell(Hashtable cells, string column)
		{
			object value = cells[column];
			return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
