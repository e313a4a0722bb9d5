/*
 * Base for character skills, created by name and run either as an active skill the player triggers
 * or as a passive one. ActiveSkill or PassiveSkill plays the skill animation, marks the skill
 * started and calls the subclass trigger at once. The matching phase update then waits, polls the
 * subclass effect check on each call, and latches finished when it reports done. Each phase update
 * returns true straight away for the other kind of skill, before a start, or after finishing.
 * Entering INPUTABLE after a finished run clears progress so the skill can be used again.
 */
using UnityEngine;
using Google2u;
using MibeRex;

public class CharacterSkillBase : BlockFunctionDelegate
{
    CharacterBase	m_character;
    // 준비 기간 시간.
    bool m_isDelayTime = true;
    bool m_isStarted;
    bool m_isPassiveSkill;
    bool m_isFinished;
    float m_delayTime;
    float m_delayDuration;
    protected CharacterSkillDataRow m_characterSkillData;
    protected RegFunctionInfo m_regFunctionInfo;

    public static CharacterSkillBase CreateSkill(string skillName)
    {
        CharacterSkillBase result = null;

        // Names not listed return null.
        switch (skillName) {
            case "score_up":
                result = new ScoreUp();
                break;

            case "add_turn":
                result = new AddTurn();
                break;

            case "create_block":
                result = new CreateSpecialBlock();
                break;

            case "attack_disturb_block":
                result = new AttackDisturbBlock();
                break;
        }

        return result;
    }

    public bool IsStarted { get { return m_isStarted; } }
    public bool IsPassiveSkill { get { return m_isPassiveSkill; } }
    public virtual GAME_PHASE ActiveSkillStartPhase { get { return (GAME_PHASE.TURNSTART); } }
    /// <summary>
    /// True only when the phase matches this skill's start phase and the skill is not passive;
    /// subclasses move the phase by overriding ActiveSkillStartPhase.
    /// </summary>
    public bool IsActiveSkillAvailable(GAME_PHASE phase)
    {
        if (ActiveSkillStartPhase == phase && m_isPassiveSkill == false) {
            return true;
        }
        return false;
    }

    public void ActiveSkill()
    {
        if (GameManager.instance.characterController != null) {
            GameManager.instance.characterController.PlaySkillAnimation();
        }
        m_isStarted = true;
        DoActiveSkill();
    }

    public virtual void DoActiveSkill() { }

    public override bool OnUpdateCharacterSkillPhase()
    {
        if (m_isPassiveSkill) {
            return true;
        }

        if (m_isStarted == false) {
            return true;
        }

        if (m_isFinished) {
            return true;
        }

        // 준비 시간 후 연출 시작
        if (m_isDelayTime) {
            // The active path waits for the delay given to Init before calling the start hook, and
            // returns false for that whole wait.
            m_delayTime += Time.deltaTime;

            if (m_delayTime >= m_delayDuration) {
                m_isDelayTime = false;

                OnStartActiveSkill();
            }

            return false;
        }

        if (OnUpdateActiveSkillEffect()) {
            OnFinishActiveSkill();
            m_isFinished = true;
            return true;
        }

        return false;
    }

    public virtual void OnStartActiveSkill() { }
    public virtual bool OnUpdateActiveSkillEffect() { return true; }
    public virtual void OnFinishActiveSkill() { }

    // 機能を共通する
    protected void UpdateRange(skill_range centerPosition, skill_range nearRange)
    {
        BlockController centerBlock = null;

        if (centerPosition._is_random) {
            centerBlock = GameManager.instance.GetRandomNormalBlocks();
        }
        else if (centerPosition._cells.Count > 0) {
            centerBlock = GameManager.instance.GetBlockByXY(centerPosition._cells[0]._x, centerPosition._cells[0]._y, BLOCK_LAYER.MIDDLE);
        }

        if (centerBlock == null) {
            return;
        }

        // ランダムは対応しない
        if (nearRange._is_random) {
            return;
        }

        // 指定した番号は必ず存在する
        CellIndex2 centerIndex = centerBlock.CellIndex;

        // Same walk as the boss base. The centre is either a random normal block or the first
        // listed cell. Each entry then takes _number steps from j=0 along its direction, so the
        // centre is visited and handed to the hook once per entry.
        for (int i = 0; i < nearRange._cells.Count; ++i) {
            for (int j = 0; j < nearRange._cells[i]._number; ++j) {
                CellIndex2 cell = new CellIndex2(centerIndex.x + nearRange._cells[i]._x * j, centerIndex.y + nearRange._cells[i]._y * j);
                BlockController block = GameManager.instance.GetBlockByXY(cell.x, cell.y, BLOCK_LAYER.MIDDLE);

                if (block == null) {
                    continue;
                }

                GameManager.instance.AddSelectedBlock(block);
                OnUpdateRange(block);
            }
        }
    }

    protected virtual void OnUpdateRange(BlockController targetBlock)
    {
    }

    // 機能を共通する
    protected void UpdateSpecialStatus()
    {
        for (int i = 0; i < GameManager.MaxBlockNumber; ++i) {
            BlockController block = GameManager.instance.GetBlockByIndex(i);

            if (block == null) {
                continue;
            }

            OnUpdateSpecialStatus(block);
        }
    }

    protected virtual void OnUpdateSpecialStatus(BlockController targetBlock)
    {
    }

    /// <summary>
    /// Data is stored and progress reset before OnInit, so a subclass OnInit can already read
    /// parameters through GetSkillParam.
    /// </summary>
    public void Init(CharacterBase character, CharacterSkillDataRow skillDataRow, RegFunctionInfo regFunctionInfo, float delayDuration, bool isPassiveSkill)
    {
        m_character = character;
        m_regFunctionInfo = regFunctionInfo;
        m_delayDuration = delayDuration;
        m_characterSkillData = skillDataRow;
        m_isPassiveSkill = isPassiveSkill;

        ClearAllSkillValue();

        OnInit();
    }

    public override void OnStartPhase(GAME_PHASE phase)
    {
        // Only a run that has both started and finished is cleared, so a skill still in progress
        // keeps its state across this phase.
        if (phase == GAME_PHASE.INPUTABLE && m_isStarted && m_isFinished) {
            ClearAllSkillValue();
        }
    }

    void ClearAllSkillValue()
    {
        m_isStarted		= false;
        m_isFinished	= false;
        m_delayTime		= 0f;
        m_isDelayTime	= true;
    }

    public override bool OnUpdateWaitForStartPhase()
    {
        if (m_isPassiveSkill == false) {
            return true;
        }

        if (m_isStarted == false) {
            return true;
        }

        if (m_isFinished) {
            return true;
        }

        // 스킬 사용 후 잠시 대기.
        if (m_isDelayTime) {
            m_delayTime += Time.deltaTime;

            // The passive path uses a fixed one-second wait instead of the delay passed to Init.
            // Example: at 0.25 s frames the wait ends on the fourth call.
            if (m_delayTime >= 1.0f) {
                m_isDelayTime = false;

                OnUpdatePassiveSkillEffect();
            }

            return false;
        }

        // Passive completion is polled here, and the finish hook and finished flag are set once,
        // as on the active path.
        if (OnUpdatePassiveSkillEffect()) {
            OnFinishPactiveSkill();
            m_isFinished = true;
            return true;
        }

        return false;
    }

    public void PassiveSkill()
    {
        if (GameManager.instance.characterController != null) {
            GameManager.instance.characterController.PlaySkillAnimation();
        }
        m_isStarted = true;
        DoPassiveSkill();
    }

    public virtual void DoPassiveSkill() { }
    public virtual void OnStartPactiveSkill() { }
    public virtual bool OnUpdatePassiveSkillEffect() { return true; }
    public virtual void OnFinishPactiveSkill() { }

    /// <summary>
    /// A parameter that is a RegFunctionInfo named range comes back as a skill_range; any other
    /// RegFunctionInfo gives a boxed 0; every other parameter is returned as stored.
    /// </summary>
    public object GetSkillParam(int index){

        if (m_regFunctionInfo.functionParam[index].GetType() == typeof(RegFunctionInfo)) {
            RegFunctionInfo regFunc	= m_regFunctionInfo.functionParam[index] as RegFunctionInfo;

            // 範囲
            if (regFunc.functionName.Equals("range")) {
                return new skill_range(regFunc);
            }
        }
        else {
            return m_regFunctionInfo.functionParam[index];
        }

        // Callers cast the result, so the stored type must match the cast; for example, an (int)
        // unbox fails on a non-int value.
        return 0;
    }
}
