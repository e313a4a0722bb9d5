using UnityEngine;
using MibeRex;

// In-game boosters: the booster buttons (GUIBoosterCtrl) with their buy panel, the armed booster's
// tip (GUIBoosterInfo), the confirm popup (GUIUseBooster); the ready boosters' icons (GUIReadyBoosterInfo).
public static partial class GameScene
{
	static partial void RegisterBoosterPrefabs()
	{
		// Bomb3's flipping block: a copy of the block's sprite.
		Engine.RegisterPrefab("MibeRex/Booster_3_Effect", delegate
		{
			XCSpriteProxy proxy = new GameObject("Booster_3_Effect").AddComponent<XCSpriteProxy>();
			proxy.mainSprite = SceneKit.Add<SpriteRenderer>(proxy.gameObject, "Sprite");
			proxy.gameObject.AddComponent<XCAutoTimeDesroyer_Particle>().m_duration = 1f;
			return proxy.gameObject;
		});
	}

	static partial void BuildBoosters(GameObject uiRoot, GameManager game, GameGUIManager gui)
	{
		// The buttons are active at the control's Awake, which collects them; Init hides the unused.
		GUIBoosterCtrl ctrl = gui.m_guiBoosterCtrl;
		ctrl.gameObject.name = "BoosterCtrl";
		SceneKit.Add<UIGrid>(ctrl.gameObject, "BoosterGrid");
		GUIBuyBoosterCtrl blank = ctrl.m_guiBuyBoosterCtrl;
		ctrl.m_guiBuyBoosterCtrl = LobbyScene.BuyBoosterPanel(uiRoot);
		ctrl.m_guiBuyBoosterCtrl.gameObject.AddComponent<GUIInputBlocker>();
		if (blank != null) Object.Destroy(blank.gameObject);
		for (int i = 0; i < 4; i++)
		{
			GameObject go = SceneKit.Child(ctrl.gameObject, "BoosterButton" + (i + 1), typeof(UISprite), typeof(UIButton), typeof(GUIUseBoosterButton));
			GUIUseBoosterButton button = go.GetComponent<GUIUseBoosterButton>();
			go.GetComponent<UIButton>().onClick.Add(new EventDelegate(button, "UseBooster"));
			button.m_boosterSprite = go.GetComponent<UISprite>();
			button.m_boosterTexture = SceneKit.Add<UITexture>(go, "Icon");
			button.m_plusSprite = SceneKit.Add<UISprite>(go, "Plus");
			button.m_plusSprite.spriteName = "icon_plus";
			button.m_boosterNumber = SceneKit.Label(go, "Count", "");
			button.m_selectEffect = SceneKit.Child(go, "Selected", typeof(UISprite));
			button.m_selectEffect.GetComponent<UISprite>().spriteName = "booster_select";
		}

		// The tip sets its instance at Awake, so it starts active (empty) and closes once used.
		GUIBoosterInfo info = uiRoot.GetComponentInChildren<GUIBoosterInfo>(true);
		info.gameObject.SetActive(true);
		info.m_uiNameLabel.gameObject.name = "BoosterName";
		info.m_descriptionLabel.gameObject.name = "BoosterDescription";
		info.m_boosterIcon.gameObject.name = "BoosterIcon";

		GUIUseBooster use = gui.m_guiUseBooster;
		use.gameObject.name = "UseBoosterPopup";
		SceneKit.Hidden(use.gameObject).AddComponent<GUIInputBlocker>();
		use.m_boosterSprite.gameObject.name = "UseBoosterIcon";
		SceneKit.Button(use.gameObject, "UseBoosterYes", use, "OnYes");
		SceneKit.Button(use.gameObject, "UseBoosterNo", use, "OnNo");

		GUIReadyBoosterInfo ready = gui.m_guiReadyBoosterInfo;
		ready.gameObject.name = "ReadyBoosterInfo";
		ready.m_boosterIcons = new UITexture[4];
		for (int i = 0; i < 4; i++)
		{
			ready.m_boosterIcons[i] = SceneKit.Add<UITexture>(ready.gameObject, "ReadyBooster" + (i + 1));
			ready.m_boosterIcons[i].transform.localPosition = new Vector3(-150f + 100f * i, -400f, 0f);
		}
		ready.gameObject.SetActive(false);
	}
}
