using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game keep static state, so the tests of this assembly run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A start of the app as the host does it, in a fresh temporary data folder, with the test's settings.
public class HostFixture : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
	public StandInSettings Settings = new StandInSettings();

	public static string ResourcesRoot
	{
		get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(ThisFile())), "001_MibeRex", "Resources"); }
	}

	static string ThisFile([System.Runtime.CompilerServices.CallerFilePath] string file = "") { return file; }

	// Boots the first scene as a new process would: the game's and NGUI's static state back to its start.
	public void Start(SystemLanguage language = SystemLanguage.English)
	{
		Directory.CreateDirectory(DataPath);
		ResetStatics(typeof(GUIStartScene).Assembly);
		foreach (Type t in typeof(UICamera).Assembly.GetTypes())
			if (t.Namespace == null && (t.Name.StartsWith("UI") || t.Name == "EventDelegate")) ResetStatics(t);
		Scenes.Boot(DataPath, ResourcesRoot, Settings, language);
		UnityEngine.Random.InitState(1234);
	}

	static void ResetStatics(Assembly assembly)
	{
		foreach (Type t in assembly.GetTypes()) ResetStatics(t);
	}

	static void ResetStatics(Type t)
	{
		if (t.ContainsGenericParameters) return;
		foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
	}

	public void Frames(int n) { Engine.RunFrames(n); }

	// Runs frames until the condition holds; fails after the limit.
	public void RunUntil(Func<bool> done, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done()) return;
			Engine.RunFrame();
		}
		Assert.True(done(), "condition not met in " + maxFrames + " frames");
	}

	public GameObject Find(string name) { return Program.FindActive(name); }

	public void Click(string name)
	{
		GameObject go = Find(name);
		Assert.True(go != null, "no active object " + name);
		Assert.True(UICamera.Click(go), "tap did not reach " + name);
		Engine.RunFrame();
	}

	public string Label(string name) { return Find(name).GetComponent<UILabel>().text; }

	// The title with its buttons up, after the splash (and the terms, when they show).
	public void ToTitle()
	{
		RunUntil(() => Find("StartButton") != null || Find("TermsOfService") != null);
	}

	public void ToLobby()
	{
		Click("StartButton");
		RunUntil(() => Application.loadedLevelName == "LobbyScene" && Find("Loading UI Root") == null);
	}

	public void Dispose()
	{
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
