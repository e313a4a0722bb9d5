using System.Collections.Generic;
using UnityEngine;
using MibeRex;
using MibeRex.GameTutorial;

// The in-game tutorial (TutorialManager) as the scene held it: stage1's sequence and its widgets.
public static partial class GameScene
{
	// stage1's fixed board has two pairs of colour 5: (1,3)-(1,4) and (3,3)-(3,4). The tutorial
	// lets only the left pair be picked up and dropped one cell right, beside the other pair.
	static readonly CellIndex2[] s_tutorialFrom = { new CellIndex2(1, 3), new CellIndex2(1, 4) };
	static readonly CellIndex2[] s_tutorialTo = { new CellIndex2(2, 3), new CellIndex2(2, 4) };

	static partial void BuildTutorial(GameObject uiRoot, GameManager game, GameGUIManager gui, TutorialManager tutorial)
	{
		GameObject box = SceneKit.Hidden(SceneKit.Child(uiRoot, "GameTutorial", typeof(Animator), typeof(TutorialStates)));
		GameObject intro = TutorialState(box, "Tutorial_Intro", "Pick up 2 or more touching blocks of one colour and drop them to make a group of 4!");
		SceneKit.Label(SceneKit.Child(intro, "Button", typeof(UISprite), typeof(UIButton)), "OK", "OK");
		GameObject drag = TutorialState(box, "Tutorial_Drag", "Drag these two blocks one cell to the right.");
		SceneKit.Add<UISprite>(drag, "Pointer").spriteName = "tutorial_finger";
		TutorialState(box, "Tutorial_Goal", "Well done! Reach the score goal before the moves run out. Tap to play on.");

		TutorialSequence sequence = new TutorialSequence();
		sequence.tutorialSequenceStartCondition = TUTORIAL_SEQUENCE_START_CONDITION.TARGET_STAGE;
		sequence.tutorialTargetStage = "stage1";
		sequence.tutorialSequenceObject = box.GetComponent<Animator>();
		sequence.tutorialItems.Add(TutorialStep("Tutorial_Intro", TUTORIAL_ITEM_START_CONDITION.GAME_PHASE_START, TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON, false));
		sequence.tutorialItems.Add(TutorialStep("Tutorial_Drag", TUTORIAL_ITEM_START_CONDITION.NONE, TUTORIAL_ITEM_COMPLETE_CONDITION.INPUT_START_DRAG, true));
		// While the group is held the pointer is gone; the cells stay restricted until the drop matches.
		TutorialItem drop = TutorialStep("", TUTORIAL_ITEM_START_CONDITION.NONE, TUTORIAL_ITEM_COMPLETE_CONDITION.GAME_PHASE_START, true);
		drop.completeConditionGamePhase = GAME_PHASE.DELETEDECISION;
		sequence.tutorialItems.Add(drop);
		sequence.tutorialItems.Add(TutorialStep("Tutorial_Goal", TUTORIAL_ITEM_START_CONDITION.GAME_PHASE_START, TUTORIAL_ITEM_COMPLETE_CONDITION.TOUCH_SCREEN, false));
		tutorial.m_tutorialSequences.Add(sequence);
	}

	static TutorialItem TutorialStep(string animation, TUTORIAL_ITEM_START_CONDITION start, TUTORIAL_ITEM_COMPLETE_CONDITION complete, bool restricted)
	{
		TutorialItem item = new TutorialItem();
		item.tutorialAnimationName = animation;
		item.tutorialItemStartCondition = start;
		if (start == TUTORIAL_ITEM_START_CONDITION.GAME_PHASE_START)
			item.startConditionGamePhase = GAME_PHASE.INPUTABLE;
		item.tutorialCompleteCondition = complete;
		item.isBlockingGameInput = !restricted;
		if (restricted)
		{
			item.restrictDraggableCell = new List<CellIndex2>(s_tutorialFrom);
			item.restrictMovableCell = new List<CellIndex2>(s_tutorialTo);
		}
		return item;
	}

	// One child a state of the tutorial's animator: a text box with its label.
	static GameObject TutorialState(GameObject box, string state, string text)
	{
		GameObject go = SceneKit.Child(box, state);
		UISprite frame = SceneKit.Add<UISprite>(go, "TextBox");
		frame.spriteName = "tutorial_textbox";
		SceneKit.Label(frame.gameObject, "Label", text);
		return go;
	}

	// Host side of the tutorial's animator controller, which is not in the source: each state
	// shows its own child (text box, pointer, OK button) and hides the others.
	public class TutorialStates : MonoBehaviour
	{
		Animator m_animator;

		void Awake() { m_animator = GetComponent<Animator>(); }

		void LateUpdate()
		{
			AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
			foreach (Transform child in transform)
				child.gameObject.SetActive(state.IsName(child.name));
		}
	}
}
