using UnityEngine;

namespace MibeRex.GameTutorial
{
    /// <summary>
    /// These enum names are repeated in MibeRex.GUITutorial with different members, so a
    /// file that imports both namespaces must qualify them.
    /// </summary>
    public enum TUTORIAL_ITEM_START_CONDITION
    {
        NONE = 0,
        GAME_PHASE_START,
        GAME_PHASE_END,
        GAME_START,
        GAME_CLEAR
    }

    public enum TUTORIAL_ITEM_COMPLETE_CONDITION
    {
        TOUCH_SCREEN = 0,
        GAME_PHASE_START,
        GAME_PHASE_END,
        POPUP_CLOSE,
        INPUT_START_DRAG,		// 드래그 입력 시작
        PRESS_BUTTON,
    }

    public enum TUTORIAL_SEQUENCE_START_CONDITION
    {
        NONE = 0,
        TARGET_STAGE
    }

    public enum TUTORIAL_SEQUENCE_END_BEHAVIOUR
    {
        NONE = 0,
        ACTIVE_INGAME_BOOSTER
    }
}
