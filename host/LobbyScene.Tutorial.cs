using UnityEngine;
using MibeRex.GUITutorial;

// The lobby tutorial (GUITutorialManager) as the scene held it: once stage1 is cleared and stage2
// is open, it leads to stage2 and its start button; only the button a step names takes taps.
public static partial class LobbyScene
{
	static partial void BuildTutorial(GameObject root, LobbyGUIManager manager, GUITutorialManager tutorial)
	{
		// The stage info window reports its opening (UIPanel's init event) as the scene's window did.
		root.GetComponentInChildren<GUIStageInfoCtrl>(true).gameObject.AddComponent<UIPanel>();

		TutorialSequence sequence = new TutorialSequence();
		sequence.isBlockStageInfo = true;
		sequence.startCondition = TUTORIAL_SEQUENCE_START_CONDITION.STAGE_OPEN;
		sequence.startConditionParam = "stage1";
		TutorialItem map = TutorialStep(tutorial.gameObject, "TutorialNewStage", "A new stage is open! Tap stage 2.");
		map.completeConditionParam = "stage2";
		sequence.tutorialItems.Add(map);
		TutorialItem info = TutorialStep(tutorial.gameObject, "TutorialStageInfo", "Tap Start to play it.");
		info.startCondition = TUTORIAL_ITEM_START_CONDITION.WINDOW_OPEN;
		info.startConditionParam = "StageInfoPanel";
		info.completeConditionParam = "GameStartButton";
		sequence.tutorialItems.Add(info);
		tutorial.m_tutorialSequences.Add(sequence);
	}

	// A step that waits for a button: its pointer and text box, shown while it plays.
	static TutorialItem TutorialStep(GameObject parent, string name, string text)
	{
		TutorialItem item = new TutorialItem();
		item.animationName = name;
		item.tutorialGameObject = SceneKit.Hidden(SceneKit.Child(parent, name));
		SceneKit.Add<UISprite>(item.tutorialGameObject, "Pointer").spriteName = "tutorial_finger";
		UISprite frame = SceneKit.Add<UISprite>(item.tutorialGameObject, "TextBox");
		frame.spriteName = "tutorial_textbox";
		SceneKit.Label(frame.gameObject, "Label", text);
		item.completeCondition = TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON;
		return item;
	}
}
