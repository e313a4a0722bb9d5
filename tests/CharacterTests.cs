using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MibeRex;
using Xunit;

// Fever, character cards in a stage, boss stages, friends' markers on the scenery, and
// the characters in the lobby.
public class CharacterTests : HostFixture
{
	const string Alice = "200000000000002";

	static UserDataManager User { get { return XCSingleton<UserDataManager>.instance; } }

	// The lobby, after the title; with Facebook the game talks to the server stand-in (and asks
	// once to send hearts). The user's data may be set before the lobby is built.
	void Lobby(bool facebook = false, System.Action before = null, System.Action atStart = null)
	{
		Start();
		if (atStart != null) atStart();
		Frames(300);
		if (!facebook)
		{
			if (before != null) before();
			ToLobby();
			return;
		}
		Click("FacebookButton");
		RunUntil(() => Find("FacebookButton") == null && Find("StartButton") != null);
		ToLobby();
		RunUntil(() => Find("SendHeartCloseButton") != null);
		Click("SendHeartCloseButton");
		if (before == null) return;
		// The server's data, loaded at the start, came after: the user's data is set in the lobby,
		// which is then entered again.
		before();
		GUILoadingCtrl.LoadLevel("LobbyScene");
		RunUntil(() => Application.loadedLevelName != "LobbyScene");
		RunUntil(() => Application.loadedLevelName == "LobbyScene" && Find("Loading UI Root") == null && Find("StageList") != null);
	}

	void Equip(string card, int id, int level)
	{
		User.CharacterCard.AddCharacterInfo(card, 1, level, 0);
		User.UserData.EquippedCard = id;
	}

	static void SetPrivate(object owner, string field, object value)
	{
		owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(owner, value);
	}

	static int MoveLimit { get { return Game.gameCondition.gameOverConditions.First(c => c != null).GetMaxCount(); } }

	[Fact]
	public void FeverFillsFromMatchesCombosAndDamage_RunsThreeTurns()
	{
		Lobby();
		StartStage("stage1");
		Assert.Equal(120, Game.feverGaugeMax);
		PlayHintedMove();
		int gauge = Game.feverGauge;
		// A group of four (4), the first combo (2) and four blocks damaged (1 each).
		Assert.True(gauge >= 10, "gauge " + gauge);

		// Full: the hug time starts, lasts three turns, and the gauge starts again from empty.
		SetPrivate(Game, "m_feverGauge", Game.feverGaugeMax - 1);
		PlayHintedMove();
		Assert.Equal(FEVER_PHASE.FEVER_PLAYING, Game.feverPhase);
		Assert.Equal(1, Game.feverModeTurn);
		Assert.NotNull(Find("FeverBackground"));
		for (int turn = 2; turn <= 3; turn++)
		{
			PlayHintedMove();
			Assert.Equal(turn, Game.feverModeTurn);
		}
		PlayHintedMove();
		Assert.Equal(FEVER_PHASE.FEVER_WAIT, Game.feverPhase);
		Assert.True(Game.feverGauge < 30, "gauge " + Game.feverGauge);
		Assert.Null(Find("FeverBackground"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CardEssenceFillsTheGaugeAndFiresTheSkill_PassiveSkillsAtTheStart()
	{
		// Rex at level 5: two more turns at the start; his skill adds 1000 points when the gauge is full.
		Lobby(false, () => Equip("char_1", 1, 5));
		StartStage("stage1");
		Assert.Equal(22, MoveLimit);
		CharacterBase card = Game.characterController;
		Assert.Equal(15, card.MaxEssense);
		bool fired = false;
		for (int i = 0; i < 10 && !fired && !Game.IsGameEnd; i++)
		{
			int before = Game.Score, essence = card.CurrentEssense;
			PlayHintedMove();
			Assert.True(card.CurrentEssense > essence || card.CurrentEssense == 0);
			fired = card.CurrentEssense < essence && Game.Score - before >= 1000;
		}
		Assert.True(fired, "the card's skill did not fire");

		// Dino: at the start 300 points, a bomb made from a normal block, a hit on a Stone.
		Program.Run("click PauseButton");
		Program.Run("click ExitButton");
		Program.Run("click OKButton");
		RunUntil(() => Application.loadedLevelName == "LobbyScene" && Find("Loading UI Root") == null, 1200);
		Equip("char_2", 2, 1);
		EnterStage("stage2");
		Assert.True(Game.Score >= 300, "score " + Game.Score);
		Assert.Equal(1, Blocks.Count(b => b.IsSpecial));
		Assert.True(12 > Blocks.Where(b => b.GetBlockData().BlockDataName == "Stone").Sum(b => b.CurHP), "no Stone hit");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BossStage_AttacksRageSkillsStunAndTheClear()
	{
		Lobby(false, () => User.StageClearData.AddStageInfoForTest("stage6"));
		EnterStage("stage6");
		BossBase boss = Game.bossController;
		Assert.Equal(300, boss.maxHp);
		Assert.Equal("100%", Label("BossHPPercent"));
		bool rage = false, stone = false, stunned = false, blocked = false;
		for (int i = 0; i < 25 && !Game.IsGameEnd; i++)
		{
			int hp = boss.hp, gauge = Game.feverGauge;
			// The boss's skill blocking_fever_gauge(1): the gauge does not rise in the turn after it.
			bool blocking = Private<int>(Game, "m_feverGaugeBlockingTurn") > 0;
			PlayHintedMove();
			Assert.True(boss.hp < hp || Game.IsGameEnd, "no attack reached the boss");
			Assert.True(!blocking || Game.feverGauge <= gauge, "the blocked gauge rose");
			blocked |= blocking;
			rage |= boss.isRageMode && Find("BossRageHP") != null;
			stone |= Enumerable.Range(0, GameManager.MaxBlockNumber).Any(b => Game.GetBlockByIndex(b) != null && Game.GetBlockByIndex(b).GetBlockData().BlockDataName == "Stone");
			stunned |= Private<bool>(boss, "m_isStunned");
		}
		Assert.True(boss.IsDead);
		Assert.True(rage && stone && stunned && blocked, "rage " + rage + ", boss skill " + stone + ", stun " + stunned + ", fever blocked " + blocked);
		RunUntil(() => Find("GUIGameClear") != null, 3000);
		Assert.Equal("boss_1_dead", Find("m_bossIcon").GetComponent<UITexture>().mainTexture.name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FriendsMarkerWhenTheScorePassesTheirs()
	{
		Settings.Friends = new Dictionary<string, string> { { Alice, "Alice" } };
		Lobby(true, null, () =>
		{
			FirebaseStandIn.FirebaseUnityDatabase db = StandIns.Firebase.GetFirebaseUnityDatabase();
			db.UpdateChildrenToMainDatabase("{\"user_id\":\"alice\"}", "fb_" + Alice);
			db.UpdateChildrenToMainDatabase("{\"stage1\":{\"stage_internal_name\":\"stage1\",\"play_count\":1,\"score\":100,\"star\":1}}", "user_alice/stage/stage_clear_info");
		});
		StartStage("stage1");
		string marker = null;
		for (int i = 0; i < 5 && marker == null; i++)
		{
			Input.SetMouse(Vector3.zero, false);
			PlayHintedMove();
			GameObject friend = Find("FriendName");
			marker = friend == null ? null : friend.GetComponent<UILabel>().text;
		}
		Assert.Equal("friend Alice", marker);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CharactersEquipLevelUpConvertAndTheNewBadge()
	{
		Lobby(true, () =>
		{
			User.StageClearData.AddStageInfoForTest("stage3");
			User.AddReward(REWARD_TYPE.RT_CHAR, 3, 1);
			User.UserData.AddGold(600);
		});
		List<ProtoBuf.IExtensible> sent = RecordPackets();
		Assert.NotNull(Find("CharacterNew"));
		Click("CharacterButton");
		RunUntil(() => Find("CharacterPanel") != null);
		Assert.Equal("Rex", Label("CharacterName"));
		Assert.NotNull(Find("c_2").transform.Find("NotOwned"));

		Click("EquipButton");
		Assert.Equal(1, User.UserData.EquippedCard);
		Assert.NotNull(Find("UnequipButton"));
		Assert.Equal("char_1", Find("CharacterPortrait").GetComponent<UITexture>().mainTexture.name);

		Click("LevelUpButton");
		RunUntil(() => Find("CharacterLevelUpPanel") != null);
		Assert.Equal("500", Label("LevelUpPrice"));
		Click("LevelUpConfirmButton");
		RunUntil(() => Find("LevelUpEffect") != null);
		Frames(150);
		Click("LevelUpEffectOKButton");
		RunUntil(() => Find("CharacterLevelUpPanel") == null);
		CharacterCardInfo rex = User.CharacterCard.GetCharacterInfo("char_1");
		Assert.Equal(2, rex.Level);
		Assert.Equal(2, rex.Num);
		Assert.Equal(100, User.UserData.Gold);

		Click("ConvertButton");
		RunUntil(() => Find("MileageConvertPanel") != null);
		Assert.Equal("1/2", Label("ConvertCount"));
		Click("ConvertPlusButton");
		Click("ConvertConfirmButton");
		RunUntil(() => Find("MileageConvertPanel") == null);
		Assert.Equal(0, rex.Num);
		Assert.Equal(2, User.UserData.CardMileage);
		Assert.Equal("2/100", Label("Mileage"));

		// Closing the panel clears the "new" badge; the server stand-in has the card and the equip.
		Click("CharacterCloseButton");
		Frames(60);
		Assert.Null(Find("CharacterNew"));
		Assert.Contains(sent, p => p is c2s.CharacterEquip);
		Assert.Contains(sent, p => p is c2s.CharacterLevelUp);
		Assert.Contains(sent, p => p is c2s.CharacterConvert);
		FirebaseStandIn.FirebaseUnityDatabase db = StandIns.Firebase.GetFirebaseUnityDatabase();
		Assert.Contains("\"char_1\":{\"num\":0,\"level\":2", db.Read("user_local-user/characters"));
		Assert.Contains("\"equipped_card\":1,\"card_mileage\":2", db.Read("user_local-user/info"));
		Assert.Empty(Engine.Errors);

		// Saved on the device too: a new start of the app has them.
		Start();
		Frames(10);
		Assert.Equal(1, User.UserData.EquippedCard);
		Assert.Equal(2, User.CharacterCard.GetCharacterInfo("char_1").Level);
	}
}
