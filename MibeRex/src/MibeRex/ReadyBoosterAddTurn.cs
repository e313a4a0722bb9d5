/*
 * Ready booster that adds extra turns. Once the ready-booster panel reports this booster's index
 * finished, a turn effect flies from the booster icon to the turn counter; when it completes, the
 * turns are added and FinishInput is called.
 */
using UnityEngine;

namespace MibeRex
{
public class ReadyBoosterAddTurn : BoosterDelegate
{
    private GUITurnMovingEffect m_guiTurnMovingEffect;
    private int m_turn;
    private bool m_isStartEffect;

    protected override void OnInitBooster()
    {
        // EffectParam is comma-separated and only the first field is read as the turn count, so
        // "3" and "3,x" both give 3.
        string[] list = m_boosterData.EffectParam.Split(',');
        m_turn = ParseUtil.ConvertInt(list[0]);
        m_isStartEffect = false;
    }

    public override bool OnUpdateUseReadyBoosterPhase()
    {
        if (!m_isStartEffect)
        {
            if (GUIReadyBoosterInfo.instance.IsFinishIndex(m_boosterData))
            {
                GameObject turnObject = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("TurnMovingEffect", XCSingleton<GameGUIManager>.instance.gameObject);
                m_guiTurnMovingEffect = turnObject.GetComponent<GUITurnMovingEffect>();
                m_guiTurnMovingEffect.Init(GUIReadyBoosterInfo.instance.GetBoosterIconTransform(m_boosterData), XCSingleton<GameGUIManager>.instance.m_gameOverNumberText.transform);

                m_isStartEffect = true;
            }
        }
        else if (m_guiTurnMovingEffect != null)
        {
            if (m_guiTurnMovingEffect.IsComplete)
            {
                XCSingleton<GameManager>.instance.gameCondition.AddBoosterTurn(m_turn);
                XCSingleton<GameManager>.instance.PunchingTurnText(true);

                FinishInput();
            }
        }

        // Returns false on every call; progress is tracked by the flag and the effect instead.
        return false;
    }
}
}
