using MibeRex.GUITutorial;
using UnityEngine;

// "LobbyScene": LobbyGUIManager and the panels of the lobby entry, the user info (hearts, gold),
// the server popup, the menu's Facebook logout and the back key's quit panel.
public static partial class LobbyScene
{
	public const string Name = "LobbyScene";

	public static void Build()
	{
		GameObject root = SceneKit.Root("UI Root", typeof(UIRoot));
		UICamera camera = SceneKit.Child(root, "Camera", typeof(Camera), typeof(UICamera)).GetComponent<UICamera>();
		GUITutorialManager tutorial = SceneKit.Child(root, "GUITutorialManager", typeof(Animator), typeof(GUITutorialManager)).GetComponent<GUITutorialManager>();

		GameObject lobby = SceneKit.Child(root, "LobbyGUIManager", typeof(LobbyGUIManager));
		LobbyGUIManager manager = lobby.GetComponent<LobbyGUIManager>();
		manager.m_uiCamera = new UICamera[] { camera };
		manager.m_stageMapRoot = SceneKit.Child(lobby, "StageMapRoot").transform;
		manager.m_loadingAnimator = SceneKit.Child(lobby, "FieldLoading", typeof(Animator)).GetComponent<Animator>();
		manager.m_userInfoPanel = UserInfoPanel(root);
		manager.m_serverLoadingPanel = ServerLoadingPanel(root);
		StagePortalInfo portal = new StagePortalInfo();
		portal.themeNames = new string[] { "theme1" };
		portal.stagePortalPrefab = Resources.Load<GameObject>(StageMapPath);
		manager.m_stagePortalInfos.Add(portal);

		GameObject menu = SceneKit.Hidden(Panel(root, "MenuPanel", typeof(GUIMenuPanel)));
		SceneKit.Button(root, "MenuButton", menu.GetComponent<GUIMenuPanel>(), "OpenPanel");
		SceneKit.Button(menu, "FacebookLogoutButton", () => XCSingleton<SocialManager>.instance.LogoutFacebook());
		SceneKit.Button(menu, "CloseButton", menu.GetComponent<GUIMenuPanel>(), "ClosePanel");

		BackButtonManager back = SceneKit.Child(root, "BackButtonManager", typeof(BackButtonManager)).GetComponent<BackButtonManager>();
		back.m_guiTutorialManager = tutorial;
		back.m_gameQuitPanel = SceneKit.Hidden(Panel(root, "GameQuitPanel"));
		SceneKit.Button(back.m_gameQuitPanel, "YesButton", back, "OnYes");
		SceneKit.Button(back.m_gameQuitPanel, "NoButton", back, "OnNo");
		BuildStageInfo(root, manager);
		BuildShops(root, manager);
		BuildSettings(root, manager);
		BuildBoxes(root, manager);
		SceneKit.Activate(root);
	}

	// The panels of the stage info and the map (LobbyScene.Stage.cs), of hearts, friends, shops,
	// coupon and support (LobbyScene.Shops.cs), of settings and system (LobbyScene.Settings.cs).
	static partial void BuildStageInfo(GameObject root, LobbyGUIManager manager);
	static partial void BuildShops(GameObject root, LobbyGUIManager manager);
	static partial void BuildSettings(GameObject root, LobbyGUIManager manager);
	// Treasure boxes, star boxes, ports and field navigation (LobbyScene.Boxes.cs).
	static partial void BuildBoxes(GameObject root, LobbyGUIManager manager);

	public const string StageMapPath = "host/StageMap_theme1";

	// The stage-map prefab of the portal holding theme1: its stages, the theme and the player's
	// character; it has no ports.
	public static GameObject StageMap()
	{
		GameObject map = SceneKit.Root("StageMap_theme1", typeof(UIPanel), typeof(UIScrollView), typeof(GUIStageMapCtrl));
		GUIStageMapCtrl ctrl = map.GetComponent<GUIStageMapCtrl>();
		GameObject list = SceneKit.Child(map, "StageList");
		ctrl.m_stageListItemRoot = list.transform;
		foreach (string stage in new string[] { "stage1", "stage2", "stage3" })
		{
			GameObject item = SceneKit.Child(list, stage, typeof(UISprite), typeof(UIButton), typeof(Animator), typeof(GUIStageMapListItem));
			GUIStageMapListItem listItem = item.GetComponent<GUIStageMapListItem>();
			listItem.m_stageDataName = stage;
			listItem.m_stageNameLabel = SceneKit.Label(item, "Label", "");
			item.GetComponent<UIButton>().onClick.Add(new EventDelegate(listItem, "OnStartGame"));
		}
		SceneKit.Child(map, "theme1", typeof(GUIStageMapThemeCtrl)).GetComponent<GUIStageMapThemeCtrl>().m_themeInternalName = "theme1";
		GameObject character = SceneKit.Child(map, "UserCharacter", typeof(Animator));
		ctrl.m_userCharacterAnim = character.GetComponent<Animator>();
		ctrl.m_userCharacterTransform = character.transform;
		ctrl.m_userCharacterPortraitTrnasform = SceneKit.Child(character, "Portrait").transform;
		SceneKit.Fill(map, "m_guiStageMapPortPrev", "m_guiStageMapPortNext", "m_followTransform");
		map.SetActive(true);
		return map;
	}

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
		GameObject go = SceneKit.Child(parent, name, typeof(Animator), typeof(GUICloseWindowAnim));
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	// The server popup (connecting, failed, session expired) with its OK button; also in the start scene.
	public static GUIServerLoadingPanel ServerLoadingPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "ServerLoadingPanel", typeof(GUIServerLoadingPanel)));
		GUIServerLoadingPanel panel = go.GetComponent<GUIServerLoadingPanel>();
		panel.m_connectingObject = SceneKit.Child(go, "Connecting");
		panel.m_failObject = SceneKit.Child(go, "Fail");
		panel.m_sessionExpiredObject = SceneKit.Child(go, "SessionExpired");
		SceneKit.Button(panel.m_failObject, "OKButton", panel, "OKBtnClicked");
		SceneKit.Button(panel.m_sessionExpiredObject, "OKButton", panel, "OKBtnClicked");
		return panel;
	}
}
