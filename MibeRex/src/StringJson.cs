/*
 * Parses one string-table row, copying its Internal Name and Text fields.
 */
using UnityEngine;
using System.Collections;

public class StringJson
{
	public string InternalName;
	public string Text;

	public StringJson(Hashtable hash)
	{
		InternalName = hash["Internal Name"].ToString();
		Text = hash["Text"].ToString();
	}
}
