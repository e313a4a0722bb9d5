using UnityEngine;
using MibeRex;

// Fever, the character card, the boss and friends' markers in the game scene: the fever gauge and
// its hug-time panel, the card's skill gauge and passive-skill banner, the boss's HP bar, and the
// prefabs of cards, bosses and their flying effects.
public static partial class GameScene
{
	static readonly string[] s_cards = { "char_1", "char_2" };
	static readonly string[] s_bosses = { "boss_1" };

	static partial void RegisterCharacterPrefabs()
	{
		foreach (string name in s_cards)
		{
			string n = name;
			Engine.RegisterPrefab("MibeRex/Card_Game/" + n, delegate
			{
				GameObject card = new GameObject(n);
				card.AddComponent<Animator>();
				card.AddComponent<CharacterBase>();
				SceneKit.Add<UISprite>(card, "CardPortrait").spriteName = "card_" + n;
				return card;
			});
		}
		foreach (string name in s_bosses)
		{
			string n = name;
			Engine.RegisterPrefab("MibeRex/BossPrefab/" + n, delegate
			{
				GameObject boss = new GameObject(n);
				boss.AddComponent<Animator>();
				BossBase b = boss.AddComponent<BossBase>();
				b.attackPivot = SceneKit.Child(boss, "AttackPivot").transform;
				b.skillPivot = SceneKit.Child(boss, "SkillPivot").transform;
				SceneKit.Add<UISprite>(boss, "BossBody").spriteName = n;
				return boss;
			});
		}
		Register("MibeRex/SkillMovingEffect", typeof(ScoreUpSkillEffect));
		Register("MibeRex/BossSkillMovingEffect", typeof(BossSkillEffect));
		Register("MibeRex/AttackMovingEffect", typeof(AttackBlockEffect));
		Register("MibeRex/AttackMovingEffect2", typeof(AttackBlockEffect));
	}

	static partial void BuildCharacters(GameObject uiRoot, GameManager game, GameGUIManager gui)
	{
		// The fever gauge rises with the gauge and shows its background during the fever.
		GUIFeverGaugeCtrl fever = SceneKit.Child(uiRoot, "FeverGauge", typeof(SpriteRenderer), typeof(GUIFeverGaugeCtrl)).GetComponent<GUIFeverGaugeCtrl>();
		fever.m_maxYPosition = 100f;
		fever.m_normalColor = Color.white;
		fever.m_maxColor = Color.yellow;
		fever.m_feverColor = Color.red;
		fever.m_feverBg = SceneKit.Hidden(SceneKit.Child(fever.gameObject, "FeverBackground", typeof(UISprite)));
		fever.m_feverBg.GetComponent<UISprite>().spriteName = "fever_bg";
		GameObject hugTime = game.m_hugTimeStartPanel;
		hugTime.name = "HugTimeStartPanel";
		hugTime.AddComponent<UISprite>().spriteName = "hugtime_start";
		hugTime.AddComponent<HugTimePanelAnimation>();

		// The card's skill gauge and the banner its passive skill plays at the start.
		GUICardSkillGauge gauge = SceneKit.Child(uiRoot, "CardSkillGauge", typeof(GUICardSkillGauge)).GetComponent<GUICardSkillGauge>();
		gauge.m_gauge = SceneKit.Add<UISprite>(gauge.gameObject, "CardGauge");
		gauge.m_maxEffect = SceneKit.Hidden(SceneKit.Child(gauge.gameObject, "CardGaugeFull", typeof(UISprite)));
		gauge.m_maxEffect.GetComponent<UISprite>().spriteName = "card_gauge_full";
		GameObject passive = gui.m_guiCharacterPassiveSkillInfo.gameObject;
		passive.name = "PassiveSkillInfo";
		passive.AddComponent<Animator>().enabled = false;
		PassiveSkillAnimation banner = passive.AddComponent<PassiveSkillAnimation>();
		banner.m_banner = SceneKit.Hidden(SceneKit.Child(passive, "PassiveSkill", typeof(UISprite)));
		banner.m_banner.GetComponent<UISprite>().spriteName = "passive_skill";

		// The boss's HP bar: its portrait, the normal and the rage bars, the percentage.
		GUIBossHPBar bar = gui.m_guiBossHpBar;
		bar.name = "BossHPBar";
		bar.m_bossTexture.name = "BossIcon";
		bar.m_bossNormalHPBar.name = "BossHP";
		bar.m_bossNormalHPBar.gameObject.AddComponent<UISprite>().spriteName = "boss_hp";
		bar.m_bossRageHPBar.name = "BossRageHP";
		bar.m_bossRageHPBar.gameObject.AddComponent<UISprite>().spriteName = "boss_hp_rage";
		bar.m_bossRageHPBar.gameObject.SetActive(false);
		bar.m_bossHPPercent.name = "BossHPPercent";
		bar.gameObject.SetActive(false);
		// The boss's icon flies from the quest panel to the bar, whose tween's end shows the bar.
		GUIClearConditionCtrl bossCondition = gui.m_guiGameQuestCtrl.m_guiBossClearConditionCtrl;
		bossCondition.name = "BossClearCondition";
		bossCondition.m_tweener.duration = 0.5f;
		bossCondition.m_tweener.onFinished.Add(new EventDelegate(bossCondition, "OnFinished"));

	}
}
