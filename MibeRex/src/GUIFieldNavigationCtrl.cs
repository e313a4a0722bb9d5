/*
 * Builds a navigation list with one item for each game theme in DataManager, then lays out the
 * grid one frame later using a reversed name order; ClosePanel passes the close on to the menu
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Google2u;

public class GUIFieldNavigationCtrl : MonoBehaviour
{
	public GameObject m_fieldListItemPref;
	public UIGrid m_grid;

	public GUIMenuPanel m_menuPanel;

	List<GUIFieldListItem> m_fieldListItems = new List<GUIFieldListItem>();

	// Use this for initialization
	void Awake ()
	{
		// Installed before the Reposition in Start, so that layout uses CustomSort.
		m_grid.onCustomSort = CustomSort;

		int num = 0;
		foreach(KeyValuePair<int, GameThemeData> theme in DataManager.instance.GameTheme.GetAllDatas ())
		{
			num++;
			GameObject item = NGUITools.AddChild(m_grid.gameObject, m_fieldListItemPref);
			// Zero-padded names such as theme_001 and theme_010 make string order match creation
			// order for up to 999 items.
			item.name = "theme_" + num.ToString("000");

			GUIFieldListItem itemScript = item.GetComponent<GUIFieldListItem>();
			itemScript.Init(theme.Value.InternalName, this);

			m_fieldListItems.Add(itemScript);
		}
	}

	void Start()
	{
		StartCoroutine(RepositionGrid());
	}

	IEnumerator RepositionGrid()
	{
		yield return new WaitForEndOfFrame();
		m_grid.Reposition();
	}

	public static int CustomSort (Transform x, Transform y) {
		// Swaps -1 and 1 to reverse the name order, so theme_002 comes before theme_001; any other
		// result passes through unchanged.
		int result = x.name.CompareTo(y.name);

		if(result == -1)
		{
			result = 1;
		}
		else if(result == 1)
		{
			result = -1;
		}

		return result;
	}

	public void ClosePanel()
	{
		m_menuPanel.ClosePanel();
	}
}
