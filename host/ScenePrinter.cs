/*
 * Builds a text dump of the live scene: a header with the loaded level name, plus the account name
 * when a SessionManager exists and its name is not empty, then a depth-first walk of each active
 * root. Each object's line is indented two spaces per level. It is written only after its active
 * children have been rendered into a separate buffer. So an object with nothing to describe still
 * appears when some descendant printed, and is dropped otherwise.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The `show` text: active objects, one a line, with their labels' text, sprites' names, toggles'
// values and buttons; an object with nothing to say is left out unless a child of it has something.
public static class ScenePrinter
{
	public static string Print()
	{
		SessionManager session = Object.FindObjectOfType<SessionManager>();
		string account = session != null && !string.IsNullOrEmpty(session.AccountName) ? ", account " + session.AccountName : "";
		StringBuilder sb = new StringBuilder("scene " + Application.loadedLevelName + account + "\n");
		foreach (GameObject root in Engine.Roots())
			if (root.activeInHierarchy) Print(root.transform, 0, sb);
		return sb.ToString();
	}

	/// <summary>
	/// Returns whether it appended anything. Children go to their own buffer first, so the parent's
	/// line can be dropped or still come before them when kept. For example, an object at depth 2
	/// starts with four spaces.
	/// </summary>
	static bool Print(Transform t, int depth, StringBuilder sb)
	{
		StringBuilder children = new StringBuilder();
		bool any = false;
		foreach (Transform c in t)
			if (c.gameObject.activeInHierarchy) any |= Print(c, depth + 1, children);
		string info = Describe(t.gameObject);
		if (info.Length == 0 && !any) return false;
		sb.Append(new string(' ', depth * 2)).Append(t.name).Append(info).Append('\n').Append(children);
		return true;
	}

	static string Describe(GameObject go)
	{
		List<string> parts = new List<string>();
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && label.enabled && label.text.Length > 0) parts.Add("\"" + label.text + "\"");
		UISprite sprite = go.GetComponent<UISprite>();
		// A sprite whose name equals its own object's name is left out as adding nothing to the
		// line.
		if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName) && sprite.spriteName != go.name) parts.Add("sprite " + sprite.spriteName);
		UI2DSprite sprite2D = go.GetComponent<UI2DSprite>();
		if (sprite2D != null && sprite2D.enabled && sprite2D.sprite2D != null) parts.Add("sprite " + sprite2D.sprite2D.name);
		UITexture texture = go.GetComponent<UITexture>();
		if (texture != null && texture.enabled && texture.mainTexture != null) parts.Add("texture " + texture.mainTexture.name);
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) parts.Add("toggle " + (toggle.value ? "on" : "off"));
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) parts.Add(button.isEnabled ? "[button]" : "[button, disabled]");
		return parts.Count == 0 ? "" : " " + string.Join(" ", parts.ToArray());
	}
}
