/*
 * Boss skill that, on finishing, gives every boss-attackable block on the board a normal-attack
 * blocking status lasting param 0 turns (0 if unparsable).
 */
using MibeRex;

public class BlockingNormalAttack : BossSkillBase
{
    public override void OnFinishSkill()
    {
        UpdateSpecialStatus();
    }

    protected override void OnUpdateSpecialStatus(BlockController targetBlock)
    {
        int turn = ParseUtil.ConvertInt(m_regFunctionInfo.functionParam[0], 0);

        if (targetBlock.GetBlockData().IsBossAttackable) {
            targetBlock.AddSpecialStatus(new BlockSpecialStatus(SPECIAL_STATUS_TYPE.BLOCKING_NORMAL_ATTACK, turn));
        }
    }
}
