/*
 * Builds the lobby's character UI in code: a lobby button, the character panel, the level-up panel
 * and the mileage convert panel, all stored on the LobbyGUIManager. BuildCharacters registers the
 * CharacterListItem builder and loads it once. That one loaded object is then handed to all three
 * panels as their list-item prefab. Each panel is made hidden, with a close button and a back key
 * that both call its ClosePanel. The level-up panel also holds a hidden effect object and an
 * animator beside it whose transition is given that effect.
 */
using UnityEngine;

// Characters in the lobby: the button with the equipped card's portrait and its "new" badge, the
// character panel (list, equip, unequip, mileage box), the level-up panel with its effect, and the
// panel that converts cards into mileage.
public static partial class LobbyScene
{
	/// <summary>
	/// Registered to CharacterListItem and loaded straight after in BuildCharacters.
	/// </summary>
	const string CharacterListItemPath = "host/CharacterListItem";

	static partial void BuildCharacters(GameObject root, LobbyGUIManager manager)
	{
		// Registration comes before the load on the next line, so the object loaded is the one
		// CharacterListItem builds. It is loaded once here and shared.
		Engine.RegisterPrefab(CharacterListItemPath, CharacterListItem);
		GameObject item = Resources.Load<GameObject>(CharacterListItemPath);

		// The button shows once stage3, whose first clear gives the first card, is open.
		GUICharacterBtnCtrl button = SceneKit.Child(root, "CharacterButton", typeof(UISprite), typeof(UIButton), typeof(GUICharacterBtnCtrl)).GetComponent<GUICharacterBtnCtrl>();
		// The click is wired by hand to BtnClicked on the button's own GUICharacterBtnCtrl.
		button.GetComponent<UIButton>().onClick.Add(new EventDelegate(button, "BtnClicked"));
		button.m_texture = SceneKit.Add<UITexture>(button.gameObject, "CharacterPortrait");
		button.m_newIcon = Sprite(button.gameObject, "CharacterNew", "icon_new");
		button.m_openConditionParam = "stage2";

		// All three panels receive the same list-item object, so a change to CharacterListItem
		// shows up in each of them.
		manager.m_characterPanel = CharacterPanel(root, item);
		manager.m_characterLevelUpPanel = CharacterLevelUpPanel(root, item);
		manager.m_mileageConvertPanel = MileageConvertPanel(root, item);
	}

	static GUICharacterPanel CharacterPanel(GameObject root, GameObject item)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "CharacterPanel", typeof(GUICharacterPanel)));
		GUICharacterPanel panel = go.GetComponent<GUICharacterPanel>();
		panel.m_listItemPrefab = item;
		// CharacterInfo's transform is kept as the root under which the panel places the card it
		// shows.
		panel.m_infoItemRoot = SceneKit.Child(go, "CharacterInfo").transform;
		panel.m_nameLabel = SceneKit.Label(go, "CharacterName", "");
		panel.m_activeSkillLabel = SceneKit.Label(go, "ActiveSkill", "");
		panel.m_activeSkillGaugeLabel = SceneKit.Label(go, "ActiveSkillGauge", "");
		panel.m_passiveSkillLabel = SceneKit.Label(go, "PassiveSkill", "");
		// Each of the four action buttons calls its own method on the panel. Keeping their
		// UIButton components lets the panel enable or disable them separately.
		panel.m_mileageConvertBtn = SceneKit.Button(go, "ConvertButton", panel, "ConvertMileageBtnClicked").GetComponent<UIButton>();
		panel.m_equipBtn = SceneKit.Button(go, "EquipButton", panel, "EquipBtnClicked").GetComponent<UIButton>();
		panel.m_unequipBtn = SceneKit.Button(go, "UnequipButton", panel, "UnequipBtnClicked").GetComponent<UIButton>();
		panel.m_levelupBtn = SceneKit.Button(go, "LevelUpButton", panel, "LevelupBtnClicked").GetComponent<UIButton>();
		panel.m_grid = SceneKit.Add<UIGrid>(go, "CharacterList");
		panel.m_mileageSlider = SceneKit.Add<UISlider>(go, "MileageSlider");
		panel.m_mileageLabel = SceneKit.Label(go, "Mileage", "");
		// The mileage box is two objects, a button for when it is full and a locked sprite for
		// when it is not. The panel keeps both so it can switch between them.
		panel.m_mileageFullObject = SceneKit.Button(go, "MileageBoxButton", panel, "MileageBtnClicked");
		panel.m_mileageNotFullObject = Sprite(go, "MileageNotFull", "mileage_box_locked");
		SceneKit.Button(go, "CharacterCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	static GUICharacterLevelUpPanel CharacterLevelUpPanel(GameObject root, GameObject item)
	{
		// This panel alone carries its own UIPanel, kept in m_panel.
		GameObject go = SceneKit.Hidden(Panel(root, "CharacterLevelUpPanel", typeof(UIPanel), typeof(GUICharacterLevelUpPanel)));
		GUICharacterLevelUpPanel panel = go.GetComponent<GUICharacterLevelUpPanel>();
		panel.m_panel = go.GetComponent<UIPanel>();
		panel.m_listItemPrefab = item;
		panel.m_nameLabel = SceneKit.Label(go, "LevelUpName", "");
		panel.m_infoItemRoot = SceneKit.Child(go, "LevelUpCard").transform;
		panel.m_activeSkillLabel = SceneKit.Label(go, "LevelUpActiveSkill", "");
		panel.m_activeSkillGaugeLabel = SceneKit.Label(go, "LevelUpActiveSkillGauge", "");
		panel.m_activeSkillArrow = Sprite(go, "ActiveSkillArrow", "arrow");
		panel.m_nextActiveSkillLabel = SceneKit.Label(go, "NextActiveSkill", "");
		panel.m_nextActiveSkillGaugeLabel = SceneKit.Label(go, "NextActiveSkillGauge", "");
		panel.m_passiveSkillGrid = SceneKit.Add<UIGrid>(go, "PassiveSkills");
		// The passive skill label, arrow and next label are children of the grid, so the grid lays
		// them out in a row.
		panel.m_passiveSkillLabel = SceneKit.Label(panel.m_passiveSkillGrid.gameObject, "LevelUpPassiveSkill", "");
		panel.m_passiveSkillArrow = Sprite(panel.m_passiveSkillGrid.gameObject, "PassiveSkillArrow", "arrow");
		panel.m_nextPassiveSkillLabel = SceneKit.Label(panel.m_passiveSkillGrid.gameObject, "NextPassiveSkill", "");
		panel.m_levelupBtn = SceneKit.Button(go, "LevelUpConfirmButton", panel, "LevelUpBtnClicked").GetComponent<UIButton>();
		// The price label is a child of the confirm button, so it moves and hides with that
		// button.
		panel.m_levelupPriceLabel = SceneKit.Label(panel.m_levelupBtn.gameObject, "LevelUpPrice", "");
		SceneKit.Button(go, "LevelUpCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");

		// The effect the level-up plays: the card with its new level and the skills it opens.
		GameObject effect = SceneKit.Hidden(SceneKit.Child(go, "LevelUpEffect"));
		panel.m_effectObject = effect;
		panel.m_effectNameLabel = SceneKit.Label(effect, "EffectName", "");
		panel.m_effectItemRoot = SceneKit.Child(effect, "EffectCard").transform;
		panel.m_effectExpSlider = SceneKit.Add<UISlider>(effect, "EffectCardSlider");
		panel.m_effectExpLabel = SceneKit.Label(effect, "EffectCards", "");
		panel.m_effectActiveSkillObject = SceneKit.Child(effect, "EffectActiveSkill");
		panel.m_effectActiveSkillLabel = SceneKit.Label(panel.m_effectActiveSkillObject, "EffectActiveSkillText", "");
		panel.m_effectActiveSkillGaugeLabel = SceneKit.Label(panel.m_effectActiveSkillObject, "EffectActiveSkillGauge", "");
		panel.m_effectPassiveSkillObject = SceneKit.Child(effect, "EffectPassiveSkill");
		panel.m_effectPassiveSkillLabel = SceneKit.Label(panel.m_effectPassiveSkillObject, "EffectPassiveSkillText", "");
		// The level tween is added disabled, because an enabled NGUI tween would start playing as
		// soon as the effect object became active.
		panel.m_effectLevelTween = SceneKit.Add<TweenScale>(effect, "EffectLevelTween");
		panel.m_effectLevelTween.enabled = false;
		SceneKit.Button(effect, "LevelUpEffectOKButton", panel, "EffectBtnClicked");
		// The animator is a sibling of the hidden effect, not inside it, so it stays active while
		// the effect is hidden. Its transition is set with the two state names, 0f and the effect
		// object.
		GameObject animator = SceneKit.Child(go, "LevelUpAnimator", typeof(Animator), typeof(AnimatorTransition));
		animator.GetComponent<AnimatorTransition>().Set("card_levelup", "card_levelup_idle", 0f, effect);
		panel.m_animator = animator.GetComponent<Animator>();
		return panel;
	}

	static GUIMileageConvertPanel MileageConvertPanel(GameObject root, GameObject item)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "MileageConvertPanel", typeof(GUIMileageConvertPanel)));
		GUIMileageConvertPanel panel = go.GetComponent<GUIMileageConvertPanel>();
		panel.m_listItemPrefab = item;
		panel.m_nameLabel = SceneKit.Label(go, "ConvertName", "");
		panel.m_infoItemRoot = SceneKit.Child(go, "ConvertCard").transform;
		panel.m_countLabel = SceneKit.Label(go, "ConvertCount", "");
		panel.m_addMileageLabel = SceneKit.Label(go, "ConvertAddMileage", "");
		panel.m_mileageSlider = SceneKit.Add<UISlider>(go, "ConvertMileageSlider");
		panel.m_mileageLabel = SceneKit.Label(go, "ConvertMileage", "");
		// The minus and plus buttons are only wired, not kept. The confirm button is kept in
		// m_convertBtn so the panel can reach it.
		SceneKit.Button(go, "ConvertMinusButton", panel, "MinusBtnClicked");
		SceneKit.Button(go, "ConvertPlusButton", panel, "PlusBtnClicked");
		panel.m_convertBtn = SceneKit.Button(go, "ConvertConfirmButton", panel, "ConvertBtnClicked").GetComponent<UIButton>();
		SceneKit.Button(go, "ConvertCloseButton", panel, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		return panel;
	}

	// A card of the list (a tap selects it), also the card shown in the panels.
	static GameObject CharacterListItem()
	{
		GameObject go = SceneKit.Root("CharacterListItem", typeof(UISprite), typeof(UIButton), typeof(GUICharacterListItem));
		GUICharacterListItem item = go.GetComponent<GUICharacterListItem>();
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(item, "BtnClicked"));
		// The root's own UISprite is the background, so the card and its background are one
		// widget.
		item.m_backgroundSprite = go.GetComponent<UISprite>();
		item.m_characterTexture = SceneKit.Add<UITexture>(go, "Portrait");
		item.m_levelLabel = SceneKit.Label(go, "Level", "");
		// Only this label has text at build time. The other labels start empty for the item to
		// fill.
		item.m_dontHaveLabel = SceneKit.Label(go, "NotOwned", "Not owned");
		// Three grade objects by index: index 0 shows grade_1 and index 2 shows grade_3.
		item.m_gradeObjects = new GameObject[] { Sprite(go, "Grade1", "grade_1"), Sprite(go, "Grade2", "grade_2"), Sprite(go, "Grade3", "grade_3") };
		item.m_expSlider = SceneKit.Add<UISlider>(go, "CardSlider");
		// The slider's foreground is a sprite child created here. Without a foregroundWidget, a
		// UISlider has no widget to resize as its value changes.
		item.m_expSlider.foregroundWidget = SceneKit.Add<UISprite>(item.m_expSlider.gameObject, "CardGauge");
		item.m_expLabel = SceneKit.Label(go, "Cards", "");
		item.m_selectedObject = Sprite(go, "Selected", "card_selected");
		item.m_upgradeAvailableObject = Sprite(go, "UpgradeAvailable", "card_upgrade");
		item.m_newIcon = Sprite(go, "New", "icon_new");
		go.SetActive(true);
		return go;
	}
}
