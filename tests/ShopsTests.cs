/*
 * Each test boots the game to the lobby, optionally through the Facebook login, changes hearts,
 * gold or essence directly or through the shop panels, and reads the results from counter labels
 * and system messages. Host settings for friends, store prices and the support reward are set
 * before the game starts. DeviceClock is advanced to let hours pass without running frames, and
 * Dispose resets it.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// Hearts and their refill, the heart panel, hearts with friends, the friends' ranking, the
// gold and cash shops, the coupon, the support reward, rewards flying in to their counters.
public class ShopsTests : HostFixture, IDisposable
{
	/// <summary>
	/// Friend ids, used as the keys of the host's friend list, as Facebook request recipients and,
	/// with an fb_ prefix, as server paths.
	/// </summary>
	const string Alice = "200000000000002", Bob = "200000000000003";

	UserData User { get { return XCSingleton<UserDataManager>.instance.UserData; } }

	// The title animation has run through, so the start button takes taps.
	void ToTitleEnd()
	{
		Animator title = Find("Title").GetComponent<Animator>();
		RunUntil(() => title.GetCurrentAnimatorStateInfo(0).IsName("Scene_Title") && title.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
		Frames(2);
	}

	void ToLobby(bool facebook)
	{
		Start();
		ToTitleEnd();
		if (facebook)
		{
			Click("FacebookButton");
			RunUntil(() => Find("FacebookButton") == null && Find("StartButton") != null);
		}
		ToLobby();
	}

	void WithFriends()
	{
		Settings.Friends = new Dictionary<string, string> { { Alice, "Alice" }, { Bob, "Bob" } };
	}

	// The system message shown, then closed with its OK button.
	string SystemMessage()
	{
		// The message is read only once no server loading panel is showing, and the helper returns
		// only after the system panel has closed.
		RunUntil(() => Find("SystemPanel") != null && Find("ServerLoadingPanel") == null);
		string text = Label("SystemDescription");
		Click("SystemOKButton");
		RunUntil(() => Find("SystemPanel") == null);
		return text;
	}

	void WaitClosed(string panel) { RunUntil(() => Find(panel) == null); }

	[Fact]
	public void HeartsRefillOverTimeAndAcrossRestart()
	{
		ToLobby(false);
		// From a full five hearts, using three leaves two, and the next refill is under thirty
		// minutes away.
		User.UseHeart(3);
		Frames(1);
		Assert.Equal("2", Label("HeartNumber"));
		Assert.StartsWith("29:", Label("HeartTime"));
		Frames(120);
		Assert.Equal("2", Label("HeartNumber"));

		// One hour at one heart every thirty minutes gives 2 + 2 = 4, and the timer restarts for
		// the next heart.
		DeviceClock.Advance(1);
		Frames(2);
		Assert.Equal("4", Label("HeartNumber"));
		Assert.StartsWith("29:", Label("HeartTime"));

		// Closed for another hour: the refill goes on from the saved clock, and stops at the maximum.
		Start();
		// The hour passes between start and title; 4 + 2 would be 6, so the count stops at the
		// maximum of 5.
		DeviceClock.Advance(1);
		ToTitleEnd();
		ToLobby();
		Assert.Equal("5", Label("HeartNumber"));
		Assert.Equal("FULL", Label("HeartFull"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeartPanel_BuyNotEnoughAndAd()
	{
		ToLobby(false);
		User.UseHeart(2);
		Click("HeartPlusButton");
		Assert.Equal("3", Label("HeartPanelCount"));
		Assert.NotNull(Find("HeartPanelTime"));
		// With no essence, the buy button opens the cash shop instead, and the hearts stay at 3.
		Click("BuyHeartButton");
		Assert.NotNull(Find("CashShopPanel"));
		Assert.Equal("3", Label("HeartNumber"));
		Click("CashShopCloseButton");
		WaitClosed("CashShopPanel");

		Click("HeartPlusButton");
		// Watching the ad adds one heart, taking 3 to 4, and closes the heart panel.
		Click("AdHeartButton");
		RunUntil(() => Label("HeartNumber") == "4");
		WaitClosed("HeartPanel");

		User.AddEssence(10);
		Click("HeartPlusButton");
		// With 10 essence the buy goes through: 4 + 5 = 9 hearts, above the refill maximum, and 10
		// - 9 = 1 essence left.
		Click("BuyHeartButton");
		Assert.Equal("Hearts refilled.", SystemMessage());
		Assert.Equal("9", Label("HeartNumber"));
		Assert.Equal("1", Label("CrystalNumber"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SendAndRequestHeartsWithFriends()
	{
		WithFriends();
		ToLobby(true);
		// The first lobby of the day asks to send hearts, every friend ticked.
		GUISendHeartListItem[] rows = Find("FriendList").GetComponentsInChildren<GUISendHeartListItem>();
		Assert.Equal(new[] { "Alice", "Bob" }, Array.ConvertAll(rows, r => r.m_nameLabel.text));
		Assert.True(rows[0].m_toggle.value && rows[1].m_toggle.value);
		Assert.True(UICamera.Click(rows[0].m_toggle.gameObject));
		Assert.True(UICamera.Click(rows[1].m_toggle.gameObject));
		Assert.False(Find("SendButton").GetComponent<UIButton>().isEnabled);
		Assert.True(UICamera.Click(rows[1].m_toggle.gameObject));
		Click("SendButton");
		WaitClosed("SendHeartPanel");
		Assert.Single(FB.SentRequests);
		Assert.Equal(new[] { Bob }, FB.SentRequests[0].To.ToArray());
		Assert.Equal(SocialMessageData.GetSocialMessageData(SocialMessageData.SocialMessageType.SendHeart), FB.SentRequests[0].Data);

		// Asking for hearts, then the wait of four hours before asking again.
		Click("HeartPlusButton");
		Click("RequestHeartButton");
		Assert.Equal("Ask for Heart", Label("SendHeartTitle"));
		Click("SendButton");
		WaitClosed("SendHeartPanel");
		Assert.Equal(2, FB.SentRequests.Count);
		Assert.Equal(new[] { Alice, Bob }, FB.SentRequests[1].To.ToArray());
		Assert.Equal(SocialMessageData.GetSocialMessageData(SocialMessageData.SocialMessageType.RequestHeart), FB.SentRequests[1].Data);
		Click("HeartPlusButton");
		// After asking, the request button is hidden until four hours of game clock have passed.
		Assert.Null(Find("RequestHeartButton"));
		Click("HeartPanelCloseButton");
		WaitClosed("HeartPanel");
		DeviceClock.Advance(4);
		Click("HeartPlusButton");
		Assert.NotNull(Find("RequestHeartButton"));
		Assert.Empty(Engine.Errors);
	}

	// Friends' clears of stage1 on the server, as their own games saved them.
	void FriendScores()
	{
		// Written after Start and before the login: each friend's id maps to a user, and that
		// user's stage1 clear holds the score the ranking shows.
		FirebaseStandIn.FirebaseUnityDatabase db = StandIns.Firebase.GetFirebaseUnityDatabase();
		db.UpdateChildrenToMainDatabase("{\"user_id\":\"alice\"}", "fb_" + Alice);
		db.UpdateChildrenToMainDatabase("{\"stage1\":{\"stage_internal_name\":\"stage1\",\"play_count\":3,\"score\":4200,\"star\":3}}", "user_alice/stage/stage_clear_info");
		db.UpdateChildrenToMainDatabase("{\"user_id\":\"bob\"}", "fb_" + Bob);
		db.UpdateChildrenToMainDatabase("{\"stage1\":{\"stage_internal_name\":\"stage1\",\"play_count\":1,\"score\":2500,\"star\":1}}", "user_bob/stage/stage_clear_info");
	}

	string[] Ranking()
	{
		List<string> rows = new List<string>();
		foreach (GUIFriendRankListItemCtrl row in Find("FriendRankList").GetComponentsInChildren<GUIFriendRankListItemCtrl>())
			rows.Add(row.m_rankLabel.text + " " + row.m_nameLabel.text + " " + row.m_scoreLabel.text);
		return rows.ToArray();
	}

	[Fact]
	public void FriendsRankingForAStage()
	{
		WithFriends();
		Start();
		FriendScores();
		ToTitleEnd();
		Click("FacebookButton");
		RunUntil(() => Find("FacebookButton") == null && Find("StartButton") != null);
		ToLobby();
		// The first lobby with friends opens the send-heart panel, which is closed first.
		Click("SendHeartCloseButton");
		WaitClosed("SendHeartPanel");
		Click("stage1");
		RunUntil(() => Find("FriendRankList") != null);
		// The ranking is ordered by score, highest first; with Facebook connected there is no
		// social button.
		Assert.Equal(new[] { "1 Alice 4200", "2 Bob 2500" }, Ranking());
		Assert.Null(Find("FriendSocialButton"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ConnectFromTheRanking()
	{
		WithFriends();
		Start();
		FriendScores();
		ToTitleEnd();
		ToLobby();
		Click("stage1");
		RunUntil(() => Find("FriendSocialButton") != null);
		Assert.Equal("Connect", Label("FriendSocialLabel"));
		Assert.Empty(Ranking());
		Click("FriendSocialButton");
		RunUntil(() => Find("FacebookConnectedOK") != null);
		// A new Facebook player keeps the local game: the friends' scores come in, no reload.
		Assert.Equal(new[] { "1 Alice 4200", "2 Bob 2500" }, Ranking());
		Assert.Null(Find("FriendSocialButton"));
		Click("FacebookConnectedOK");
		WaitClosed("SocialConnectPanel");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GoldShop()
	{
		ToLobby(false);
		Click("GoldPlusButton");
		// 1,000 gold costs 10 essence; with none, the buy opens the cash shop, the gold stays 0
		// and the gold shop closes.
		Assert.Equal("1,000", Label("GoldAmount"));
		Assert.Equal("10", Label("GoldPrice"));
		Click("GoldBuyButton");
		Assert.NotNull(Find("CashShopPanel"));
		Assert.Equal("0", Label("GoldNumber"));
		WaitClosed("GoldShopPanel");

		User.AddEssence(15);
		Click("GoldPlusButton");
		Click("GoldBuyButton");
		Assert.Equal("Gold bought.", SystemMessage());
		Assert.Equal("1,000", Label("GoldShopGold"));
		Assert.Equal("1,000", Label("GoldNumber"));
		Assert.Equal("5", Label("CrystalNumber"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CashShopRefusesThePurchase()
	{
		// The store's price text is shown as given; the purchase is then refused, and neither the
		// label nor the data gains essence.
		Settings.Products = new Dictionary<string, string> { { "essence_pack_1", "1,09 €" } };
		ToLobby(false);
		Click("CrystalPlusButton");
		Assert.Equal("10", Label("CrystalAmount"));
		Assert.Equal("1,09 €", Label("CrystalPrice"));
		Click("CrystalBuyButton");
		Assert.Equal("Could not buy essence.", SystemMessage());
		Assert.Equal("0", Label("CrystalNumber"));
		Assert.Equal(0, User.Essence);
		Assert.Empty(Engine.Errors);
	}

	string Coupon(string code)
	{
		Click("CouponButton");
		Find("CouponInput").GetComponent<UIInput>().value = code;
		Click("CouponApplyButton");
		return SystemMessage();
	}

	[Fact]
	public void CouponOnce()
	{
		ToLobby(false);
		Click("MenuButton");
		// An empty code and an unknown one are refused; WELCOME gives 1,000 gold and one
		// ready_add_turn booster, once, and stays used after a restart.
		Assert.Equal("Enter a coupon code.", Coupon(""));
		Assert.Equal("This coupon does not exist.", Coupon("NOPE"));
		Assert.Equal("Coupon used. Enjoy your reward!", Coupon("WELCOME"));
		Assert.Equal("1,000", Label("GoldNumber"));
		Assert.Equal(1, XCSingleton<UserDataManager>.instance.Booster.GetBoosterInfo("ready_add_turn").Count);
		Assert.Equal("This coupon was already used.", Coupon("WELCOME"));
		Assert.Equal("1,000", Label("GoldNumber"));

		Start();
		ToTitleEnd();
		ToLobby();
		Assert.Equal("1,000", Label("GoldNumber"));
		Click("MenuButton");
		Assert.Equal("This coupon was already used.", Coupon("WELCOME"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SupportRewardOnce()
	{
		// The host returns 30 items on the first support request; a second request fails and the
		// essence stays 30.
		Settings.SupportReward = 30;
		ToLobby(false);
		Click("MenuButton");
		Click("SupportButton");
		Click("SupportRequestButton");
		Assert.Equal("Sync done: 30 items restored.", SystemMessage());
		Assert.Equal("30", Label("CrystalNumber"));
		Click("SupportButton");
		Click("SupportRequestButton");
		Assert.Equal("Could not sync your data. Please try again.", SystemMessage());
		Assert.Equal(30, User.Essence);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RewardFliesToItsCounter()
	{
		ToLobby(false);
		LobbyGUIManager lobby = XCSingleton<LobbyGUIManager>.instance;
		// The flying item starts at the menu button; the gold is added to the data at once, but
		// the counter shows 0 until the item arrives.
		lobby.CreateRewardMoveItem(new RewardData(REWARD_TYPE.RT_GOLD, "100", null), Find("MenuButton").transform);
		User.AddGold(100);
		Frames(2);
		GameObject item = Find("RewardMoveItem(Clone)");
		Assert.NotNull(item);
		Assert.Equal("100", item.GetComponentInChildren<UILabel>().text);
		Assert.Equal("0", Label("GoldNumber"));
		RunUntil(() => Find("RewardMoveItem(Clone)") == null, 120);
		Frames(1);
		Assert.Equal("100", Label("GoldNumber"));
		// Once the item is gone, the counter reads 100 and the gold icon's scale tween has
		// started.
		Assert.True(lobby.m_userInfoPanel.m_goldSprite.GetComponent<TweenScale>().tweenFactor > 0f);
		Assert.Empty(Engine.Errors);
	}

	public new void Dispose()
	{
		// Puts the game clock back before the base teardown, so advanced hours do not carry into
		// the next test.
		DeviceClock.Reset();
		base.Dispose();
	}
}
