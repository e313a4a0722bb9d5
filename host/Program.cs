/*
 * Reads options in pairs, resolves the data folder, resources, settings and language, then boots
 * the first scene and runs one frame. It then reads console lines until quit or end of input. Run
 * turns each line into simulated taps, drags, keys or clock moves, plus the frames needed to
 * process them. ShowErrors prints only the engine errors added since its last call, tracked by
 * s_errorsShown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The start: boots the first scene and plays the player's typed commands, one result line each.
// Options: --data DIR (persistent data, default ./save), --settings FILE (stand-ins, default
// DIR/standins.txt), --resources DIR (the Resources folder), --language NAME (device language).
public static class Program
{
	/// <summary>
	/// Printed on start and after an unknown command.
	/// </summary>
	const string Help = "commands: frames N | click NAME | touch X Y | drag X1 Y1 X2 Y2 [N] | touch cX,Y | drag cX,Y cX,Y [N] | back | type NAME TEXT | clock +H | show | quit";
	/// <summary>
	/// The index of the first engine error not yet printed.
	/// </summary>
	static int s_errorsShown;

	public static int Main(string[] args)
	{
		Dictionary<string, string> options = new Dictionary<string, string>();
		// Arguments are read as name/value pairs. A trailing unpaired argument is ignored, a
		// repeated name keeps its last value, and leading dashes are stripped. For example,
		// "--data x --language" yields only data=x.
		for (int i = 0; i + 1 < args.Length; i += 2)
			options[args[i].TrimStart('-')] = args[i + 1];
		// A relative path resolves against the current directory. CreateDirectory does nothing if
		// the folder exists.
		string data = Path.GetFullPath(Option(options, "data", "save"));
		Directory.CreateDirectory(data);
		// An explicit --resources wins; otherwise the folder is searched for upwards. If neither
		// finds it, the program exits with code 1.
		string resources = Option(options, "resources", null) ?? FindResources();
		if (resources == null) { Console.WriteLine("MibeRex/Resources not found: use --resources DIR"); return 1; }
		StandInSettings settings = StandInSettings.Load(Option(options, "settings", Path.Combine(data, "standins.txt")));
		// Enum.Parse ignores case here. An unknown language name throws an uncaught
		// ArgumentException.
		SystemLanguage language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Option(options, "language", "English"), true);

		Scenes.Boot(data, resources, settings, language);
		// One frame runs before the prompt, so errors raised while starting are printed first.
		Engine.RunFrame();
		ShowErrors();
		Console.WriteLine("started: " + Application.loadedLevelName + " (" + Help + ")");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			string result = Run(line);
			// A null result means quit, so the loop stops without printing.
			if (result == null) break;
			ShowErrors();
			Console.WriteLine(result);
		}
		Console.WriteLine(Engine.QuitRequested ? "the game quit" : "bye");
		return 0;
	}

	// One typed command; its result line, or null for quit.
	public static string Run(string line)
	{
		// Empty entries are dropped, so runs of spaces do not produce blank words.
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		// Missing words and unparsable numbers become a bad-arguments line; any other exception
		// propagates.
		try { return Run(w); }
		catch (FormatException) { return "bad arguments: " + line; }
		catch (IndexOutOfRangeException) { return "bad arguments: " + line; }
	}

	static string Run(string[] w)
	{
		switch (w[0])
		{
			case "frames":
				int n = int.Parse(w[1]);
				Engine.RunFrames(n);
				return "ran " + n + " frames (" + Application.loadedLevelName + ")";
			case "click":
				// The remaining words are rejoined, so object names containing spaces still match.
				string name = string.Join(" ", w, 1, w.Length - 1);
				GameObject go = FindActive(name);
				if (go == null) return "no active object " + name;
				bool hit = UICamera.Click(go);
				Engine.RunFrame();
				return hit ? "clicked " + name : "tap did not reach " + name;
			case "touch":
				bool onCell = w[1].StartsWith("c");
				Vector3 p;
				if (!onCell) p = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0f);
				else if (!BoardView.TryCell(w[1], false, out p)) return "no board cell " + w[1];
				// A touch is a press in one frame and a release in the next.
				Input.SetMouse(p, true);
				Engine.RunFrame();
				Input.SetMouse(p, false);
				Engine.RunFrame();
				return onCell ? "touched " + w[1] + ": " + BoardView.Settle(1800) : "touched " + w[1] + " " + w[2];
			case "drag":
				// Cells: the finger starts on the group and drops it on the target, then the board settles.
				Vector3 a, b;
				bool cells = w[1].StartsWith("c");
				if (!cells) { a = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0f); b = new Vector3(float.Parse(w[3]), float.Parse(w[4]), 0f); }
				else if (!BoardView.TryCell(w[1], false, out a) || !BoardView.TryCell(w[2], true, out b)) return "no board cells " + w[1] + " " + w[2];
				// The optional step count is clamped to at least 1 and defaults to 10. For
				// example, "drag 0 0 100 0 4" presses at x=0, 25, 50, 75 and 100 over five frames,
				// then releases in a sixth.
				int steps = w.Length > (cells ? 3 : 5) ? Math.Max(1, int.Parse(w[cells ? 3 : 5])) : 10;
				for (int i = 0; i <= steps; i++) { Input.SetMouse(Vector3.Lerp(a, b, (float)i / steps), true); Engine.RunFrame(); }
				Input.SetMouse(b, false);
				Engine.RunFrame();
				return cells ? "dragged " + w[1] + " to " + w[2] + ": " + BoardView.Settle(1800) : "dragged over " + steps + " frames";
			case "back":
				Input.SetKeyDown(KeyCode.Escape);
				Engine.RunFrame();
				return "pressed back";
			case "type":
				GameObject field = FindActive(w[1]);
				if (field == null || field.GetComponent<UIInput>() == null) return "no active input " + w[1];
				// Words after the field name are joined by single spaces, so repeated spaces
				// collapse.
				field.GetComponent<UIInput>().value = string.Join(" ", w, 2, w.Length - 2);
				Engine.RunFrame();
				return "typed into " + w[1];
			case "clock":
				// Accepts "+3" or "3" alike.
				DeviceClock.Advance(int.Parse(w[1].TrimStart('+')));
				return "the device clock is " + DeviceClock.HoursAhead + " h ahead: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm");
			case "show":
				// The board is printed only while it is active. Trailing newlines are trimmed
				// because WriteLine adds one.
				return (ScenePrinter.Print() + (BoardView.Active ? BoardView.Print() : "")).TrimEnd('\n');
			case "quit":
				return null;
			default:
				return "unknown command " + w[0] + "; " + Help;
		}
	}

	public static GameObject FindActive(string name)
	{
		// Returns the first active match in AllObjects order; inactive objects with the same name
		// are skipped.
		foreach (GameObject go in Engine.AllObjects())
			if (go.name == name && go.activeInHierarchy) return go;
		return null;
	}

	static void ShowErrors()
	{
		for (; s_errorsShown < Engine.Errors.Count; s_errorsShown++)
			Console.WriteLine("error: " + Engine.Errors[s_errorsShown].GetType().Name + ": " + Engine.Errors[s_errorsShown].Message);
	}

	static string Option(Dictionary<string, string> options, string key, string fallback)
	{
		string v;
		return options.TryGetValue(key, out v) ? v : fallback;
	}

	// The Resources folder, found from the program's folder or the current one upwards.
	static string FindResources()
	{
		// Tries the program's folder first, then the current one, walking each up to the
		// filesystem root.
		foreach (string start in new[] { AppDomain.CurrentDomain.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string r = Path.Combine(d.FullName, "MibeRex", "Resources");
				if (Directory.Exists(r)) return r;
			}
		return null;
	}
}
