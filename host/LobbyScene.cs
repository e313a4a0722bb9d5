/*
 * Builds the lobby's UI tree under an inactive root: camera, tutorial manager, resource manager,
 * and LobbyGUIManager with its map root, loading animator, user info panel, server popup and one
 * theme1 stage portal. It then adds the menu, the back-key quit panel and the partial builders.
 * Last, it activates the tree, so every component wakes only after all fields are wired. StageMap
 * builds the theme1 map object, and Panel gives each popup the same animator pair.
 */
using MibeRex.GUITutorial;
using UnityEngine;

// "LobbyScene": LobbyGUIManager and the panels of the lobby entry, the user info (hearts, gold),
// the server popup, the menu's Facebook logout and the back key's quit panel.
public static partial class LobbyScene
{
	/// <summary>
	/// The scene name constant for this lobby.
	/// </summary>
	public const string Name = "LobbyScene";

	/// <summary>
	/// Everything is built while the root is inactive. Activate at the end fills any null fields
	/// first, so Awake never sees a half-built tree.
	/// </summary>
	public static void Build()
	{
		GameObject root = SceneKit.Root("UI Root", typeof(UIRoot));
		UICamera camera = SceneKit.Child(root, "Camera", typeof(Camera), typeof(UICamera)).GetComponent<UICamera>();
		// This is created before the other objects because the back button manager and
		// BuildTutorial both take it.
		GUITutorialManager tutorial = SceneKit.Child(root, "GUITutorialManager", typeof(Animator), typeof(GUITutorialManager)).GetComponent<GUITutorialManager>();

		SceneKit.Child(root, "ResourceManager", typeof(MibeRex.ResourceManager));
		GameObject lobby = SceneKit.Child(root, "LobbyGUIManager", typeof(LobbyGUIManager));
		LobbyGUIManager manager = lobby.GetComponent<LobbyGUIManager>();
		// The manager gets a one-element array holding the only UI camera.
		manager.m_uiCamera = new UICamera[] { camera };
		manager.m_stageMapRoot = SceneKit.Child(lobby, "StageMapRoot").transform;
		manager.m_loadingAnimator = SceneKit.Child(lobby, "FieldLoading", typeof(Animator)).GetComponent<Animator>();
		manager.m_userInfoPanel = UserInfoPanel(root);
		manager.m_serverLoadingPanel = ServerLoadingPanel(root);
		// There is one portal, theme1 only. Its prefab comes from Resources.Load at StageMapPath,
		// which returns null if no such resource exists.
		StagePortalInfo portal = new StagePortalInfo();
		portal.themeNames = new string[] { "theme1" };
		portal.stagePortalPrefab = Resources.Load<GameObject>(StageMapPath);
		manager.m_stagePortalInfos.Add(portal);

		// The menu starts hidden. MenuButton sits on the root, not inside the menu, so it stays
		// reachable while the menu is closed.
		GameObject menu = SceneKit.Hidden(Panel(root, "MenuPanel", typeof(GUIMenuPanel)));
		SceneKit.Button(root, "MenuButton", menu.GetComponent<GUIMenuPanel>(), "OpenPanel");
		// This uses the delegate form of Button, with a lambda in place of a target and method
		// name.
		SceneKit.Button(menu, "FacebookLogoutButton", () => XCSingleton<SocialManager>.instance.LogoutFacebook());
		SceneKit.Button(menu, "CloseButton", menu.GetComponent<GUIMenuPanel>(), "ClosePanel");

		BackButtonManager back = SceneKit.Child(root, "BackButtonManager", typeof(BackButtonManager)).GetComponent<BackButtonManager>();
		back.m_guiTutorialManager = tutorial;
		// The quit panel has only the Animator and GUICloseWindowAnim from Panel. Its three
		// buttons call the back button manager by method name.
		back.m_gameQuitPanel = SceneKit.Hidden(Panel(root, "GameQuitPanel"));
		SceneKit.Button(back.m_gameQuitPanel, "YesButton", back, "OnYes");
		SceneKit.Button(back.m_gameQuitPanel, "NoButton", back, "OnNo");
		SceneKit.Button(back.m_gameQuitPanel, "MoreGamesButton", back, "OnMoreGames");
		// BuildTutorial must run after BuildStageInfo, because it looks up the GUIStageInfoCtrl
		// that BuildStageInfo creates.
		BuildStageInfo(root, manager);
		BuildShops(root, manager);
		BuildSettings(root, manager);
		BuildBoxes(root, manager);
		BuildBoosters(root, manager);
		BuildCharacters(root, manager);
		BuildTutorial(root, manager, tutorial);
		// Fills unset fields across the whole tree, then activates it.
		SceneKit.Activate(root);
	}

	// The panels of the stage info and the map (LobbyScene.Stage.cs), of hearts, friends, shops,
	// coupon and support (LobbyScene.Shops.cs), of settings and system (LobbyScene.Settings.cs).
	static partial void BuildStageInfo(GameObject root, LobbyGUIManager manager);
	/// <summary>
	/// These are partial void methods: if no part of the class gives one a body, its call in Build
	/// compiles to nothing.
	/// </summary>
	static partial void BuildShops(GameObject root, LobbyGUIManager manager);
	static partial void BuildSettings(GameObject root, LobbyGUIManager manager);
	// Treasure boxes, star boxes, ports and field navigation (LobbyScene.Boxes.cs).
	static partial void BuildBoxes(GameObject root, LobbyGUIManager manager);
	// Booster buying and NPC boosters (LobbyScene.Boosters.cs), characters (LobbyScene.Characters.cs),
	// the lobby tutorial (LobbyScene.Tutorial.cs).
	static partial void BuildBoosters(GameObject root, LobbyGUIManager manager);
	static partial void BuildCharacters(GameObject root, LobbyGUIManager manager);
	static partial void BuildTutorial(GameObject root, LobbyGUIManager manager, GUITutorialManager tutorial);

	/// <summary>
	/// A Resources-relative path without an extension, as Resources.Load expects.
	/// </summary>
	public const string StageMapPath = "host/StageMap_theme1";

	// The stage-map prefab of the portal holding theme1: its stages, the theme and the player's
	// character; it has no ports.
	public static GameObject StageMap()
	{
		// Stage names are given in climbing order, and each name becomes the list item's name and
		// its m_stageDataName.
		return StageMap("theme1", "stage1", "stage2", "stage3");
	}

	/// <summary>
	/// These hooks run after the theme object exists, so a body can attach objects to the map or
	/// the theme.
	/// </summary>
	static partial void StageMapBoxes(GameObject map, GameObject theme);
	static partial void StageMapBoosters(GameObject map, GameObject theme);

	static GameObject StageMap(string themeName, params string[] stages)
	{
		// Root makes the map inactive, so its components do not wake until SetActive(true) at the
		// end.
		GameObject map = SceneKit.Root("StageMap_" + themeName, typeof(UIPanel), typeof(UIScrollView), typeof(GUIStageMapCtrl));
		GUIStageMapCtrl ctrl = map.GetComponent<GUIStageMapCtrl>();
		GameObject list = SceneKit.Child(map, "StageList");
		ctrl.m_stageListItemRoot = list.transform;
		// A vertical map, a screen high, scrolled over its stages as they climb left and right.
		map.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		// The clip region is centred at the origin, 640 wide and 1137 high.
		map.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 640f, 1137f);
		for (int i = 0; i < stages.Length; i++)
		{
			string stage = stages[i];
			GameObject item = SceneKit.Child(list, stage, typeof(UISprite), typeof(UIButton), typeof(Animator), typeof(GUIStageMapListItem));
			// Items alternate sides as they rise. For example, i=0 gives (-120, 0), i=1 gives
			// (120, 300) and i=2 gives (-120, 600).
			item.transform.localPosition = new Vector3(i % 2 == 0 ? -120f : 120f, 300f * i, 0f);
			GUIStageMapListItem listItem = item.GetComponent<GUIStageMapListItem>();
			listItem.m_stageDataName = stage;
			listItem.m_stageNameLabel = SceneKit.Label(item, "Label", "");
			listItem.m_starScoreIcon = new System.Collections.Generic.List<GameObject> { Sprite(item, "Star1", "map_star"), Sprite(item, "Star2", "map_star"), Sprite(item, "Star3", "map_star") };
			// Tapping a stage item calls OnStartGame on its GUIStageMapListItem.
			item.GetComponent<UIButton>().onClick.Add(new EventDelegate(listItem, "OnStartGame"));
		}
		GameObject theme = SceneKit.Child(map, themeName, typeof(GUIStageMapThemeCtrl));
		theme.GetComponent<GUIStageMapThemeCtrl>().m_themeInternalName = themeName;
		GameObject character = SceneKit.Child(map, "UserCharacter", typeof(Animator), typeof(AnimatorTransition));
		character.GetComponent<AnimatorTransition>().Set("Papa_Field_jump", "Papa_Field_down", 1f);
		ctrl.m_userCharacterAnim = character.GetComponent<Animator>();
		ctrl.m_userCharacterTransform = character.transform;
		// The field name is spelled as it is declared in GUIStageMapCtrl.
		ctrl.m_userCharacterPortraitTrnasform = SceneKit.Child(character, "Portrait").transform;
		StageMapBoxes(map, theme);
		StageMapBoosters(map, theme);
		// The map is never passed to Activate, so it is filled here. The three named fields stay
		// null instead of getting blank children.
		SceneKit.Fill(map, "m_guiStageMapPortPrev", "m_guiStageMapPortNext", "m_followTransform");
		map.SetActive(true);
		return map;
	}

	/// <summary>
	/// Not built with Panel and never hidden, so it has no close animator and is visible from the
	/// start.
	/// </summary>
	static GUIUserInfoPanel UserInfoPanel(GameObject root)
	{
		GUIUserInfoPanel info = SceneKit.Add<GUIUserInfoPanel>(root, "UserInfoPanel");
		info.m_heartSprite = SceneKit.Add<UISprite>(info.gameObject, "Heart");
		info.m_heartSprite.spriteName = "icon_heart";
		info.m_heartNumber = SceneKit.Label(info.m_heartSprite.gameObject, "HeartNumber", "");
		info.m_heartTimeLabel = SceneKit.Label(info.m_heartSprite.gameObject, "HeartTime", "");
		info.m_heartFullLabel = SceneKit.Label(info.m_heartSprite.gameObject, "HeartFull", "");
		info.m_goldSprite = SceneKit.Add<UISprite>(info.gameObject, "Gold");
		info.m_goldSprite.spriteName = "icon_gold";
		info.m_goldNumber = SceneKit.Label(info.m_goldSprite.gameObject, "GoldNumber", "");
		info.m_crystalSprite = SceneKit.Add<UISprite>(info.gameObject, "Crystal");
		info.m_crystalSprite.spriteName = "icon_crystal";
		info.m_crystalNumber = SceneKit.Label(info.m_crystalSprite.gameObject, "CrystalNumber", "");
		return info;
	}

	// A popup that GUICloseWindowAnim opens and hides.
	public static GameObject Panel(GameObject parent, string name, params System.Type[] components)
	{
		// Every popup gets Animator and GUICloseWindowAnim first, then the extra components in the
		// order given.
		GameObject go = SceneKit.Child(parent, name, typeof(Animator), typeof(GUICloseWindowAnim));
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	// The server popup (connecting, failed, session expired) with its OK button; also in the start scene.
	public static GUIServerLoadingPanel ServerLoadingPanel(GameObject root)
	{
		// The panel starts hidden. The Fail and SessionExpired children each get their own
		// OKButton, and both call the same OKBtnClicked.
		GameObject go = SceneKit.Hidden(Panel(root, "ServerLoadingPanel", typeof(GUIServerLoadingPanel)));
		GUIServerLoadingPanel panel = go.GetComponent<GUIServerLoadingPanel>();
		panel.m_connectingObject = SceneKit.Child(go, "Connecting", typeof(UISprite));
		panel.m_connectingObject.GetComponent<UISprite>().spriteName = "server_connecting";
		panel.m_failObject = SceneKit.Child(go, "Fail");
		panel.m_sessionExpiredObject = SceneKit.Child(go, "SessionExpired");
		SceneKit.Button(panel.m_failObject, "OKButton", panel, "OKBtnClicked");
		SceneKit.Button(panel.m_sessionExpiredObject, "OKButton", panel, "OKBtnClicked");
		return panel;
	}
}
