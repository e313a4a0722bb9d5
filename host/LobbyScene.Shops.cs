/*
 * Builds the lobby's heart, shop, friend-ranking, social-connect, coupon and support UI in code,
 * on top of the user info panel the manager already holds. List-item builders go through Prefab,
 * which registers each one and loads it by path. The loaded object becomes a panel's or the
 * ranking's list-item prefab. FriendRank is public, so any GUIFriendRankCtrl can be filled in the
 * same way, and here it is applied to the stage info's ranking. The coupon and support panels open
 * from buttons on the menu panel, or on root when no menu panel is found.
 */
using UnityEngine;

// Hearts (the user info panel's buttons, the heart panel, sending and asking friends for hearts),
// the friends' ranking of the stage info, the gold and cash shops, the coupon and support panels.
public static partial class LobbyScene
{
	/// <summary>
	/// Each path is registered to the builder of the same name through Prefab.
	/// </summary>
	const string SendHeartItemPath = "host/SendHeartListItem", GoldShopItemPath = "host/GoldShopListItem";
	const string CashShopItemPath = "host/CashShopListItem", FriendRankItemPath = "host/FriendRankListItem";

	static partial void BuildShops(GameObject root, LobbyGUIManager manager)
	{
		// m_userInfoPanel must already be set on the manager before this runs, because its three
		// counter sprites are read here.
		GUIUserInfoPanel info = manager.m_userInfoPanel;
		// Each plus button is a child of the counter sprite it belongs to, and calls its own
		// opener on the user info panel.
		SceneKit.Button(info.m_heartSprite.gameObject, "HeartPlusButton", info, "OpenHeartPanel");
		SceneKit.Button(info.m_goldSprite.gameObject, "GoldPlusButton", info, "OpenGoldBuyPanel");
		SceneKit.Button(info.m_crystalSprite.gameObject, "CrystalPlusButton", info, "OpenCashBuyPanel");
		foreach (UISprite counter in new UISprite[] { info.m_heartSprite, info.m_goldSprite, info.m_crystalSprite })
		{
			// Each counter gets a TweenScale from 1.2 times its size, 0.3 s long. It is disabled
			// so it waits for the user info panel to play it.
			TweenScale pulse = counter.gameObject.AddComponent<TweenScale>();
			pulse.from = Vector3.one * 1.2f;
			pulse.duration = 0.3f;
			pulse.enabled = false;
		}

		manager.m_heartPanel = HeartPanel(root);
		manager.m_sendHeart = SendHeartPanel(root);
		// This button sits on root and calls OpenSendHeartPanel on the manager, not on the panel.
		SceneKit.Button(root, "SendHeartButton", manager, "OpenSendHeartPanel");
		manager.m_goldShopPanel = GoldShopPanel(root);
		manager.m_cashShopPanel = CashShopPanel(root);
		// Passing true finds the stage info even while it is inactive. A ranking control is added
		// only when the stage info has none, and with no stage info the ranking is skipped
		// entirely.
		GUIStageInfoCtrl stageInfo = root.GetComponentInChildren<GUIStageInfoCtrl>(true);
		if (stageInfo != null && stageInfo.m_friendRank == null)
			stageInfo.m_friendRank = SceneKit.Add<GUIFriendRankCtrl>(stageInfo.gameObject, "FriendRank");
		if (stageInfo != null)
			FriendRank(stageInfo.m_friendRank);
		manager.m_socialConnectPanel = SocialConnectPanel(root);

		// The same menu lookup as in BuildSettings: MenuPanel is a direct child of root, with root
		// as the fallback.
		Transform menuTransform = root.transform.Find("MenuPanel");
		GameObject menu = menuTransform != null ? menuTransform.gameObject : root;
		GameObject coupon = SceneKit.Hidden(Panel(root, "CouponPanel", typeof(GUICouponPanel)));
		GUICouponPanel couponPanel = coupon.GetComponent<GUICouponPanel>();
		// The label and the input share one object. Setting the input's label to that label makes
		// typed text land in m_couponNumberLabel, where the panel reads the coupon number.
		GameObject input = SceneKit.Child(coupon, "CouponInput", typeof(UILabel), typeof(UIInput));
		couponPanel.m_couponNumberLabel = input.GetComponent<UILabel>();
		input.GetComponent<UIInput>().label = couponPanel.m_couponNumberLabel;
		SceneKit.Button(coupon, "CouponApplyButton", couponPanel, "OnApply");
		SceneKit.Button(coupon, "CouponCloseButton", couponPanel, "OnClose");
		// The coupon and support panels open through their own Open methods, from buttons placed
		// on the menu.
		SceneKit.Button(menu, "CouponButton", couponPanel, "Open");

		GameObject support = SceneKit.Hidden(Panel(root, "SupportPanel", typeof(GUISupportPanel)));
		GUISupportPanel supportPanel = support.GetComponent<GUISupportPanel>();
		SceneKit.Button(support, "SupportRequestButton", supportPanel, "RequestSupport");
		SceneKit.Button(support, "SupportCloseButton", supportPanel, "OnClose");
		SceneKit.Button(menu, "SupportButton", supportPanel, "Open");
	}

	// A list-item prefab, registered under its path and loaded as the panel's field held it.
	static GameObject Prefab(string path, System.Func<GameObject> build)
	{
		// Registering comes first, so the load that follows returns the object this builder makes.
		Engine.RegisterPrefab(path, build);
		return Resources.Load<GameObject>(path);
	}

	static GUIHeartPanel HeartPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "HeartPanel", typeof(GUIHeartPanel)));
		GUIHeartPanel panel = go.GetComponent<GUIHeartPanel>();
		panel.m_titleLabel = SceneKit.Label(go, "HeartPanelTitle", "");
		panel.m_heartLabel = SceneKit.Label(go, "HeartPanelCount", "");
		panel.m_timeObject = SceneKit.Child(go, "HeartPanelTimer");
		panel.m_timeLabel = SceneKit.Label(panel.m_timeObject, "HeartPanelTime", "");
		panel.m_descriptionLabel = SceneKit.Label(go, "HeartPanelDescription", "");
		panel.m_grid = SceneKit.Add<UIGrid>(go, "HeartPanelButtons");
		// The three heart buttons are children of the grid, so the grid lays them out, and each
		// calls its own method on the panel.
		panel.m_heartBuyBtn = SceneKit.Button(panel.m_grid.gameObject, "BuyHeartButton", panel, "BuyHeart");
		panel.m_reqFriendBtn = SceneKit.Button(panel.m_grid.gameObject, "RequestHeartButton", panel, "RequestHeart");
		panel.m_adPlayBtn = SceneKit.Button(panel.m_grid.gameObject, "AdHeartButton", panel, "RequestAdHeart");
		SceneKit.Button(go, "HeartPanelCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	static GUISendHeart SendHeartPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "SendHeartPanel", typeof(GUISendHeart)));
		GUISendHeart panel = go.GetComponent<GUISendHeart>();
		panel.m_titleLabel = SceneKit.Label(go, "SendHeartTitle", "");
		panel.m_grid = SceneKit.Add<UIGrid>(go, "FriendList");
		panel.m_listItemPrefab = Prefab(SendHeartItemPath, SendHeartListItem);
		panel.m_sendBtn = SceneKit.Button(go, "SendButton", panel, "SendBtnClicked").GetComponent<UIButton>();
		// The send button's label is kept separately so the panel can change its text.
		panel.m_sendBtnLabel = SceneKit.Label(panel.m_sendBtn.gameObject, "SendButtonLabel", "");
		SceneKit.Button(go, "SendHeartCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	static GameObject SendHeartListItem()
	{
		GameObject go = SceneKit.Root("SendHeartListItem", typeof(GUISendHeartListItem));
		GUISendHeartListItem item = go.GetComponent<GUISendHeartListItem>();
		item.m_profilePhoto = SceneKit.Add<UITexture>(go, "FriendPhoto");
		item.m_nameLabel = SceneKit.Label(go, "FriendName", "");
		item.m_toggle = SceneKit.Child(go, "FriendToggle", typeof(UISprite), typeof(UIToggle)).GetComponent<UIToggle>();
		// ToggleChanged is added to the friend toggle's onChange, so each row is notified when it
		// is checked or unchecked.
		item.m_toggle.onChange.Add(new EventDelegate(item, "ToggleChanged"));
		go.SetActive(true);
		return go;
	}

	public static GUIGoldShopPanel GoldShopPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "GoldShopPanel", typeof(GUIGoldShopPanel)));
		GUIGoldShopPanel panel = go.GetComponent<GUIGoldShopPanel>();
		panel.m_curGoldLabel = SceneKit.Label(go, "GoldShopGold", "");
		panel.m_curCashLabel = SceneKit.Label(go, "GoldShopCrystal", "");
		panel.m_grid = SceneKit.Add<UIGrid>(go, "GoldShopList");
		panel.m_listItemPrefab = Prefab(GoldShopItemPath, GoldShopListItem);
		SceneKit.Button(go, "GoldShopCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	static GameObject GoldShopListItem()
	{
		GameObject go = SceneKit.Root("GoldShopListItem", typeof(GUIGoldShopListItem));
		GUIGoldShopListItem item = go.GetComponent<GUIGoldShopListItem>();
		item.m_goldImg = SceneKit.Add<UITexture>(go, "GoldIcon");
		item.m_isSaleSprite = SceneKit.Add<UISprite>(go, "GoldSale");
		// The sale sprite's name is set at build time. The item only has to show or hide it.
		item.m_isSaleSprite.spriteName = "icon_sale";
		item.m_amountLabel = SceneKit.Label(go, "GoldAmount", "");
		// The price label is a child of the buy button, which calls BuyBtnClicked on the item.
		item.m_priceLabel = SceneKit.Label(SceneKit.Button(go, "GoldBuyButton", item, "BuyBtnClicked"), "GoldPrice", "");
		go.SetActive(true);
		return go;
	}

	public static GUICashShopPanel CashShopPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "CashShopPanel", typeof(GUICashShopPanel)));
		GUICashShopPanel panel = go.GetComponent<GUICashShopPanel>();
		panel.m_curGoldLabel = SceneKit.Label(go, "CashShopGold", "");
		panel.m_curCashLabel = SceneKit.Label(go, "CashShopCrystal", "");
		panel.m_grid = SceneKit.Add<UIGrid>(go, "CashShopList");
		panel.m_listItemPrefab = Prefab(CashShopItemPath, CashShopListItem);
		SceneKit.Button(go, "CashShopCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	static GameObject CashShopListItem()
	{
		GameObject go = SceneKit.Root("CashShopListItem", typeof(GUICashShopListItem));
		GUICashShopListItem item = go.GetComponent<GUICashShopListItem>();
		item.m_cashImg = SceneKit.Add<UITexture>(go, "CrystalIcon");
		item.m_isSaleSprite = SceneKit.Add<UISprite>(go, "CrystalSale");
		item.m_isSaleSprite.spriteName = "icon_sale";
		item.m_amountLabel = SceneKit.Label(go, "CrystalAmount", "");
		// Same layout as the gold item, with crystal names and BuyBtnClicked on
		// GUICashShopListItem.
		item.m_priceLabel = SceneKit.Label(SceneKit.Button(go, "CrystalBuyButton", item, "BuyBtnClicked"), "CrystalPrice", "");
		go.SetActive(true);
		return go;
	}

	// A friends' ranking (stage info, stage clear): rows, and the connect (or invite) button over its label.
	public static void FriendRank(GUIFriendRankCtrl rank)
	{
		rank.m_listItemPrefab = Prefab(FriendRankItemPath, FriendRankListItem);
		rank.m_grid = SceneKit.Add<UIGrid>(rank.gameObject, "FriendRankList");
		// The social button's label is kept so the ranking can show either connect or invite on
		// the same button.
		rank.m_socialBtnLabel = SceneKit.Label(SceneKit.Button(rank.gameObject, "FriendSocialButton", rank, "SocialBtnClicked"), "FriendSocialLabel", "");
		// The description is a plain child object, kept so the ranking can show or hide it.
		rank.m_descriptionLabel = SceneKit.Child(rank.gameObject, "FriendRankDescription");
	}

	// Connecting to Facebook or Google: one object per state, OK on the finished ones.
	static GUISocialConnectPanel SocialConnectPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "SocialConnectPanel", typeof(GUISocialConnectPanel)));
		GUISocialConnectPanel panel = go.GetComponent<GUISocialConnectPanel>();
		// Six state objects, one for each of connecting, connected and failed, for each service.
		// Only the connected and failed states get an OK button.
		panel.m_connectingFacebook = SocialState(panel, "FacebookConnecting", "Connecting to Facebook...", false);
		panel.m_successFacebook = SocialState(panel, "FacebookConnected", "Connected to Facebook.", true);
		panel.m_failFacebook = SocialState(panel, "FacebookFailed", "Could not connect to Facebook.", true);
		panel.m_connectingGoogle = SocialState(panel, "GoogleConnecting", "Connecting to Google...", false);
		panel.m_successGoogle = SocialState(panel, "GoogleConnected", "Connected to Google.", true);
		panel.m_failGoogle = SocialState(panel, "GoogleFailed", "Could not connect to Google.", true);
		// The back key sends BackButtonClosePanel rather than OKBtnClicked, so the panel handles
		// back separately from OK.
		BackKey(go, go, "BackButtonClosePanel");
		return panel;
	}

	static GameObject SocialState(GUISocialConnectPanel panel, string name, string text, bool ok)
	{
		GameObject go = SceneKit.Child(panel.gameObject, name);
		// The state's name also prefixes its children: FacebookFailed gives FacebookFailedLabel
		// and FacebookFailedOK.
		SceneKit.Label(go, name + "Label", text);
		if (ok)
			SceneKit.Button(go, name + "OK", panel, "OKBtnClicked");
		return go;
	}

	static GameObject FriendRankListItem()
	{
		GameObject go = SceneKit.Root("FriendRankListItem", typeof(GUIFriendRankListItemCtrl));
		GUIFriendRankListItemCtrl item = go.GetComponent<GUIFriendRankListItemCtrl>();
		item.m_profilePhoto = SceneKit.Add<UITexture>(go, "RankPhoto");
		item.m_rankLabel = SceneKit.Label(go, "Rank", "");
		item.m_nameLabel = SceneKit.Label(go, "RankName", "");
		item.m_scoreLabel = SceneKit.Label(go, "RankScore", "");
		// The box line is a separate sprite for the item to style its row's frame.
		item.m_boxLineSprite = SceneKit.Add<UISprite>(go, "RankBox");
		go.SetActive(true);
		return go;
	}
}
