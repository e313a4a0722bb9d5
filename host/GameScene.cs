/*
 * Builds the "MibeRex" game scene in code. RegisterPrefabs hands Engine.RegisterPrefab a generator
 * for each prefab path that the board, the background and the effects load. Build creates the root
 * objects through Root, which records them in s_roots. It places the managers and popups with
 * Place and Popup, wires their fields, runs BuildEnd and the partial builders, and activates the
 * roots last. Fill gives each still-null serialized GameObject, component, array or list field a
 * blank child or an empty collection, so the wiring code can reach into those fields without null
 * checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using MibeRex;

// The game scene "MibeRex" and the prefabs its board and effects load through XCObjectPool.
public static partial class GameScene
{
	// Prefabs and scene parts that the other GameScene files add: boosters (GameScene.Boosters.cs), fever, cards,
	// bosses and friends (GameScene.Characters.cs), tutorials (GameScene.Tutorial.cs), ads (GameScene.Ads.cs).
	static partial void RegisterBoosterPrefabs();
	static partial void RegisterCharacterPrefabs();
	static partial void RegisterTutorialPrefabs();
	static partial void BuildBoosters(GameObject uiRoot, GameManager game, GameGUIManager gui);
	static partial void BuildCharacters(GameObject uiRoot, GameManager game, GameGUIManager gui);
	static partial void BuildTutorial(GameObject uiRoot, GameManager game, GameGUIManager gui, MibeRex.GameTutorial.TutorialManager tutorial);
	static partial void BuildAds(GameObject uiRoot, GameManager game, GameGUIManager gui, GUIGameOver over);

	/// <summary>
	/// Each name becomes a bare prefab under "MibeRex/" whose only component destroys it after 0.5
	/// s.
	/// </summary>
	static readonly string[] s_effects =
	{
		"eff_boost1_bubble", "eff_boost1_bubble_cursor", "eff_boost1_bubble_explosion", "eff_boost2_vortex",
		"eff_cross", "eff_cross_plus", "eff_cross_big", "eff_vertical", "eff_vertical_big", "eff_horizon",
		"eff_horizon_big", "eff_5x5", "eff_bomb", "eff_StoneBall",
		"eff_end_block", "eff_break_block", "eff_break_block2", "eff_break_block_hugtime", "eff_fish_explosion",
		"InGameBooster_1", "InGameBooster_2", "InGameBooster_3", "InGameBooster_4",
	};

	public static void RegisterPrefabs()
	{
		RegisterBoosterPrefabs();
		RegisterCharacterPrefabs();
		RegisterTutorialPrefabs();
		Engine.RegisterPrefab("MibeRex/block", delegate
		{
			// Depth 1 gives the block's null fields blank children but leaves those children's own
			// fields unfilled.
			BlockController block = Fill(new GameObject("block").AddComponent<BlockController>(), 1);
			// The prefab's own value: a group's pieces fly into their new special block in 0.5 s (the class default is 8 s).
			block.m_makingSpecialBlockDuration = 0.5f;
			// The animation gets its own child and, like the block, only one level of filled
			// fields.
			GameObject anim = SceneKit.Child(block.gameObject, "BlockAnimation");
			block.m_blockAnimation = Fill(anim.AddComponent<DefaultBlockAnimation2D>(), 1);
			return block.gameObject;
		});
		Engine.RegisterPrefab("MibeRex/hexgrid", delegate
		{
			// Fill runs before the loops, so a list field the grid class leaves null already holds
			// an empty list to append to.
			GridController grid = Fill(new GameObject("hexgrid").AddComponent<GridController>(), 1);
			// Nine direction entries, each with three renderers on children named border{i}_{j},
			// so i = 4 and j = 2 gives "border4_2". The grid_i sprite is loaded in the same pass,
			// so m_gridSprite[i] lines up with m_directionSprites[i].
			for (int i = 0; i < 9; i++)
			{
				DirectionSprite d = new DirectionSprite();
				d.sprites = new List<SpriteRenderer>();
				for (int j = 0; j < 3; j++)
					d.sprites.Add(SceneKit.Add<SpriteRenderer>(grid.gameObject, "border" + i + "_" + j));
				grid.m_directionSprites.Add(d);
				grid.m_gridSprite.Add(Resources.Load<Sprite>("MibeRex/Grid/grid_" + i));
			}
			// Four corner sprites, corner_0 to corner_3, added in index order.
			for (int i = 0; i < 4; i++)
				grid.m_cornerSprite.Add(Resources.Load<Sprite>("MibeRex/Grid/corner_" + i));
			return grid.gameObject;
		});
		Engine.RegisterPrefab("MibeRex/Block_Score_Point", delegate
		{
			GameObject point = Fill(new GameObject("Block_Score_Point").AddComponent<GUIShowScoreCtrl>(), 1).gameObject;
			// The score popup removes itself 1 s after it is created.
			point.AddComponent<XCAutoTimeDesroyer_Particle>().m_duration = 1f;
			return point;
		});
		Register("MibeRex/StarMovingEffect", typeof(GUIGetNormalBlockEffectCtrl), typeof(TweenPosition), typeof(StarMovingEffectFlight));
		Register("MibeRex/TurnMovingEffect", typeof(GUITurnMovingEffect), typeof(TweenPosition));
		Register("MibeRex/RangeEffect_CreateBlock", typeof(JumpBlockEffect));
		// A rainbow's fish flies to each block of its colour (and to the mixed special's targets).
		Register("MibeRex/eff_rainbow_fish", typeof(RainbowEffectController));
		Register("MibeRex/eff_rainbow_fish_bomb", typeof(RainbowEffectController));
		foreach (string name in s_effects)
		{
			// The copy gives each delegate its own name to capture, whichever foreach capture rule
			// the compiler follows.
			string n = name;
			Engine.RegisterPrefab("MibeRex/" + n, delegate
			{
				XCAutoTimeDesroyer_Particle effect = new GameObject(n).AddComponent<XCAutoTimeDesroyer_Particle>();
				effect.m_duration = 0.5f;
				return effect.gameObject;
			});
		}
		Engine.RegisterPrefab("MibeRex/block_cursor", delegate { return Fill(new GameObject("block_cursor").AddComponent<BlockCursorController>(), 1).gameObject; });
	}

	public static void Build()
	{
		// The "MainCamera" tag is what Unity's Camera.main looks for.
		GameObject cameraObj = Root("Main Camera");
		cameraObj.tag = "MainCamera";
		Camera camera = cameraObj.AddComponent<Camera>();
		Root("TileRoot").tag = "TileRoot";

		// Place fills the manager at depth 2 before any field is set here, so none of the
		// assignments below is replaced by a blank child.
		ResourceManager resources = Place<ResourceManager>("ResourceManager");
		resources.m_hexgridPref = Resources.Load<GameObject>("MibeRex/hexgrid");
		resources.scoreIconImage = Resources.Load<Sprite>("MibeRex/Images/score_icon");
		// One entry per colour, looked up by the enum member's own name, so index c holds the data
		// named after (BLOCK_TYPE)c.
		resources.m_defaultBlockData = new BlockData[(int)BLOCK_TYPE.BLOCK_TYPE_MAX];
		for (int c = 0; c < resources.m_defaultBlockData.Length; c++)
			resources.m_defaultBlockData[c] = resources.GetBlockData(((BLOCK_TYPE)c).ToString());
		// One SpecialBlockData per special type, each with a per-colour array; colour index c
		// looks up the type's name plus "_" and c + 1, so c = 0 asks for the name ending "_1". If
		// the class leaves m_specialBlockData null, Place's Fill has already made it an empty
		// list.
		for (int s = 0; s < (int)SPECIAL_BLOCK_TYPE.SPECIAL_BLOCK_TYPE_MAX; s++)
		{
			SpecialBlockData special = new SpecialBlockData();
			special.specialBlockType = (SPECIAL_BLOCK_TYPE)s;
			special.blockData = new BlockData[(int)BLOCK_TYPE.BLOCK_TYPE_MAX];
			for (int c = 0; c < special.blockData.Length; c++)
				special.blockData[c] = resources.GetBlockData(special.specialBlockType + "_" + (c + 1));
			resources.m_specialBlockData.Add(special);
		}
		Place<SpriteManager>("SpriteManager");
		MibeRex.GameTutorial.TutorialManager tutorial = Place<MibeRex.GameTutorial.TutorialManager>("TutorialManager");

		GameObject uiRoot = Root("UIRoot");
		uiRoot.AddComponent<UIRoot>();
		// The GUI camera is a child of the UI root, and the UICamera on it routes NGUI input to
		// the widgets.
		GameObject guiCameraObj = SceneKit.Child(uiRoot, "GUICamera");
		Camera guiCamera = guiCameraObj.AddComponent<Camera>();
		guiCameraObj.AddComponent<UICamera>();

		// Depth 3 reaches two levels below the manager's own fields: m_backgroundController is
		// filled at depth 2, so its m_backgroundObject gets a child and a depth-1 fill. That is
		// why background can be read on the next lines.
		GameGUIManager gui = Fill(SceneKit.Child(uiRoot, "GameGUIManager").AddComponent<GameGUIManager>(), 3);
		gui.m_guiCamera = guiCamera;
		gui.m_guiScoreEffectCtrl.gameObject.AddComponent<TweenScale>();
		BackgroundPrefab background = gui.m_backgroundController.m_backgroundObject;
		Fill(SceneKit.Child(background.gameObject, "strip").AddComponent<BackgroundItem>(), 1);
		// One star prefab and one effect fill all three slots, so every star slot gets the same
		// object.
		GameObject star = Prefab("MibeRex/Background/star", typeof(BackgroundObject)), starEffect = Prefab("MibeRex/Background/star_effect", typeof(ParticleSystem));
		background.m_starObjectPrefabs = new[] { star, star, star };
		background.m_starEffectPrefabs = new[] { starEffect, starEffect, starEffect };
		background.m_coinObjectPrefab = Prefab("MibeRex/Background/coin", typeof(BackgroundObject));
		background.m_coinEffectPrefab = Prefab("MibeRex/Background/coin_effect", typeof(ParticleSystem));
		background.m_finishObjectPrefab = Prefab("MibeRex/Background/finish", typeof(BackgroundObject), typeof(BackgroundFinishLine));
		// FriendMarkerView reads BackgroundFriend from the same object, so both types have to stay
		// in this list.
		background.m_friendObjectPrefab = Prefab("MibeRex/Background/friend", typeof(BackgroundObject), typeof(BackgroundFriend), typeof(FriendMarkerView));
		GUIGameOver over = Popup<GUIGameOver>(uiRoot, "GUIGameOver");
		// Popup leaves its object hidden. The game-over host is shown again here, while its own
		// GameObject fields, such as the continue and retry popups, stay hidden as Fill made them.
		over.gameObject.SetActive(true);
		GUIPauseCtrl pause = Popup<GUIPauseCtrl>(uiRoot, "GUIPause");
		GUIGameClearCtrl clear = Popup<GUIGameClearCtrl>(uiRoot, "GUIGameClear");
		LobbyScene.YesOrNoPanel(uiRoot);
		LobbyScene.SystemPanel(uiRoot);
		LobbyScene.ServerLoadingPanel(uiRoot);
		Popup<GUIBoosterInfo>(uiRoot, "GUIBoosterInfo");
		GUIGetBoosterInfo getBooster = Popup<GUIGetBoosterInfo>(uiRoot, "GUIGetBoosterInfo");
		SceneKit.Button(getBooster.gameObject, "CloseButton", getBooster, "OnClosePopup");
		// Replaces whatever gui's Fill put in this field with the wired popup.
		gui.m_guiGetBoosterInfo = getBooster;
		LobbyScene.GoldShopPanel(uiRoot);
		LobbyScene.CashShopPanel(uiRoot);

		// Filling is deferred. Fill skips fields that already hold a value, so the camera, panels
		// and pause button set first are kept by the Fill(game, 2) that follows.
		GameManager game = Place<GameManager>("GameManager", false);
		game.m_gameCamera = camera;
		game.m_gameClearPanel = clear.gameObject;
		game.m_pausePanel = pause.gameObject;
		game.m_pauseButton = SceneKit.Button(uiRoot, "PauseButton", game, "Pause");
		// After this call game.m_gameOverPanel and m_hugTimeStartPanel exist as hidden children,
		// which BuildEnd and BuildCharacters use, so those builders must come after it.
		Fill(game, 2);

		BackButtonManager back = Place<BackButtonManager>("BackButtonManager");
		back.m_isOpenPause = true;
		back.m_gameTutorialManager = tutorial;
		// The quit panel starts hidden, and its three buttons call back into the
		// BackButtonManager.
		back.m_gameQuitPanel = SceneKit.Hidden(LobbyScene.Panel(uiRoot, "GameQuitPanel"));
		SceneKit.Button(back.m_gameQuitPanel, "YesButton", back, "OnYes");
		SceneKit.Button(back.m_gameQuitPanel, "NoButton", back, "OnNo");
		SceneKit.Button(back.m_gameQuitPanel, "MoreGamesButton", back, "OnMoreGames");
		// BuildEnd moves the ad button into the continue popup; BuildAds then names and wires it.
		BuildEnd(uiRoot, game, gui, over, pause, clear);
		BuildBoosters(uiRoot, game, gui);
		BuildCharacters(uiRoot, game, gui);
		BuildTutorial(uiRoot, game, gui, tutorial);
		BuildAds(uiRoot, game, gui, over);

		// Activating the roots last means any root that is still inactive wakes its components
		// only after every builder has set their fields. Clearing the list keeps a later Build
		// from touching this scene's objects.
		foreach (GameObject root in s_roots)
			root.SetActive(true);
		s_roots.Clear();
	}

	// The end of a stage: the 5-turns warning, the pause panel and its quit popup, the game-over
	// popups (continue, retry, the fail panel) and the clear panel with its stars and buttons.
	static void BuildEnd(GameObject uiRoot, GameManager game, GameGUIManager gui, GUIGameOver over, GUIPauseCtrl pause, GUIGameClearCtrl clear)
	{
		// The warning panel is a GameObject field that Fill created hidden; here it only gets its
		// sprite.
		gui.m_turnWarningPanel.AddComponent<UISprite>().spriteName = "turn_warning_5";
		pause.gameObject.AddComponent<GUIInputBlocker>();
		SceneKit.Button(pause.gameObject, "ResumeButton", pause, "Unpause");
		SceneKit.Button(pause.gameObject, "RetryButton", pause, "Retry");
		SceneKit.Button(pause.gameObject, "ExitButton", pause, "ExitGame");
		GUIGameQuitPopup quit = pause.m_guiGameQuitPopup;
		// Fill made the quit popup a child of the pause panel. Under uiRoot it no longer depends
		// on the pause panel being active, and passing false keeps its local position.
		quit.transform.SetParent(uiRoot.transform, false);
		SceneKit.Hidden(quit.gameObject).AddComponent<GUIInputBlocker>();
		SceneKit.Button(quit.gameObject, "OKButton", quit, "OnOK");
		SceneKit.Button(quit.gameObject, "CancelButton", quit, "OnCancel");

		GameObject failPanel = game.m_gameOverPanel;
		failPanel.AddComponent<GUIGameOverCtrl>();
		SceneKit.Button(failPanel, "RetryButton", game, "Retry");
		SceneKit.Button(failPanel, "ExitButton", game, "ExitGame");
		// One callback serves both give-up buttons: it closes whichever offer is open and shows
		// the fail panel.
		EventDelegate.Callback giveUp = delegate { over.m_continuePopup.SetActive(false); over.m_retryPopup.SetActive(false); failPanel.SetActive(true); };
		// Fill created these continue-offer widgets as children of the game-over host. Moving them
		// under m_continuePopup makes them show and hide with that popup.
		foreach (Component c in new Component[] { over.m_boosterIcon, over.m_boosterParamLabel, over.m_priceIcon, over.m_priceLabel, over.m_haveMoneyIcon, over.m_haveMoneyLabel, over.m_adPlayBtn })
			c.transform.SetParent(over.m_continuePopup.transform, false);
		over.m_continuePopup.AddComponent<GUIInputBlocker>();
		SceneKit.Button(over.m_continuePopup, "ContinueButton", over, "OnContinue");
		SceneKit.Button(over.m_continuePopup, "GiveUpButton", giveUp);
		over.m_retryPopup.AddComponent<GUIInputBlocker>();
		SceneKit.Button(over.m_retryPopup, "RetryButton", over, "OnRetry");
		SceneKit.Button(over.m_retryPopup, "GiveUpButton", giveUp);

		LobbyScene.FriendRank(clear.m_friendRank);
		// Three stars, each with a back, a star sprite and a reward slot, numbered from 1, so i =
		// 0 builds StarBack1, Star1 and StarReward1. The reward controls are reached only through
		// the hierarchy, not through a field.
		clear.m_clearStar = new GameObject[3];
		clear.m_clearStarBack = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			clear.m_clearStarBack[i] = SceneKit.Child(clear.gameObject, "StarBack" + (i + 1));
			clear.m_clearStar[i] = SceneKit.Child(clear.gameObject, "Star" + (i + 1), typeof(UISprite));
			clear.m_clearStar[i].GetComponent<UISprite>().spriteName = "clear_star";
			Fill(SceneKit.Child(clear.gameObject, "StarReward" + (i + 1)).AddComponent<GUIRewardItemCtrl>(), 1);
		}
		// The three clear-panel buttons call GameManager, not the panel's own control.
		SceneKit.Button(clear.gameObject, "NextButton", game, "NextStage");
		SceneKit.Button(clear.gameObject, "RetryButton", game, "Retry");
		SceneKit.Button(clear.gameObject, "ExitButton", game, "ExitGame");
	}

	/// <summary>
	/// Roots waiting for Build's final activation: Root adds to the list and Build empties it.
	/// </summary>
	static readonly List<GameObject> s_roots = new List<GameObject>();

	static GameObject Root(string name)
	{
		GameObject go = SceneKit.Root(name);
		s_roots.Add(go);
		return go;
	}

	// A prefab the scene's fields hold: the project's components, null fields filled.
	static GameObject Prefab(string path, params Type[] components)
	{
		// The path is registered before it is loaded, the same order that RegisterPrefabs and
		// Build keep.
		Register(path, components);
		return Resources.Load<GameObject>(path);
	}

	/// <summary>
	/// The generated object is named after the last path segment, so "MibeRex/Background/star"
	/// gives "star". A path without '/' makes LastIndexOf return -1 and keeps the whole path. Each
	/// listed component is added in order and filled one level.
	/// </summary>
	static void Register(string path, params Type[] components)
	{
		Engine.RegisterPrefab(path, delegate
		{
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			foreach (Type t in components)
				Fill(go.AddComponent(t), 1);
			return go;
		});
	}

	/// <summary>
	/// Passing false lets the caller set fields first, since Fill keeps any value already there.
	/// </summary>
	static T Place<T>(string name, bool fill = true) where T : Component
	{
		T c = Root(name).AddComponent<T>();
		return fill ? Fill(c, 2) : c;
	}

	/// <summary>
	/// The child is hidden before the component is added, and the component's fields are filled two
	/// levels down.
	/// </summary>
	static T Popup<T>(GameObject uiRoot, string name) where T : Component
	{
		return Fill(SceneKit.Hidden(SceneKit.Child(uiRoot, name)).AddComponent<T>(), 2);
	}

	// Null GameObject/Component fields get blank children, depth levels down: GameObject fields inactive,
	// component fields active (unlike SceneKit.Fill), as the HUD widgets and the board's parts run from the start.
	static T Fill<T>(T c, int depth) where T : Component
	{
		// The walk goes from the concrete type up through its bases and stops before MonoBehaviour
		// and Component. DeclaredOnly makes each level report only its own fields, so no field is
		// visited twice.
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Only fields Unity would serialize are touched: public ones or ones marked
				// SerializeField, and never NonSerialized ones. A field that already holds a value
				// is kept.
				if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) || f.GetValue(c) != null)
					continue;
				// Branch order matters. Transform is a Component that cannot be added, so it takes
				// a plain child's transform before the component branch is tried. Arrays of
				// reference types get an empty array, and list types with a parameterless
				// constructor get a new empty instance.
				Type ft = f.FieldType;
				if (ft == typeof(GameObject))
					f.SetValue(c, SceneKit.Hidden(SceneKit.Child(c.gameObject, f.Name)));
				else if (ft == typeof(Transform))
					f.SetValue(c, SceneKit.Child(c.gameObject, f.Name).transform);
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !IsSingleton(ft))
				{
					// Abstract types and XCSingleton types stay null. The new component is filled
					// one level less deep, so at depth 1 components are added but not filled.
					Component added = SceneKit.Child(c.gameObject, f.Name).AddComponent(ft);
					f.SetValue(c, added);
					if (depth > 1)
						Fill(added, depth - 1);
				}
				else if (ft.IsArray && !ft.GetElementType().IsValueType)
					f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (typeof(IList).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
		return c;
	}

	/// <summary>
	/// True when t or any of its base types is built from the generic XCSingleton&lt;&gt;.
	/// Comparing generic definitions matches XCSingleton&lt;T&gt; for every T.
	/// </summary>
	static bool IsSingleton(Type t)
	{
		for (; t != null; t = t.BaseType)
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(XCSingleton<>))
				return true;
		return false;
	}
}
