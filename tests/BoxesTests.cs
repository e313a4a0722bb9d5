/*
 * Each test starts the app to the title and enters the lobby, sets the user's state directly
 * through UserDataManager (stage clears, gold, a port open), then clicks buttons by name and
 * checks labels, enabled states and saved counts. Clear feeds stage clears in the way a played
 * clear is recorded, StartToTitle waits for the title to finish, and SkipRewards steps the
 * treasure panel through its rewards. Tests that move the device clock put it back in a finally
 * block, even when an assertion fails. Every test ends by asserting that the engine logged no
 * errors.
 */
using UnityEngine;
using Xunit;

// Treasure boxes, star boxes, ports and the menu's theme list, in the lobby.
public class BoxesTests : HostFixture
{
	static UserDataManager User { get { return XCSingleton<UserDataManager>.instance; } }

	// Clears stages as the game records a clear (UserDataManager.OnStageClear), with these stars.
	static void Clear(int star, params string[] stages)
	{
		foreach (string stage in stages)
		{
			c2s.StageClear.StageClearInfo info = new c2s.StageClear.StageClearInfo();
			info.stage_id = DataManager.instance.GameStage.GetStageData(stage).ID;
			// The score follows the stars: 2 stars record 2000 points, 1 star records 1000.
			info.score = 1000 * star;
			info.star = star;
			info.clear_time = XCSingleton<TimeManager>.instance.CurUnixTime;
			User.OnStageClear(info);
		}
	}

	// A start up to the title's end, where the start button works.
	void StartToTitle()
	{
		Start();
		Animator title = Find("Title").GetComponent<Animator>();
		// Waits until the Scene_Title state has played through once (normalizedTime 1), then gives
		// the start button two more frames.
		RunUntil(() => title.GetCurrentAnimatorStateInfo(0).IsName("Scene_Title") && title.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
		Frames(2);
	}

	// Shows each reward of the open panel in turn until it closes.
	void SkipRewards()
	{
		// At most 10 rounds: each waits up to 120 frames for a reward to show or the panel to
		// close, shows it for 60 frames and skips it. A panel that never closes ends the loop, and
		// the assertion below then fails.
		for (int i = 0; i < 10 && Find("TreasureOpenPanel") != null; i++)
		{
			RunUntil(() => Find("TreasureOpenPanel") == null || Find("GoldReward") != null || Find("CashReward") != null || Find("BoosterReward") != null, 120);
			Frames(60);
			Click("SkipButton");
			Frames(2);
		}
		Assert.Null(Find("TreasureOpenPanel"));
	}

	int Boosters(string name)
	{
		BoosterInfo info = User.Booster.GetBoosterInfo(name);
		// A booster the user never had counts as 0, so sums taken before a box is opened need no
		// null checks.
		return info == null ? 0 : info.Count;
	}

	[Fact]
	public void FreeTreasureBoxAndItsTimerAcrossARestart()
	{
		StartToTitle();
		ToLobby();
		Assert.Equal("OPEN", Label("TreasureTime"));
		Click("TreasureBoxButton");
		Frames(2);
		Assert.True(Find("FreeOpenButton").GetComponent<UIButton>().isEnabled);
		// The two boosters are summed beforehand, so the box's gain of exactly 2 is checked
		// whatever counts the start gave.
		int boosters = Boosters("ready_add_turn") + Boosters("ingame_bomb1");
		Click("FreeOpenButton");
		SkipRewards();
		Assert.Equal(2, Boosters("ready_add_turn") + Boosters("ingame_bomb1") - boosters);
		Assert.Equal(User.UserData.Gold.ToString(), Label("GoldNumber"));
		Assert.StartsWith("3:59:", Label("TreasureTime"));
		long remain = User.UserData.TreasureOpenRemainTime;

		StartToTitle();
		ToLobby();
		// The remaining time read after the restart lies within one minute below the saved value,
		// so the restart neither reset nor lost the timer.
		Assert.InRange(User.UserData.TreasureOpenRemainTime, remain - System.TimeSpan.TicksPerMinute, remain);
		Assert.StartsWith("3:59:", Label("TreasureTime"));
		Click("TreasureBoxButton");
		Frames(2);
		Assert.False(Find("FreeOpenButton").GetComponent<UIButton>().isEnabled);
		try
		{
			// The advance covers the timer the label showed, so the free button turns back on and
			// the label reads OPEN.
			DeviceClock.Advance(4);
			Frames(2);
			Assert.True(Find("FreeOpenButton").GetComponent<UIButton>().isEnabled);
			Assert.Equal("OPEN", Label("TreasureTime"));
		}
		finally { DeviceClock.Reset(); }
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BuyATreasureBoxForItsCost()
	{
		StartToTitle();
		ToLobby();
		User.UserData.AddGold(1500);
		Click("TreasureBoxButton");
		Frames(2);
		Assert.Equal("1000", Label("BoxPrice"));
		Click("BuyBoxButton");
		Frames(2);
		Click("PopupYesButton");
		Assert.NotNull(Find("TreasureOpenPanel"));
		SkipRewards();
		// 1500 - 1000 = 500 gold left; the box's own gold rewards can raise that, up to 700.
		Assert.InRange(User.UserData.Gold, 500, 700);
		Assert.Equal("OPEN", Label("TreasureTime"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StarBoxReceivedOnceItsStarsAreReached()
	{
		StartToTitle();
		Clear(2, "stage1", "stage2");
		ToLobby();
		Click("StarBox");
		Frames(2);
		// Two stages at 2 stars each give 4 of theme1's 6 stars, too few for the box.
		Assert.Equal("4/6", Label("StarCount"));
		Assert.False(Find("ReceiveButton").GetComponent<UIButton>().isEnabled);
		Click("StarBoxCloseButton");
		Frames(40);

		Clear(2, "stage3");
		// The third clear brings theme1 to 6 stars, enough for the box.
		Assert.Equal(6, User.StageClearData.GetThemeStarNum("theme1"));
		Click("StarBox");
		Frames(2);
		Assert.Equal("6/6", Label("StarCount"));
		long gold = User.UserData.Gold;
		Click("ReceiveButton");
		Assert.Equal(gold + 500, User.UserData.Gold);
		Assert.True(User.StageClearData.GetStarBoxInfo("starbox_theme1").Received);
		Assert.NotNull(Find("ReceivedInfo"));
		// The gold label shows the new total only after the flying reward item has gone.
		RunUntil(() => Find("RewardMoveItem(Clone)") == null, 120);
		Frames(2);
		Assert.Equal((gold + 500).ToString(), Label("GoldNumber"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PortOpenedForGoldMovesTheMapToTheNextTheme()
	{
		StartToTitle();
		Clear(1, "stage1", "stage2", "stage3");
		User.UserData.AddGold(1000);
		ToLobby();
		PortInfo port = User.StageClearData.GetPortInfo("port_theme1");
		Assert.False(port.Passed);
		Assert.False(User.IsStageOpen(DataManager.instance.GameStage.GetStageData("stage4")));
		Frames(2);
		// With all three stages cleared, the port's timer shows just under an hour.
		Assert.StartsWith("0:59:", Label("PortTime"));
		Click("PortNext");
		Frames(2);
		Assert.Equal("600", Label("GoldPrice"));
		Assert.Equal("36", Label("CashPrice"));
		Click("PortGoldButton");
		Assert.True(port.Passed);
		// The gold price is paid: 1000 - 600 = 400.
		Assert.Equal(400, User.UserData.Gold);
		Assert.True(User.IsStageOpen(DataManager.instance.GameStage.GetStageData("stage4")));
		RunUntil(() => Find("StageMap_theme2(Clone)") != null, 300);
		Assert.Null(Find("StageMap_theme1(Clone)"));
		Assert.True(Find("stage4").GetComponent<UIButton>().isEnabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PortOpensFreeOnceItsTimeIsUp()
	{
		StartToTitle();
		Clear(1, "stage1", "stage2", "stage3");
		ToLobby();
		try
		{
			DeviceClock.Advance(1);
			Frames(2);
			Click("PortNext");
			Assert.True(User.StageClearData.GetPortInfo("port_theme1").Passed);
			// Opened free once its time was up: no gold was spent, and the achievement is
			// unlocked.
			Assert.Equal(0, User.UserData.Gold);
			Assert.Contains("ACHIEVEMENT_ID_PLACEHOLDER", SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockedAchievements);
			RunUntil(() => Find("StageMap_theme2(Clone)") != null, 300);
		}
		finally { DeviceClock.Reset(); }
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ThemeListMovesTheMapAndOpensTheStarReward()
	{
		StartToTitle();
		Clear(2, "stage1", "stage2", "stage3");
		ToLobby();
		Click("MenuButton");
		Frames(2);
		Assert.Equal("6/6", Find("theme_001").GetComponent<GUIFieldListItem>().m_starLabel.text);
		Assert.Equal("Get", Find("theme_001").GetComponent<GUIFieldListItem>().m_buttonLabel.text);
		Assert.Equal("Locked", Find("theme_002").GetComponent<GUIFieldListItem>().m_buttonLabel.text);
		// While theme2 is Locked, a click leaves the map on theme1.
		Click("theme_002");
		Frames(2);
		Assert.NotNull(Find("StageMap_theme1(Clone)"));

		// Records a port open directly, so theme2 unlocks without the port panel being used.
		c2s.PortOpen.PortOpenInfo open = new c2s.PortOpen.PortOpenInfo();
		open.port_id = DataManager.instance.Port.GetPortData("port_theme1").ID;
		open.price_type = 2;
		open.open_time = XCSingleton<TimeManager>.instance.CurUnixTime;
		User.OnPortOpen(open);
		Frames(1);
		Assert.Equal("Reward", Find("theme_002").GetComponent<GUIFieldListItem>().m_buttonLabel.text);
		// Once unlocked, the click closes the menu and moves the map to theme2.
		Click("theme_002");
		Frames(40);
		Assert.Null(Find("MenuPanel"));
		RunUntil(() => Find("StageMap_theme2(Clone)") != null, 300);

		Click("MenuButton");
		Click("ThemeRewardButton");
		Frames(2);
		Assert.Equal("6/6", Label("StarCount"));
		// The menu's reward marks the same starbox_theme1 that the StarBox button uses, and the
		// list then shows Done.
		Click("ReceiveButton");
		Assert.True(User.StageClearData.GetStarBoxInfo("starbox_theme1").Received);
		Frames(1);
		Assert.Equal("Done", Find("theme_001").GetComponent<GUIFieldListItem>().m_buttonLabel.text);
		Assert.Empty(Engine.Errors);
	}
}
