/*
 * Conditions that start GUI tutorial sequences and items, and that complete items.
 */
using UnityEngine;

namespace MibeRex.GUITutorial
{
	public enum TUTORIAL_SEQUENCE_START_CONDITION
	{
		NONE = 0,
		STAGE_OPEN,
	}

	public enum TUTORIAL_ITEM_START_CONDITION
	{
		NONE = 0,
		WINDOW_OPEN,
	}

	public enum TUTORIAL_ITEM_COMPLETE_CONDITION
	{
		TOUCH_SCREEN = 0,
		PRESS_BUTTON,
	}
}
