/*
 * Sends a boss skill projectile from the boss to a target block. On arrival it removes the block
 * at that cell and can put a new one in its place. OnInit parents the effect under the
 * background's boss pivot and starts it at the boss's skill pivot, or at the attack pivot when
 * there is none. It then builds the curve to the end block. Update moves along that curve, and at
 * ratio 1 it runs DoSkillAction and then Destroy.
 */
using UnityEngine;
using MibeRex;
using Google2u;

public class BossSkillEffect : BlockEffectController 
{
    public float m_movingDuration = 1f;

    Vector2 p0;
    Vector2 p1;
    Vector2 p2;
    Vector2 p3;

    bool m_isMoveToBoss = false;
    float m_time;

    public override void OnInit()
    {
        SelfTransform.parent = XCSingleton<GameGUIManager>.instance.backgroundController.bossPivot;
        SelfTransform.position = XCSingleton<GameManager>.instance.bossController.skillPivot == null ? XCSingleton<GameManager>.instance.bossController.attackPivot.position : XCSingleton<GameManager>.instance.bossController.skillPivot.position;   //boss위치로 이동
        p0 = SelfTransform.position;
        p3 = m_endBlockController.SelfTransform.position;
        p1 = XCUtil.GetP1Position(p0, p3, 0.8f);
        p2 = XCUtil.GetP2Position(p0, p3, 0.8f);
        m_time = 0;
    }

    void Update()
    {
        if (IsFinished) return;

        m_time += Time.deltaTime;
        float ratio = m_time / m_movingDuration;
        if (ratio >= 1f)
        {
            SelfTransform.position = p3;
            m_time = 0;

            DoSkillAction();
            Destroy();
        }
        else
        {
            Vector2 temp = XCUtil.BezierCurve(p0, p1, p2, p3, ratio);
            Vector3 newPosition = new Vector3(temp.x, temp.y, SelfTransform.position.z);
            // The z value is replaced with GameManager.TakeBlockLayerOrder instead of keeping the
            // current z.
            newPosition.z = GameManager.TakeBlockLayerOrder;
            SelfTransform.position = newPosition;
        }
    }

    void DoSkillAction()
    {
        var index = m_endBlockController.CellIndex;
        BlockController foundBlock = null;
        // Looks up the block on the layer of the block data to be created, or on the target
        // block's own layer when no block data was given.
        if(m_blockDataParam != null)
        {
            foundBlock = XCSingleton<GameManager>.instance.GetBlockByXY(index.x, index.y, m_blockDataParam.BlockLayer);
        }
        else
        {
            foundBlock = XCSingleton<GameManager>.instance.GetBlockByXY(index.x, index.y, m_endBlockController.GetBlockData().BlockLayer);
        }
        if( foundBlock != null )
        {
            foundBlock.RemoveBlockWithExplosion( false );
        }

        // With block data, the cell gets a new block built from the int parameter on the middle
        // layer; without it, the skill only removes.
        if( m_blockDataParam != null )
        {
            XCSingleton<GameManager>.instance.CreateBlock( 
                m_blockDataParam, 
                index, 
                BlockDataInfo.CreateBlockDataInfo( index.x, index.y, m_blockDataParam.BlockDataName, m_intParam
                , false, new CellIndex2(), BLOCK_LAYER.MIDDLE ) );
        }
        
    }
}
