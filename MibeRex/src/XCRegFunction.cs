/*
 * Turns script text into a list of RegFunctionInfo, one per statement. A recursive-descent
 * ParseValue reads a quoted string, a word, or a word followed by a parenthesised argument list,
 * recursing once for each argument.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Parses skill scripts: one call a line, "name(arg, ...)" or just "name". An argument is an int
/// ("-2"), a string (quoted, or a bare word such as random) or a nested call ("range(4, 4, 1)").
/// </summary>
public static class XCRegFunction
{
	public static List<RegFunctionInfo> ParseMultiLine(string text)
	{
		List<RegFunctionInfo> result = new List<RegFunctionInfo>();
		if (string.IsNullOrEmpty(text))
			return result;

		// Semicolons also split statements, so "a(1); b(2)" gives two entries.
		string[] lines = text.Split('\n', ';');
		for (int i = 0; i < lines.Length; ++i)
		{
			string line = lines[i].Trim();
			if (line.Length == 0)
				continue;
			int pos = 0;
			object parsed = ParseValue(line, ref pos);
			RegFunctionInfo info = parsed as RegFunctionInfo;
			// A line with no parentheses parses to a bare int or string, which is wrapped as a
			// call with that name and no arguments: "shuffle" gives functionName "shuffle".
			if (info == null)
				info = new RegFunctionInfo { functionName = parsed.ToString() };
			result.Add(info);
		}
		return result;
	}

	static void SkipSpace(string s, ref int pos)
	{
		while (pos < s.Length && char.IsWhiteSpace(s[pos])) ++pos;
	}

	static object ParseValue(string s, ref int pos)
	{
		SkipSpace(s, ref pos);
		if (pos < s.Length && (s[pos] == '"' || s[pos] == '\''))
		{
			char quote = s[pos++];
			int start = pos;
			while (pos < s.Length && s[pos] != quote) ++pos;
			string str = s.Substring(start, pos - start);
			if (pos < s.Length) ++pos;
			return str;
		}

		StringBuilder word = new StringBuilder();
		// Trace of "range(4, 4, 1)": the word stops at '(' as "range", then each argument is
		// parsed as int 4, 4 and 1.
		while (pos < s.Length && s[pos] != '(' && s[pos] != ')' && s[pos] != ',')
			word.Append(s[pos++]);
		string token = word.ToString().Trim();

		SkipSpace(s, ref pos);
		if (pos < s.Length && s[pos] == '(')
		{
			++pos;
			RegFunctionInfo info = new RegFunctionInfo { functionName = token };
			SkipSpace(s, ref pos);
			while (pos < s.Length && s[pos] != ')')
			{
				info.functionParam.Add(ParseValue(s, ref pos));
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ',') ++pos;
			}
			// Steps past ')'; a missing one at the end of the line is tolerated.
			if (pos < s.Length) ++pos;
			return info;
		}

		int number;
		// "-2" becomes the boxed int -2; any other token stays a string.
		if (int.TryParse(token, out number))
			return number;
		return token;
	}
}
