/*
 * Builds the stage info popup and the booster-buy popup under one GUIGameStageInfo child of root,
 * and assigns each widget to its controller field. It also makes the flying star that RankStarMove
 * returns. Both popups start hidden, and their buttons reach the controllers through EventDelegate
 * method names. Every field set here is non-null, so the later SceneKit.Fill leaves it alone and
 * makes no blank object for it.
 */
using UnityEngine;

// The stage info panel (GUIGameStageInfo): name, description, stars, goals, boss, ready-booster
// slots, the start and close buttons, and the booster-buy panel it opens.
public static partial class LobbyScene
{
	static partial void BuildStageInfo(GameObject root, LobbyGUIManager manager)
	{
		// The manager reaches the whole stage info popup through this reference.
		GUIGameStageInfo info = SceneKit.Add<GUIGameStageInfo>(root, "GameStageInfo");
		manager.m_gameStageInfo = info;
		// Panel gives the popup its Animator and GUICloseWindowAnim before GUIStageInfoCtrl.
		// Hidden keeps it closed until it is opened.
		GameObject panel = SceneKit.Hidden(Panel(info.gameObject, "StageInfoPanel", typeof(GUIStageInfoCtrl)));
		GUIStageInfoCtrl ctrl = panel.GetComponent<GUIStageInfoCtrl>();
		info.m_normalGUIStageInfoCtrl = ctrl;
		ctrl.m_stageName = SceneKit.Label(panel, "StageName", "");
		ctrl.m_stageDescription = SceneKit.Label(panel, "StageDescription", "");
		// The array length and the loop bound are both 3, which yields ClearStar1 to ClearStar3.
		ctrl.m_clearStars = new GameObject[3];
		for (int i = 0; i < 3; i++)
			ctrl.m_clearStars[i] = Sprite(panel, "ClearStar" + (i + 1), "star_on");
		ctrl.m_blockSpriteGrid = SceneKit.Add<UIGrid>(panel, "Goals");
		ctrl.m_blockSprite = new UI2DSprite[3];
		ctrl.m_blockLabel = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			// Goal frame i holds both m_blockSprite[i] and m_blockLabel[i], so the two arrays
			// share one index for each goal.
			GameObject frame = SceneKit.Child(ctrl.m_blockSpriteGrid.gameObject, "Goal" + (i + 1));
			ctrl.m_blockSprite[i] = SceneKit.Add<UI2DSprite>(frame, "Block");
			ctrl.m_blockLabel[i] = SceneKit.Label(frame, "Count", "");
		}
		ctrl.m_bossSprite = SceneKit.Add<UI2DSprite>(SceneKit.Child(panel, "Boss"), "BossIcon");
		ctrl.m_guiStageReadyItemCtrl = new GUIStageReadyItemCtrl[4];
		for (int i = 0; i < 4; i++)
			ctrl.m_guiStageReadyItemCtrl[i] = SceneKit.Child(panel, "ReadyItem" + (i + 1), typeof(GUIStageReadyItemCtrl)).GetComponent<GUIStageReadyItemCtrl>();
		// Both start buttons call the same GameStart method. The price label sits under the bonus
		// button.
		ctrl.m_normalStageStartBtnObject = SceneKit.Button(panel, "GameStartButton", ctrl, "GameStart");
		ctrl.m_specialStageStartBtnObject = SceneKit.Button(panel, "BonusStartButton", ctrl, "GameStart");
		ctrl.m_specialStagePriceLabel = SceneKit.Label(ctrl.m_specialStageStartBtnObject, "Price", "");
		SceneKit.Button(panel, "CloseButton", ctrl, "ClosePanel");

		// The buy panel is a sibling of the stage panel, not its child. Deactivating the stage
		// panel therefore does not make the buy panel inactive in the hierarchy.
		GameObject buy = SceneKit.Hidden(Panel(info.gameObject, "BuyBoosterPanel", typeof(GUIBuyBoosterCtrl)));
		info.m_buyBoosterCtrl = buy.GetComponent<GUIBuyBoosterCtrl>();
		SceneKit.Button(buy, "BuyButton", info.m_buyBoosterCtrl, "BoosterBuy");
		SceneKit.Button(buy, "CloseButton", info.m_buyBoosterCtrl, "OnClosePanel");
	}

	// A star flying from a cleared stage to its theme's star box (XCObjectPool "RankStarMove").
	public static GameObject RankStarMove()
	{
		// Root creates the object inactive. Without the SetActive call below, the returned star
		// would stay inactive.
		GameObject star = SceneKit.Root("RankStarMove", typeof(UISprite), typeof(TweenPosition), typeof(XCAutoTimeDesroyer_Particle));
		star.GetComponent<UISprite>().spriteName = "map_star";
		star.GetComponent<XCAutoTimeDesroyer_Particle>().m_duration = 1f;
		star.SetActive(true);
		return star;
	}

	/// <summary>
	/// Returns the GameObject rather than the UISprite, because the star fields store objects.
	/// </summary>
	static GameObject Sprite(GameObject parent, string name, string sprite)
	{
		UISprite s = SceneKit.Add<UISprite>(parent, name);
		s.spriteName = sprite;
		return s.gameObject;
	}
}
