using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MibeRex;
using Xunit;
using static GameplayBoard;

// Boosters: bought in the lobby and in game, the NPC's timed booster, ready boosters chosen on the
// stage info and applied before play, in-game bombs on a tapped block. Ready and in-game boosters
// are locked on stages 1-3.
public class BoosterTests : HostFixture
{
	static UserDataManager User { get { return XCSingleton<UserDataManager>.instance; } }

	static int Count(string booster) { return User.Booster.GetBoosterInfo(booster).Count; }

	// The lobby with stages 1-5 cleared by the test console, on the map of stage5.
	void LobbyAtStage5(bool facebook = false)
	{
		Lobby(facebook);
		Click("TestConsoleButton");
		Program.Run("type FromInput stage5");
		Program.Run("type ToInput stage5");
		Click("RefreshButton");
		RunUntil(() => Find("stage5") != null && Find("TestConsole") == null);
	}

	// Short of gold, buying opens the gold shop and its close brings the panel back; with gold,
	// the price is paid and the booster counted, in the lobby and in game; both kept after a restart.
	[Fact]
	public void BuyBoosterInLobbyAndInGame()
	{
		LobbyAtStage5(true);
		List<ProtoBuf.IExtensible> sent = RecordPackets();
		Click("stage5");
		Click("ReadyItem2");
		Assert.Equal("500", Label("BuyBoosterPrice"));
		Click("BuyBoosterButton");
		RunUntil(() => Find("GoldShopPanel") != null && Find("BuyBoosterPanel") == null);
		Click("GoldShopCloseButton");
		RunUntil(() => Find("BuyBoosterPanel") != null);
		User.UserData.AddGold(1000);
		Click("BuyBoosterButton");
		RunUntil(() => Find("BuyBoosterPanel") == null);
		Assert.Equal(500, User.UserData.Gold);
		Assert.Equal(1, Count("ready_special_block"));
		Assert.Equal("1", Find("ReadyItem2").transform.Find("Count").GetComponent<UILabel>().text);

		EnterStage("stage5", "test_boosters");
		Click("BoosterButton1");
		Assert.Equal("300", Label("BuyBoosterPrice"));
		Click("BuyBoosterButton");
		RunUntil(() => Find("BuyBoosterPanel") == null);
		Assert.Equal(200, User.UserData.Gold);
		Assert.Equal(1, Count("ingame_bomb1"));
		Assert.Equal("1", Find("BoosterButton1").transform.Find("Count").GetComponent<UILabel>().text);
		Assert.Equal(new[] { 2, 5 }, sent.OfType<c2s.BoosterBuy>().Select(p => p.infos[0].booster_id));
		Assert.Empty(Engine.Errors);

		Start();
		Frames(300);
		ToLobby();
		Assert.Equal(200, User.UserData.Gold);
		Assert.Equal(1, Count("ready_special_block"));
		Assert.Equal(1, Count("ingame_bomb1"));
	}

	// The NPC's booster opens with stage1; its panel counts down an hour, then gives one.
	[Fact]
	public void NpcBoosterAfterItsTimer()
	{
		LobbyAtStage5();
		Click("NpcBooster");
		RunUntil(() => Find("NpcBoosterPanel") != null);
		Assert.Equal("0", Label("NpcBoosterCount"));
		Assert.StartsWith("0:59:", Label("NpcBoosterTime"));
		Assert.False(Find("NpcBoosterReceiveButton").GetComponent<UIButton>().isEnabled);
		Program.Run("clock +1");
		Frames(2);
		Assert.Equal("00:00:00", Label("NpcBoosterTime"));
		Click("NpcBoosterReceiveButton");
		Assert.Equal(1, Count(LobbyScene.NpcBoosterName));
		RunUntil(() => Find("NpcBoosterPanel") == null, 200);
		Assert.Empty(Engine.Errors);
	}

	// All four chosen on stage5's info panel are spent, and before play add 3 turns,
	// make 2 bombs, break stones and double colour 1's respawn; then the board takes input.
	[Fact]
	public void ReadyBoostersApplyBeforePlay()
	{
		LobbyAtStage5();
		foreach (string name in new[] { "ready_add_turn", "ready_special_block", "ready_destroy_block", LobbyScene.NpcBoosterName })
			User.Booster.AddBooster(name, 1);
		Click("stage5");
		for (int i = 1; i <= 4; i++)
			Click("ReadyItem" + i);
		Assert.Equal(4, Enumerable.Range(1, 4).Count(i => Find("ReadyItem" + i).GetComponent<UISprite>().spriteName == "item_slot2"));
		Click("GameStartButton");
		RunUntil(() => Application.loadedLevelName == "MibeRex" && Game != null && Game.gamePhase == GAME_PHASE.WAITFORSTART);
		TapIntro();
		Assert.Equal(23, Game.gameCondition.gameOverConditions[0].GetMaxCount());
		int stones = 0, bombs = 0;
		for (int i = 0; i < GameManager.MaxBlockNumber; i++)
		{
			BlockController b = Game.GetBlockByIndex(i);
			if (b != null && b.GetBlockData().BlockDataName == "Stone") stones++;
			if (b != null && b.GetBlockData().BlockDataName == "Booster_Bomb") bombs++;
		}
		Assert.True(stones < 4, stones + " stones");
		Assert.Equal(2, bombs);
		Assert.Equal(2, Game.CurrentStageData.RespawnBlockTypes.Count(t => t == BLOCK_TYPE.BLOCK_1));
		foreach (string name in new[] { "ready_add_turn", "ready_special_block", "ready_destroy_block", LobbyScene.NpcBoosterName })
			Assert.Equal(0, Count(name));
		Assert.Empty(Engine.Errors);
	}

	// The button arms the booster (its tip shows, the drag handler gives way), a tap
	// on a block fires it, one is spent (c2s.BoosterUse) and the board shows its effect.
	[Theory]
	[InlineData("ingame_bomb1", 1, 2, 3)]
	[InlineData("ingame_bomb2", 2, 3, 2)]
	[InlineData("ingame_bomb3", 3, 2, 3)]
	[InlineData("ingame_bomb4", 4, 2, 3)]
	public void InGameBoosterHitsTheTappedBlock(string booster, int button, int x, int y)
	{
		LobbyAtStage5(true);
		List<ProtoBuf.IExtensible> sent = RecordPackets();
		User.Booster.AddBooster(booster, 2);
		EnterStage("stage5", "test_boosters");
		BlockController[,] before = new BlockController[6, 6];
		for (int i = 0; i < 6; i++)
			for (int j = 0; j < 6; j++) before[i, j] = At(i, j);
		Click("BoosterButton" + button);
		Assert.True(Game.IsUsingInGameBooster);
		Assert.NotNull(Find("GUIBoosterInfo"));
		Program.Run(string.Format("touch c{0},{1}", x, y));
		bool changed = false;
		for (int i = 0; i < 1800 && (Game.IsUsingInGameBooster || Game.gamePhase != GAME_PHASE.INPUTABLE); i++)
		{
			Engine.RunFrame();
			BlockController t = At(x, y);
			changed |= t != null && (booster == "ingame_bomb2" ? t.GetBlockData().BlockDataName == "Booster_Bomb" : t.IsSpecial && t.SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW && t.GetBlockData().BlockSubType == BLOCK_TYPE.BLOCK_4);
		}
		Assert.Equal(GAME_PHASE.INPUTABLE, Game.gamePhase);
		Assert.Equal(1, Count(booster));
		Assert.Single(sent.OfType<c2s.BoosterUse>());
		Assert.Empty(Engine.Errors);
		switch (booster)
		{
			case "ingame_bomb1":
				// The plus around (2,3) breaks; below it and beside it stay.
				foreach (int[] c in new[] { new[] { 2, 3 }, new[] { 1, 3 }, new[] { 3, 3 }, new[] { 2, 2 }, new[] { 2, 4 } })
					Assert.NotSame(before[c[0], c[1]], At(c[0], c[1]));
				foreach (int[] c in new[] { new[] { 2, 1 }, new[] { 1, 2 }, new[] { 3, 2 }, new[] { 0, 3 }, new[] { 4, 3 }, new[] { 5, 5 } })
					Assert.Same(before[c[0], c[1]], At(c[0], c[1]));
				break;
			case "ingame_bomb2":
				// A bomb, mixed with the column bomb below it: three whole columns break.
				Assert.True(changed, "no Booster_Bomb at the tapped cell");
				for (int i = 2; i <= 4; i++)
					Assert.NotSame(before[i, 0], At(i, 0));
				Assert.Same(before[0, 0], At(0, 0));
				Assert.Same(before[5, 0], At(5, 0));
				break;
			case "ingame_bomb3":
				// Every lone (face-off) block breaks; the bottom row's left pair stays (its right pair
				// breaks in the cascade that follows).
				Assert.Same(before[0, 0], At(0, 0));
				Assert.Same(before[1, 0], At(1, 0));
				Assert.NotSame(before[2, 0], At(2, 0));
				Assert.NotSame(before[5, 0], At(5, 0));
				Assert.True(Game.Score >= 310, "score " + Game.Score);
				break;
			case "ingame_bomb4":
				// The tapped 4 became the rainbow of 4s: the 4s break, the bottom row's others stay.
				Assert.True(changed, "no rainbow of 4s at the tapped cell");
				Assert.NotSame(before[1, 1], At(1, 1));
				Assert.NotSame(before[5, 1], At(5, 1));
				Assert.Same(before[0, 0], At(0, 0));
				Assert.Same(before[2, 0], At(2, 0));
				break;
		}
	}
}
