/*
 * Builds the lobby's treasure-box, star-box and port UI in code, and registers the builders for
 * the map and list-item objects that the lobby later loads by path. RegisterBoxPrefabs pairs each
 * path constant with a builder method. BuildBoxes and the panel builders then pass those same
 * paths to Resources.Load. BuildBoxes makes each panel under root and stores it on the
 * LobbyGUIManager, where the rest of the lobby reaches it. StageMapBoxes runs for each theme of a
 * stage map and reads the theme, port and stage tables from DataManager to decide which ports that
 * map gets.
 */
using UnityEngine;

// Treasure boxes (the lobby button, the box panel, the open panel), the star box and port panels,
// the menu's theme list, the map of theme2, and the star boxes and ports of the stage maps.
public static partial class LobbyScene
{
	/// <summary>
	/// Public, unlike the other paths: it is both registered to StageMap2 and loaded in BuildBoxes
	/// as theme2's portal prefab.
	/// </summary>
	public const string StageMap2Path = "host/StageMap_theme2";
	/// <summary>
	/// Each path is registered to the builder method of the same name in RegisterBoxPrefabs.
	/// </summary>
	const string TreasureCardPath = "host/TreasureCard", FieldListItemPath = "host/FieldListItem", RewardMoveItemPath = "host/RewardMoveItem";

	/// <summary>
	/// BuildBoxes, TreasureOpenPanel and FieldNavigation load these same paths with Resources.Load,
	/// so the builders registered here are what those loads are meant to find.
	/// </summary>
	public static void RegisterBoxPrefabs()
	{
		Engine.RegisterPrefab(StageMap2Path, StageMap2);
		Engine.RegisterPrefab(TreasureCardPath, TreasureCard);
		Engine.RegisterPrefab(FieldListItemPath, FieldListItem);
		Engine.RegisterPrefab(RewardMoveItemPath, RewardMoveItem);
	}

	static partial void BuildBoxes(GameObject root, LobbyGUIManager manager)
	{
		// The portal entry ties the theme name theme2 to its loaded map prefab. It is appended to
		// the manager's list, so entries for other themes stay in place.
		StagePortalInfo portal = new StagePortalInfo();
		portal.themeNames = new string[] { "theme2" };
		portal.stagePortalPrefab = Resources.Load<GameObject>(StageMap2Path);
		manager.m_stagePortalInfos.Add(portal);
		manager.m_loadingAnimator.gameObject.AddComponent<AnimatorTransition>().Set("LoadingComplete", "field_loading_end");
		manager.m_rewardMoveItemPrefab = Resources.Load<GameObject>(RewardMoveItemPath);

		// The click is wired by hand to BtnClicked on the same object's GUITreasureBoxCtrl. The
		// time label is a child of the time sprite, so deactivating the sprite's object also hides
		// the label.
		GUITreasureBoxCtrl button = SceneKit.Child(root, "TreasureBoxButton", typeof(UISprite), typeof(UIButton), typeof(GUITreasureBoxCtrl)).GetComponent<GUITreasureBoxCtrl>();
		button.GetComponent<UIButton>().onClick.Add(new EventDelegate(button, "BtnClicked"));
		button.m_timeSprite = SceneKit.Add<UISprite>(button.gameObject, "TreasureTimeSprite");
		button.m_timeLabel = SceneKit.Label(button.m_timeSprite.gameObject, "TreasureTime", "");
		button.m_backgroundTween = SceneKit.Add<TweenScale>(button.gameObject, "Background");
		button.m_newIcon = Sprite(button.gameObject, "New", "icon_new");
		// Each panel builder returns its component, and the manager keeps it as the single
		// reference other lobby code uses to open that panel.
		manager.m_treasureBoxPanel = TreasureBoxPanel(root);
		manager.m_treasureOpenPanel = TreasureOpenPanel(root);
		manager.m_starBoxPanel = StarBoxPanel(root);
		manager.m_portPanel = PortPanel(root);
		// FieldNavigation needs a GUIMenuPanel already under root. Passing true lets the search
		// also find it while the menu is inactive.
		FieldNavigation(root.GetComponentInChildren<GUIMenuPanel>(true));
	}

	static GUITreasureBoxPanel TreasureBoxPanel(GameObject root)
	{
		GUITreasureBoxPanel panel = SceneKit.Hidden(Panel(root, "TreasureBoxPanel", typeof(GUITreasureBoxPanel))).GetComponent<GUITreasureBoxPanel>();
		GameObject go = panel.gameObject;
		// The free box's texture starts as this same Texture object, which the panel also keeps in
		// m_shadowBoxTexture.
		panel.m_shadowBoxTexture = new Texture();
		panel.m_shadowBoxTexture.name = "box_shadow";
		panel.m_freeObject = SceneKit.Child(go, "Free");
		panel.m_freeBoxTexture = SceneKit.Add<UITexture>(panel.m_freeObject, "FreeBox");
		panel.m_freeBoxTexture.mainTexture = panel.m_shadowBoxTexture;
		panel.m_timeLabel = SceneKit.Label(panel.m_freeObject, "FreeTime", "");
		panel.m_timeSlider = SceneKit.Add<UISlider>(panel.m_freeObject, "FreeTimeSlider");
		panel.m_freeOpenBtn = SceneKit.Button(panel.m_freeObject, "FreeOpenButton", panel, "FreeOpenBtnClicked").GetComponent<UIButton>();
		// The ad group mirrors the free group's time label, slider and open button, but is wired
		// to AdOpenBtnClicked.
		GameObject ad = SceneKit.Child(go, "Ad");
		panel.m_adTimeLabel = SceneKit.Label(ad, "AdTime", "");
		panel.m_adTimeSlider = SceneKit.Add<UISlider>(ad, "AdTimeSlider");
		panel.m_adOpenBtn = SceneKit.Button(ad, "AdOpenButton", panel, "AdOpenBtnClicked").GetComponent<UIButton>();
		// Only one box item is built, at index 0, and its buy button calls OnBtnDown on the item
		// rather than on the panel.
		GameObject itemObject = SceneKit.Child(go, "BoxItem1", typeof(GUITreasureBoxItem));
		GUITreasureBoxItem item = itemObject.GetComponent<GUITreasureBoxItem>();
		item.m_index = 0;
		item.m_boxTexture = SceneKit.Add<UITexture>(itemObject, "BoxImage");
		item.m_boxNameLabel = SceneKit.Label(itemObject, "BoxName", "");
		// The buy button's own UISprite becomes the price sprite, and the price label is made as
		// its child.
		GameObject buy = SceneKit.Button(itemObject, "BuyBoxButton", item, "OnBtnDown");
		item.m_priceSprite = buy.GetComponent<UISprite>();
		item.m_priceLabel = SceneKit.Label(buy, "BoxPrice", "");
		SceneKit.Button(go, "TreasureCloseButton", panel, "ClosePanel");
		// The back key sends ClosePanel to the panel's own object, the same method the close
		// button calls, so both ways out go through one handler.
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	// Hidden until a box opens; it hides itself when the last reward is skipped.
	static GUITreasureOpenPanel TreasureOpenPanel(GameObject root)
	{
		// The Animator, TreasureOpenAnimation and the panel sit on one object, so the animator
		// kept in m_animator is the one on the panel itself.
		GameObject go = SceneKit.Hidden(SceneKit.Child(root, "TreasureOpenPanel", typeof(Animator), typeof(TreasureOpenAnimation), typeof(GUITreasureOpenPanel)));
		GUITreasureOpenPanel panel = go.GetComponent<GUITreasureOpenPanel>();
		panel.m_animator = go.GetComponent<Animator>();
		// The box is drawn by a SpriteRenderer, not an NGUI widget like the rest of the panel.
		panel.m_boxSpriteRenderer = SceneKit.Add<SpriteRenderer>(go, "Box");
		panel.m_goldObject = Sprite(go, "GoldReward", "gold_icon");
		panel.m_goldLabel = SceneKit.Label(panel.m_goldObject, "GoldAmount", "");
		panel.m_cashObject = Sprite(go, "CashReward", "cash_icon");
		panel.m_cashLabel = SceneKit.Label(panel.m_cashObject, "CashAmount", "");
		// Each reward kind gets its own group object (gold, cash, card, booster), with its labels
		// as children, so one group can be shown or hidden as a whole.
		panel.m_cardObject = SceneKit.Child(go, "CardReward");
		panel.m_cardPrefab = Resources.Load<GameObject>(TreasureCardPath);
		panel.m_cardIconRoot = SceneKit.Child(panel.m_cardObject, "CardIcon").transform;
		panel.m_cardNameLabel = SceneKit.Label(panel.m_cardObject, "CardName", "");
		panel.m_cardNumLabel = SceneKit.Label(panel.m_cardObject, "CardAmount", "");
		panel.m_boosterObject = SceneKit.Child(go, "BoosterReward");
		panel.m_boosterIcon = SceneKit.Add<UITexture>(panel.m_boosterObject, "BoosterIcon");
		panel.m_boosterNameLabel = SceneKit.Label(panel.m_boosterObject, "BoosterName", "");
		panel.m_boosterNumLabel = SceneKit.Label(panel.m_boosterObject, "BoosterAmount", "");
		SceneKit.Button(go, "SkipButton", panel, "SkipBtnClicked");
		return panel;
	}

	static GUIStarBoxPanel StarBoxPanel(GameObject root)
	{
		GUIStarBoxPanel panel = SceneKit.Hidden(Panel(root, "StarBoxPanel", typeof(GUIStarBoxPanel))).GetComponent<GUIStarBoxPanel>();
		GameObject go = panel.gameObject;
		// Five gauge textures are named by step: index i gets the name starbox_gauge plus i+1, so
		// index 0 is starbox_gauge1 and index 4 is starbox_gauge5.
		panel.m_gaugeTextures = new Texture2D[5];
		for (int i = 0; i < 5; i++)
		{
			panel.m_gaugeTextures[i] = new Texture2D();
			panel.m_gaugeTextures[i].name = "starbox_gauge" + (i + 1);
		}
		panel.m_gaugeTexture = SceneKit.Add<UITexture>(go, "StarBoxGauge");
		panel.m_barGaugeSlider = SceneKit.Add<UISlider>(go, "StarSlider");
		panel.m_barGaugeLabel = SceneKit.Label(go, "StarCount", "");
		// The effect's TweenScale is on a child object, so scaling it leaves the gauge and labels
		// untouched.
		panel.m_effectTweenObject = SceneKit.Child(go, "Effect", typeof(TweenScale));
		panel.m_effectLightObject = Sprite(go, "Light", "starbox_light");
		// The reward group holds the icon, the label and the receive button. The received sprite
		// is kept apart, so the panel can show one or the other.
		panel.m_rewardInfo = SceneKit.Child(go, "RewardInfo");
		panel.m_rewardSprite = SceneKit.Add<UISprite>(panel.m_rewardInfo, "RewardIcon");
		panel.m_rewardLabel = SceneKit.Label(panel.m_rewardInfo, "Reward", "");
		panel.m_rewardBtn = SceneKit.Button(panel.m_rewardInfo, "ReceiveButton", panel, "ReceiveBtnClicked").GetComponent<UIButton>();
		panel.m_receiveInfo = Sprite(go, "ReceivedInfo", "starbox_received");
		SceneKit.Button(go, "StarBoxCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	static GUIPortPanel PortPanel(GameObject root)
	{
		GUIPortPanel panel = SceneKit.Hidden(Panel(root, "PortPanel", typeof(GUIPortPanel))).GetComponent<GUIPortPanel>();
		GameObject go = panel.gameObject;
		panel.m_timeLabel = SceneKit.Label(go, "PortOpenTime", "");
		panel.m_timeSlider = SceneKit.Add<UISlider>(go, "PortOpenTimeSlider");
		// Button returns the button's object, so each price label is created as the child of the
		// button it prices.
		panel.m_goldPriceLabel = SceneKit.Label(SceneKit.Button(go, "PortGoldButton", panel, "GoldBtnClicked"), "GoldPrice", "");
		panel.m_cashPriceLabel = SceneKit.Label(SceneKit.Button(go, "PortCashButton", panel, "CashBtnClicked"), "CashPrice", "");
		SceneKit.Button(go, "PortCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	// The theme list inside the menu panel: one item a theme, made when the menu first opens.
	static void FieldNavigation(GUIMenuPanel menu)
	{
		// Only the list's parts are set up here. m_menuPanel points the control back at the menu
		// that holds it.
		GUIFieldNavigationCtrl nav = SceneKit.Add<GUIFieldNavigationCtrl>(menu.gameObject, "FieldNavigation");
		nav.m_grid = SceneKit.Add<UIGrid>(nav.gameObject, "FieldGrid");
		nav.m_menuPanel = menu;
		nav.m_fieldListItemPref = Resources.Load<GameObject>(FieldListItemPath);
	}

	// The map of theme2, across the port from theme1.
	public static GameObject StageMap2()
	{
		// The theme's internal name comes first, then the four stages its map holds, stage4
		// through stage7.
		return StageMap("theme2", "stage4", "stage5", "stage6", "stage7");
	}

	// A theme's star box, and the ports that lead out of its map: next from a theme whose stage
	// starts a port, previous into a theme that has a previous one.
	static partial void StageMapBoxes(GameObject map, GameObject theme)
	{
		// The theme's internal name keys everything below: the star box name, the theme data
		// lookup and both port lookups.
		string themeName = theme.GetComponent<GUIStageMapThemeCtrl>().m_themeInternalName;
		GUIStageMapStarboxCtrl box = SceneKit.Child(theme, "StarBox", typeof(UISprite), typeof(UIButton), typeof(Animator), typeof(GUIStageMapStarboxCtrl)).GetComponent<GUIStageMapStarboxCtrl>();
		box.GetComponent<UIButton>().onClick.Add(new EventDelegate(box, "BtnClicked"));
		// For example, theme2 gives starbox_theme2.
		box.m_starboxName = "starbox_" + themeName;
		box.m_gaugeSprite = SceneKit.Add<SpriteRenderer>(box.gameObject, "Gauge");
		// Same five-step naming as the star box panel's gauge: index 0 is starbox_gauge1, index 4
		// is starbox_gauge5.
		box.m_gaugeSprites = new Sprite[5];
		for (int i = 0; i < 5; i++)
		{
			box.m_gaugeSprites[i] = new Sprite();
			box.m_gaugeSprites[i].name = "starbox_gauge" + (i + 1);
		}
		GUIStageMapCtrl ctrl = map.GetComponent<GUIStageMapCtrl>();
		GameThemeData data = DataManager.instance.GameTheme.GetThemeData(themeName);
		// PortOf returns null when no port starts in this theme. In that case no next port is
		// built and m_guiStageMapPortNext is left as it was.
		if (PortOf(themeName) != null)
			ctrl.m_guiStageMapPortNext = Port(map, "PortNext", PortOf(themeName), true);
		// The previous port is the one leaving the previous theme. For a theme whose PrevThemeName
		// is theme1, it is the port whose start stage lies in theme1, shown here with isNext
		// false.
		if (!string.IsNullOrEmpty(data.PrevThemeName))
			ctrl.m_guiStageMapPortPrev = Port(map, "PortPrev", PortOf(data.PrevThemeName), false);
	}

	// The port that leaves a theme: its start stage lies in it.
	static string PortOf(string theme)
	{
		// Scans ports in list order and returns the first match, so when two ports start in one
		// theme the later one is never returned. It makes one stage lookup per port.
		foreach (PortData port in DataManager.instance.Port.GetPortList())
			if (DataManager.instance.GameStage.GetStageData(port.StartConditionStage).Theme == theme)
				return port.InternalName;
		// Null means no port in the list starts from a stage of this theme.
		return null;
	}

	static GUIStageMapPortCtrl Port(GameObject map, string name, string portName, bool isNext)
	{
		// The port button, animator and control share one object. The timer is a separate child so
		// its label and slider can be shown or hidden together.
		GameObject go = SceneKit.Child(map, name, typeof(UISprite), typeof(UIButton), typeof(Animator), typeof(AnimatorTransition), typeof(GUIStageMapPortCtrl));
		go.GetComponent<AnimatorTransition>().Set("on_port_open", "Port_Open");
		GUIStageMapPortCtrl port = go.GetComponent<GUIStageMapPortCtrl>();
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(port, "BtnClicked"));
		port.m_portName = portName;
		// m_isNext is true for PortNext and false for PortPrev, as StageMapBoxes passes, so the
		// same control type serves both directions.
		port.m_isNext = isNext;
		port.m_animator = go.GetComponent<Animator>();
		port.m_timeObject = SceneKit.Child(go, "PortTimer");
		port.m_timeLabel = SceneKit.Label(port.m_timeObject, "PortTime", "");
		port.m_timeSlider = SceneKit.Add<UISlider>(port.m_timeObject, "PortTimeSlider");
		return port;
	}

	// The card that the open panel shows for a card reward.
	static GameObject TreasureCard()
	{
		// The card object carries only a GUICharacterListItem. SceneKit.Fill runs on it before it
		// is activated.
		GameObject card = SceneKit.Root("TreasureCard", typeof(GUICharacterListItem));
		SceneKit.Fill(card);
		// Each builder here ends with SetActive(true), so the object it returns is active whatever
		// state SceneKit.Root left it in.
		card.SetActive(true);
		return card;
	}

	// One theme of the menu's list: a tap moves the map there; its star-box button opens the box.
	static GameObject FieldListItem()
	{
		GameObject go = SceneKit.Root("FieldListItem", typeof(UISprite), typeof(UIButton), typeof(GUIFieldListItem));
		GUIFieldListItem item = go.GetComponent<GUIFieldListItem>();
		// The item's own button moves the map. The star button and the reward button below both
		// call OnGetRewardBtn, so either one asks for the reward.
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(item, "OnMoveToThemeBtn"));
		item.m_themeTexture = SceneKit.Add<UITexture>(go, "ThemeIcon");
		item.m_themeNameLabel = SceneKit.Label(go, "ThemeName", "");
		item.m_lockObject = Sprite(go, "Lock", "icon_lock");
		item.m_starSlider = SceneKit.Add<UISlider>(go, "ThemeStarSlider");
		item.m_starLabel = SceneKit.Label(go, "ThemeStars", "");
		item.m_starButton = SceneKit.Button(go, "ThemeStarButton", item, "OnGetRewardBtn").GetComponent<UIButton>();
		item.m_rewardButton = SceneKit.Button(go, "ThemeRewardButton", item, "OnGetRewardBtn").GetComponent<UIButton>();
		// The reward button's sprite and its label are kept so the item can restyle that button by
		// itself.
		item.m_buttonSprite = item.m_rewardButton.GetComponent<UISprite>();
		item.m_buttonLabel = SceneKit.Label(item.m_rewardButton.gameObject, "ThemeRewardLabel", "");
		go.SetActive(true);
		return go;
	}

	// The reward that flies from the star box to the user's totals.
	static GameObject RewardMoveItem()
	{
		GameObject go = SceneKit.Root("RewardMoveItem", typeof(UISprite), typeof(TweenPosition), typeof(GUIRewardMoveItem));
		GUIRewardMoveItem item = go.GetComponent<GUIRewardMoveItem>();
		item.m_sprite = go.GetComponent<UISprite>();
		item.m_tweenPosition = go.GetComponent<TweenPosition>();
		// TweenFinished is added to the position tween's onFinished, so the item is called when
		// its flight ends.
		item.m_tweenPosition.onFinished.Add(new EventDelegate(item, "TweenFinished"));
		item.m_label = SceneKit.Label(go, "RewardAmount", "");
		go.SetActive(true);
		return go;
	}
}
