/*
 * Turns damage dealt to this function's own block into attacks on the boss. During a turn,
 * OnDamageToBlock records one entry per qualifying hit. A hit that leaves HP at zero becomes a
 * special attack unless the block's special-attack blocking status is active. Any other hit
 * becomes a normal attack unless normal-attack blocking is active. PlayingDeletingEffect later
 * fires one pooled moving effect per recorded entry and empties the list, and OnTurnStart empties
 * it as well, so entries never carry into the next turn.
 */
using System.Collections.Generic;
using MibeRex;
using UnityEngine;

/// <summary>
/// 블럭이 보스에게 데미지를 줌.
/// </summary>
public class AttackingBossFunction : BlockFunctionDelegate
{
    /// <summary>
    /// 보스를 공격하게 될 블럭
    /// </summary>
    private List<CachedDamageToBlock> m_cachedDamageToBlock = new List<CachedDamageToBlock>();

    public override void OnTurnStart()
    {
        m_cachedDamageToBlock.Clear();
    }

    /// <summary>
    /// Each qualifying hit adds its own entry, so three hits in one turn produce three effects when
    /// PlayingDeletingEffect runs.
    /// </summary>
    public override void OnDamageToBlock(BlockController block, DamageToBlockInfo dmg)
    {
        // 보스가 없거나 죽음.
        if (GameManager.instance.bossController == null)
            return;

        if (GameManager.instance.bossController.IsDead)
            return;

        // Hits reported for any block other than this function's own block are ignored.
        if (block != this.blockController)
            return;

        // Zero HP after the hit means this hit finished the block, which selects the special
        // attack.
        if (block.CurHP == 0)
        {
            if (!block.GetBlockSpecialStatus(SPECIAL_STATUS_TYPE.BLOCKING_SPECIAL_ATTACK).IsActive)
            {
                m_cachedDamageToBlock.Add(new CachedDamageToBlock(block, true, dmg));
            }
        }
        else 
        {
            if (!block.GetBlockSpecialStatus(SPECIAL_STATUS_TYPE.BLOCKING_NORMAL_ATTACK).IsActive)
            {
                m_cachedDamageToBlock.Add(new CachedDamageToBlock(block, false, dmg));
            }
        }
    }

    public override bool PlayingDeletingEffect()
    {
        for (int i = 0; i < m_cachedDamageToBlock.Count; i++)
	    {
            if (m_cachedDamageToBlock[i].isSpecialAttack)
            {
                DoSpecialAttack();
            }
            else
            {
                DoNormalAttack();
            }
	    }        

        m_cachedDamageToBlock.Clear();
        // Returns true after spawning, whether or not any entry was recorded.
        return true;
    }

    public void DoNormalAttack()
    {
        GameObject attackEffect = XCSingleton<XCObjectPool>.instance.CreateObject("AttackMovingEffect");
        BlockEffectController effectController = attackEffect.GetComponent<BlockEffectController>();
        effectController.Init(this.blockController, null, this.blockController.GetBlockData().AttackingBossPower, false, OnDestroyAttackEffect);
        // The effect is parented under the boss pivot, and its local scale is then reset to one
        // under that new parent.
        effectController.SelfTransform.parent = MibeRex.GameGUIManager.instance.backgroundController.bossPivot;
        effectController.SelfTransform.localScale = Vector3.one;
    }

    public void DoSpecialAttack()
    {
        GameObject attackEffect = XCSingleton<XCObjectPool>.instance.CreateObject("AttackMovingEffect2");
        BlockEffectController effectController = attackEffect.GetComponent<BlockEffectController>();
        // Special attacks pass double the block's AttackingBossPower, so a power of 15 sends 30,
        // and the true flag marks the effect as special.
        effectController.Init(this.blockController, null, this.blockController.GetBlockData().AttackingBossPower * 2, true, OnDestroyAttackEffect);
        effectController.SelfTransform.parent = MibeRex.GameGUIManager.instance.backgroundController.bossPivot;
        effectController.SelfTransform.localScale = Vector3.one;
        
    }

    public void OnDestroyAttackEffect(BlockEffectController blockEffect)
    {

    }

    /// <summary>
    /// Snapshot of one qualifying hit; isSpecialAttack is the only field read when the effects are
    /// played.
    /// </summary>
    public struct CachedDamageToBlock
    {
        public BlockController      blockController;
        public bool                 isSpecialAttack;
        public DamageToBlockInfo    dmgToBlockInfo;

        public CachedDamageToBlock(BlockController block, bool isSpecial, DamageToBlockInfo dmg)
        {
            this.blockController    = block;
            this.isSpecialAttack    = isSpecial;
            this.dmgToBlockInfo     = dmg;
        }
    }
}
