using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MibeRex;
using UnityEngine;
using Xunit;

// The engine and the game keep static state, so the tests of this assembly run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A start of the app as the host does it, in a fresh temporary data folder, with the test's settings.
public class HostFixture : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
	public StandInSettings Settings = new StandInSettings();
	// The tutorials stay off unless a test turns them on: the lobby's saved as cleared (its
	// PlayerPrefs flag "t_0"), the game scene built without stage1's sequence.
	public bool Tutorials;

	// The game's resources, then the boards and blocks that only tests lay out (tests/Resources).
	public static string ResourcesRoot
	{
		get
		{
			string tests = Path.GetDirectoryName(ThisFile());
			return Path.Combine(Path.GetDirectoryName(tests), "MibeRex", "Resources") + Path.PathSeparator + Path.Combine(tests, "Resources");
		}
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
		if (!Tutorials)
		{
			PlayerPrefs.SetInt("t_0", 1);
			Engine.RegisterScene("MibeRex", delegate { GameScene.Build(); UnityEngine.Object.FindObjectOfType<MibeRex.GameTutorial.TutorialManager>().m_tutorialSequences.Clear(); });
		}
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

	// The title, with a Facebook login when asked (the game then talks to the server stand-in), then the lobby.
	public void Lobby(bool facebook = false)
	{
		Start();
		Frames(300);
		if (facebook)
		{
			Click("FacebookButton");
			RunUntil(() => Find("FacebookButton") == null && Find("StartButton") != null);
		}
		ToLobby();
	}

	// The game scene entered as the stage info's start enters it, for a stage the map may not show
	// (on another board when one is named), its intro tapped away.
	public void EnterStage(string stage, string board = null)
	{
		GameManager.gameStageData = DataManager.instance.GameStage.GetStageData(stage);
		GameManager.stageName = board ?? GameManager.gameStageData.StageDataName;
		GameManager.readyBoosters = new BoosterData[0];
		GUILoadingCtrl.LoadLevel("MibeRex");
		RunUntil(() => Application.loadedLevelName == "MibeRex" && Game != null && Game.gamePhase == GAME_PHASE.WAITFORSTART);
		TapIntro();
	}

	public void TapIntro()
	{
		for (int i = 0; i < 1200 && Game.gamePhase != GAME_PHASE.INPUTABLE; i++)
		{
			Input.SetMouse(Vector3.zero, i % 20 < 2);
			Engine.RunFrame();
		}
		Input.SetMouse(Vector3.zero, false);
		Assert.Equal(GAME_PHASE.INPUTABLE, Game.gamePhase);
	}

	// Stage play. The game of the active game scene.
	public static MibeRex.GameManager Game { get { return UnityEngine.Object.FindObjectOfType<MibeRex.GameManager>(); } }

	// The blocks on the board's middle layer.
	public static IEnumerable<BlockController> Blocks { get { return Enumerable.Range(0, GameManager.MaxBlockNumber).Select(i => Game.GetBlockByIndex(i)).Where(b => b != null); } }

	public static T Private<T>(object owner, string field)
	{
		return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}

	// From the lobby, as a player: the stage on the map, its info panel's start, the loading, then a
	// tap on the intro until the board takes input.
	public void StartStage(string stage)
	{
		Click(stage);
		Click("GameStartButton");
		RunUntil(() => Application.loadedLevelName == "MibeRex" && Game != null && Game.gamePhase == MibeRex.GAME_PHASE.WAITFORSTART, 600);
		for (int i = 0; i < 1200 && Game.gamePhase != MibeRex.GAME_PHASE.INPUTABLE; i++)
		{
			Input.SetMouse(Vector3.zero, i % 20 < 2);
			Engine.RunFrame();
		}
		Input.SetMouse(Vector3.zero, false);
		Assert.Equal(MibeRex.GAME_PHASE.INPUTABLE, Game.gamePhase);
	}

	// The game's own hint (filled when the board takes input): the group dragged onto its target
	// cells, or the hinted special tapped, with the host's cell commands; then the board settles.
	public string PlayHintedMove()
	{
		List<MibeRex.BlockController> from = Private<List<MibeRex.BlockController>>(Game, "m_hintFromBlocks");
		List<MibeRex.CellIndex2> to = Private<List<MibeRex.CellIndex2>>(Game, "m_hintToCells");
		MibeRex.BlockController special = Private<MibeRex.BlockController>(Game, "m_hintSpecialBlock");
		Assert.True(from.Count > 0 || special != null, "no move hinted");
		string result = from.Count > 0
			? Program.Run(string.Format("drag c{0},{1} c{2},{3}", from[0].CellIndex.x, from[0].CellIndex.y, to[0].x, to[0].y))
			: Program.Run(string.Format("touch c{0},{1}", special.CellIndex.x, special.CellIndex.y));
		Assert.Empty(Engine.Errors);
		return result;
	}

	public void PlayUntilEnd(int maxMoves)
	{
		for (int i = 0; i < maxMoves && !Game.IsGameEnd; i++)
			PlayHintedMove();
		Assert.True(Game.IsGameEnd, "the stage did not end");
	}

	// Packets the game sends to the server stand-in, recorded as FirebaseManager handles them.
	public List<ProtoBuf.IExtensible> RecordPackets()
	{
		List<ProtoBuf.IExtensible> sent = new List<ProtoBuf.IExtensible>();
		Dictionary<uint, FirebaseManager.PacketHandler> table = Private<Dictionary<uint, FirebaseManager.PacketHandler>>(XCSingleton<FirebaseManager>.instance, "ID_HANDLER_TABLE");
		foreach (uint id in new List<uint>(table.Keys))
		{
			FirebaseManager.PacketHandler handler = table[id];
			table[id] = (msg, result) => { sent.Add(msg); return handler(msg, result); };
		}
		return sent;
	}

	public void Dispose()
	{
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
