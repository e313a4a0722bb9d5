/*
 * Base for boss skills, built by name through the factory and driven by repeated calls to the
 * turn-start phase update. After Init, each call first adds frame time until the delay has passed;
 * then it plays the character damage animation and starts the skill. Later calls poll the effect
 * check, and once it reports done the finish hook runs exactly once and every further call returns
 * true. Subclasses fill in the start, effect and finish hooks, and may use the shared range walk
 * and the board-wide helper.
 */
using UnityEngine;
using Google2u;
using MibeRex;

public class BossSkillBase : BlockFunctionDelegate
{
    // 준비 기간 시간.
    bool m_isDelayTime = true;
    bool m_isFinished;
    float m_delayTime;
    float m_delayDuration;

    protected RegFunctionInfo m_regFunctionInfo;

    public static BossSkillBase CreateBlock(string skillName)
    {
        BossSkillBase result = null;

        // Unknown names fall through and return null.
        switch (skillName) {
            case "create_block":
                result = new CreateBlock();
                break;

            case "remove_block":
                result = new RemoveBlock();
                break;

            case "change_block_status":
                result = new ChangeBlockStatus();
                break;

            case "blocking_normal_attack":
                result = new BlockingNormalAttack();
                break;

            case "blocking_special_attack":
                result = new BlockingSpecialAttack();
                break;

            case "decrease_fever_gauge":
                result = new DecreaseFeverGauge();
                break;

            case "blocking_fever_gauge":
                result = new BlockingFeverGauge();
                break;
        }

        return result;
    }

    public override bool OnUpdateTurnStartPhase()
    {
        if (m_isFinished) {
            return true;
        }

        // 준비 시간 후 연출 시작
        if (m_isDelayTime) {
            m_delayTime += Time.deltaTime;

            // Example: a 0.5 s delay polled at 0.2 s frames is crossed on the third call (0.6 s);
            // that call starts the skill but still returns false.
            if (m_delayTime >= m_delayDuration) {
                m_isDelayTime = false;

                GameGUIManager.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.DAMAGE);
                OnStartSkill();
            }

            return false;
        }

        // The default effect check returns true, so skills that override only the finish hook
        // finish on the call right after they start.
        if (OnUpdateSkillEffect()) {
            OnFinishSkill();
            m_isFinished = true;
            return true;
        }

        return false;
    }

    public virtual void OnStartSkill() { }
    public virtual bool OnUpdateSkillEffect() { return true; }
    public virtual void OnFinishSkill() { }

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

        for (int i = 0; i < nearRange._cells.Count; ++i) {
            for (int j = 0; j < nearRange._cells[i]._number; ++j) {
                // Step j starts at 0, so every entry first revisits the centre. With centre (3,4)
                // and an entry of direction (1,0) and number 3, the cells are (3,4), (4,4) and
                // (5,4); empty cells are skipped.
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

    protected void UpdateSpecialStatus()
    {
        // Visits board indices 0 to MaxBlockNumber-1, skipping empty ones, and hands each block to
        // the subclass hook.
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
    /// Resets all progress, so the same object runs its delay and start again after a new Init.
    /// </summary>
    public void Init(RegFunctionInfo regFunctionInfo, float delayDuration)
    {
        m_regFunctionInfo = regFunctionInfo;
        m_isFinished = false;
        m_delayTime = 0f;
        m_delayDuration = delayDuration;
        m_isDelayTime = true;

        OnInit();
    }

    public virtual void OnInit() { }
}
