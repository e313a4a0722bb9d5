/*
 * Wires the lobby's booster widgets into controls the LobbyGUIManager already holds and builds the
 * ones it lacks. BuildBoosters fills each stage-info ready slot, adds a tooltip with one arrow per
 * slot, renames and fills the stage-info buy panel, and creates the hidden NPC booster panel that
 * it stores on the manager. BuyBoosterPanel builds a separate buy panel for the game scene and
 * shares FillBuyBooster with the stage-info panel, so both panels carry the same child names.
 * StageMapBoosters adds an NPC booster button and its speech controller to one stage map.
 */
using UnityEngine;

// Boosters in the lobby: the stage info's ready-booster slots and their tooltip, the booster-buy
// panel (also in the game), the NPC booster panel and, on each stage map, the NPC with its timed booster.
public static partial class LobbyScene
{
	/// <summary>
	/// StageMapBoosters gives this booster name to each map NPC's control; as a public const, every
	/// caller sees the same value.
	/// </summary>
	public const string NpcBoosterName = "npc_respawn_prob";

	static partial void BuildBoosters(GameObject root, LobbyGUIManager manager)
	{
		GUIStageInfoCtrl info = manager.m_gameStageInfo.m_normalGUIStageInfoCtrl;
		// Each slot's sprite goes on the slot's own object, while the icon, count and four state
		// icons go on children.
		foreach (GUIStageReadyItemCtrl item in info.m_guiStageReadyItemCtrl)
		{
			GameObject go = item.gameObject;
			item.m_slotSprite = go.AddComponent<UISprite>();
			item.m_itemTexture = SceneKit.Add<UITexture>(go, "Icon");
			item.m_npcIconTexture = SceneKit.Add<UITexture>(go, "NpcIcon");
			item.m_itemNumber = SceneKit.Label(go, "Count", "");
			item.m_checkObject = Sprite(go, "Check", "icon_check");
			item.m_plusObject = Sprite(go, "Plus", "icon_plus");
			item.m_freeObject = Sprite(go, "Free", "icon_free");
			item.m_lockObject = Sprite(go, "Lock", "icon_lock");
		}
		// The tooltip is hidden until the stage info shows it, and its label is a child so it
		// hides with it.
		info.m_tooltipObject = SceneKit.Hidden(SceneKit.Child(info.gameObject, "Tooltip"));
		info.m_tooltipLabel = SceneKit.Label(info.m_tooltipObject, "TooltipText", "");
		// The arrow array is sized from the slot array, so arrow i belongs to slot i: four slots
		// give Arrow1 to Arrow4.
		info.m_tooltipArrowObjects = new GameObject[info.m_guiStageReadyItemCtrl.Length];
		for (int i = 0; i < info.m_tooltipArrowObjects.Length; i++)
			info.m_tooltipArrowObjects[i] = SceneKit.Child(info.m_tooltipObject, "Arrow" + (i + 1));

		GUIBuyBoosterCtrl buy = manager.m_gameStageInfo.m_buyBoosterCtrl;
		// The stage-info panel's buttons must already exist under these names with a UISprite, or
		// Find returns null. The chained assignment gives the object and its sprite the same new
		// name, so "BuyButton" becomes "BuyBoosterButton", the name BuyBoosterPanel gives its own
		// buy button.
		foreach (string name in new[] { "BuyButton", "CloseButton" })
		{
			Transform button = buy.transform.Find(name);
			button.name = button.GetComponent<UISprite>().spriteName = name == "BuyButton" ? "BuyBoosterButton" : "BuyBoosterCloseButton";
		}
		// The display fields are set to new children, replacing any earlier values.
		FillBuyBooster(buy);

		// The panel is built hidden, and manager.m_npcBoosterPanel points to it at the end.
		GameObject npc = SceneKit.Hidden(Panel(root, "NpcBoosterPanel", typeof(GUINPCBoosterPanel)));
		GUINPCBoosterPanel panel = npc.GetComponent<GUINPCBoosterPanel>();
		panel.m_boosterTexture = SceneKit.Add<UITexture>(npc, "NpcBoosterIcon");
		panel.m_numLabel = SceneKit.Label(npc, "NpcBoosterCount", "");
		panel.m_amountLabel = SceneKit.Label(npc, "NpcBoosterAmount", "");
		panel.m_lockSprite = SceneKit.Add<UISprite>(npc, "NpcBoosterLock");
		panel.m_lockSprite.spriteName = "icon_lock";
		panel.m_timeSlider = SceneKit.Add<UISlider>(npc, "NpcBoosterTimer");
		// The time label sits under the slider, so the two move together.
		panel.m_timeLabel = SceneKit.Label(panel.m_timeSlider.gameObject, "NpcBoosterTime", "");
		panel.m_descriptionLabel = SceneKit.Label(npc, "NpcBoosterDescription", "");
		// Only the UIButton on SceneKit.Button's result is kept, as m_receiveBtn.
		panel.m_receiveBtn = SceneKit.Button(npc, "NpcBoosterReceiveButton", panel, "ReceiveBtnClicked").GetComponent<UIButton>();
		SceneKit.Button(npc, "NpcBoosterCloseButton", panel, "ClosePanel");
		manager.m_npcBoosterPanel = panel;
	}

	// The booster-buy panel of the game scene: icon, amount, description, price, the balance, buy and close.
	public static GUIBuyBoosterCtrl BuyBoosterPanel(GameObject parent)
	{
		// The panel is hidden from the start; GameScene.Boosters swaps it in for the booster
		// control's own buy panel.
		GameObject go = SceneKit.Hidden(Panel(parent, "BuyBoosterPanel", typeof(GUIBuyBoosterCtrl)));
		GUIBuyBoosterCtrl buy = go.GetComponent<GUIBuyBoosterCtrl>();
		SceneKit.Button(go, "BuyBoosterButton", buy, "BoosterBuy");
		SceneKit.Button(go, "BuyBoosterCloseButton", buy, "OnClosePanel");
		FillBuyBooster(buy);
		return buy;
	}

	/// <summary>
	/// Both buy panels get their fields here. The price, gold and crystal values are children of
	/// their icons, so each value hides with its icon.
	/// </summary>
	static void FillBuyBooster(GUIBuyBoosterCtrl buy)
	{
		GameObject go = buy.gameObject;
		buy.m_boosterTexture = SceneKit.Add<UITexture>(go, "BuyBoosterIcon");
		buy.m_boosterAmountLabel = SceneKit.Label(go, "BuyBoosterAmount", "");
		buy.m_boosterDescriptionLabel = SceneKit.Label(go, "BuyBoosterDescription", "");
		buy.m_boosterPriceSprite = SceneKit.Add<UISprite>(go, "BuyBoosterPriceIcon");
		buy.m_boosterPrice = SceneKit.Label(buy.m_boosterPriceSprite.gameObject, "BuyBoosterPrice", "");
		buy.m_userMoneyGold = Sprite(go, "BuyBoosterGold", "icon_gold");
		buy.m_userMoneyGoldValue = SceneKit.Label(buy.m_userMoneyGold, "BuyBoosterGoldValue", "");
		buy.m_userMoneyEssence = Sprite(go, "BuyBoosterCrystal", "icon_crystal");
		buy.m_userMoneyEssenceValue = SceneKit.Label(buy.m_userMoneyEssence, "BuyBoosterCrystalValue", "");
	}

	// The map's NPC: its speech bubble (GUINPCController) and its timed booster's icon and gauge.
	static partial void StageMapBoosters(GameObject map, GameObject theme)
	{
		// The button sits at (200, 150) on the map, and the NPC root below takes the same position
		// so the speech bubble sits over its button.
		GameObject go = SceneKit.Child(map, "NpcBooster", typeof(UISprite), typeof(UIButton), typeof(GUIStageMapNpcBoosterCtrl));
		go.transform.localPosition = new Vector3(200f, 150f, 0f);
		GUIStageMapNpcBoosterCtrl npc = go.GetComponent<GUIStageMapNpcBoosterCtrl>();
		go.GetComponent<UISprite>().spriteName = "npc_booster";
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(npc, "BtnClicked"));
		npc.m_boosterName = NpcBoosterName;
		npc.m_boosterObject = SceneKit.Child(go, "NpcBoosterReady");
		npc.m_boosterTexture = SceneKit.Add<UITexture>(npc.m_boosterObject, "NpcBoosterMapIcon");
		npc.m_lockObject = Sprite(go, "NpcBoosterLocked", "icon_lock");
		npc.m_timeSlider = SceneKit.Add<UISlider>(go, "NpcBoosterGauge");
		// UISlider shows its value through the foreground widget, so the gauge needs this sprite
		// to show progress.
		npc.m_timeSlider.foregroundWidget = SceneKit.Add<UISprite>(npc.m_timeSlider.gameObject, "Foreground");

		GameObject npcRoot = SceneKit.Child(map, "Npc", typeof(Animator), typeof(GUINPCController));
		npcRoot.transform.localPosition = go.transform.localPosition;
		GUINPCController controller = npcRoot.GetComponent<GUINPCController>();
		// The animator array holds a single animator, the one on the NPC root.
		controller.m_npcAnimator = new Animator[] { npcRoot.GetComponent<Animator>() };
		// The controller holds the booster button, which ties the speech bubble to it.
		controller.m_npcBoosterButton = go;
		controller.m_textBoxRoot = SceneKit.Child(npcRoot, "NpcTextBox", typeof(UIPanel));
		SceneKit.Label(controller.m_textBoxRoot, "NpcText", "Come and take a booster!");
		SceneKit.Button(controller.m_textBoxRoot, "NpcTextButton", controller, "TextBoxClicked");
	}
}
