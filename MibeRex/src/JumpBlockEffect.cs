/*
 * Shows a block hopping in an arc from one board cell to another. It is drawn either with a pooled
 * 2D model object or with a plain sprite. OnInit starts a one-second jump from the start block's
 * cell to the end block's cell. The turn-start phase hook then calls JumpBlock each time, which
 * advances along the arc. Once the time has passed the duration, JumpBlock releases the model,
 * destroys the effect and returns true.
 */
using UnityEngine;
using MibeRex;

public class JumpBlockEffect : BlockEffectController 
{
    public SpriteRenderer m_spriteRenderer;

	Vector2 jump_p0;
	Vector2 jump_p1;
	Vector2 jump_p2;

	float jump_time;
	float jump_duration;

    GameObject m_modelObject;
    BlockModel2D m_blockModel2D;
    //------------------------------
    public void InitJumpBlock(CellIndex2 from, CellIndex2 to, float duration )
    {
        jump_p0 = XCSingleton<GameManager>.instance.GetBlockPosition(from.x, from.y, BLOCK_LAYER.MIDDLE);
        jump_p2 = XCSingleton<GameManager>.instance.GetBlockPosition(to.x, to.y, BLOCK_LAYER.MIDDLE);
        // The middle control point sits halfway across and five block heights above the start;
        // e.g. start (0,0), end (4,0) and block height 1 give (2,5).
        jump_p1 = new Vector2( (jump_p0.x + jump_p2.x)/2f, ( jump_p0.y + XCSingleton<GameManager>.instance.BlockSize.y * 5 ) );
		jump_time = 0;
		jump_duration = duration;

        // Reads m_blockDataParam and m_blockDataInfo, so the effect needs the Init overload that
        // supplies block data and info.
        if (m_blockDataParam.IsBlockModel2D)
        {
            GameObject go = m_blockDataParam.GetBlockModel2D(m_blockDataInfo.HP);
            m_spriteRenderer.enabled = false;
            ChangeBlockModel2D(go.name);
        }
        else
        {
            m_spriteRenderer.enabled = true;
            m_spriteRenderer.sprite = m_blockDataParam.GetSprite(BlockData.SpriteType.NORMAL);
        }
    }

    public void DestroyModel2D()
    {
        if (m_modelObject != null)
        {
            XCSingleton<XCObjectPool>.instance.Destroy(m_modelObject);
            m_modelObject = null;
        }
    }

    public void ChangeBlockModel2D(string blockName)
    {
        // Keeps the current model when the requested name matches the existing object's name.
        if (m_modelObject != null && blockName == m_modelObject.name)
            return;

        DestroyModel2D();
        m_modelObject = XCSingleton<XCObjectPool>.instance.CreateObject(blockName, ResourceManager.block2DModelPath);
        m_modelObject.transform.parent = m_spriteRenderer.transform;
        m_modelObject.transform.localPosition = Vector3.zero;
        m_modelObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_modelObject.transform.localScale = Vector3.one;
        m_blockModel2D = m_modelObject.GetComponent<BlockModel2D>();
        if (m_blockModel2D != null)
        {
            m_blockModel2D.Init(blockDataParam, m_blockDataInfo.HP);
        }
    }

    public bool JumpBlock()
    {
        // Strictly greater: the call that pushes the time past the duration still draws the end
        // point, since the ratio is clamped to 1, and the next call finishes.
        if( jump_time > jump_duration )
        {
            DestroyModel2D();
            Destroy();
            return true;
        }
        else
        {
            jump_time += Time.deltaTime;
            
            Vector3 jumpPosition = XCUtil.BezierCurve(jump_p0, jump_p1, jump_p2, Mathf.Min(jump_time/jump_duration, 1f));
            jumpPosition.z = GameManager.TakeBlockLayerOrder;
            SelfTransform.position = jumpPosition;
            return false;
        }
    }

    public override void OnInit()
    {
        InitJumpBlock( m_startBlockController.CellIndex, m_endBlockController.CellIndex, 1f);
    }

    public override bool OnUpdateTurnStartPhase()
    {
        return JumpBlock();
    }
}
