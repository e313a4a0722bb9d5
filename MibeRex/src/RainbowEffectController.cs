/*
 * Sends a rainbow effect from a start block to an end block along an arched curve. It is tinted
 * with the end block's connect-line color and can carry a second sprite for an extra block. OnInit
 * places the effect on the start block and builds the route. It then takes its duration from the
 * rainbow block's special effect data row, replacing the inspector value. Update rebuilds the
 * route every frame so it follows moving blocks and eases the progress. On arrival it starts
 * LastEffect, which hides the sub sprite and destroys the effect half a second later.
 */
using UnityEngine;
using MibeRex;
using System.Collections;
using Google2u;

public class RainbowEffectController : BlockEffectController 
{
    public SpriteRenderer m_spriteRenderer;
    public SpriteRenderer m_subSpriteRenderer;
    public Transform m_effSpriteTransform; //이펙트 방향이 바뀌어야 하므로..

    public float m_movingDuration = 0.8f;

    Vector2 p0;
    Vector2 p1;
    Vector2 p2;
    Vector2 p3;

    float time;
    Vector3 prevPosition;

    /// <summary>
    /// Last end position seen while the end block was active; p3 falls back to it when the end
    /// block is missing or inactive.
    /// </summary>
    private Vector2 cached_p3 = Vector2.zero;
	
    public override void OnInit()
    {
        SelfTransform.position = m_startBlockController.SelfTransform.position;
        m_spriteRenderer.color = m_endBlockController.GetBlockData().ConnectLineColor;
        m_effSpriteTransform.rotation = Quaternion.identity;
        RefreshMoveRoute();
        time = 0;

        SpecialBlockEffectDataRow row = SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.BLOCK_RAINBOW);
        m_movingDuration = row._ExtraDuration;
    }

    protected override void OnSetExtraBlockController()
    {
        // Both extra-block hooks do nothing when the sub renderer or the extra value is null.
        if (m_subSpriteRenderer == null)
            return;
        if (m_extraBlockController == null)
            return;
        m_subSpriteRenderer.sprite = m_extraBlockController.GetBlockData().GetSprite(BlockData.SpriteType.NORMAL);
        m_subSpriteRenderer.enabled = true;
    }

    protected override void OnSetExtraBlockData()
    {
        if (m_subSpriteRenderer == null)
            return;
        if (m_extraBlockData == null)
            return;
        m_subSpriteRenderer.sprite = m_extraBlockData.GetSprite(BlockData.SpriteType.NORMAL);
        m_subSpriteRenderer.enabled = true;
    }

    public void RefreshMoveRoute()
    {
        // When the start block is missing or inactive, p0 keeps its previous value.
        if (m_startBlockController != null && m_startBlockController.SelfGameObject.activeSelf)
        {
            p0 = m_startBlockController.SelfTransform.position;
            // Starts the curve 0.66 units above the start block's position.
            p0.y += 0.66f;
        }
        if (m_endBlockController != null && m_endBlockController.SelfGameObject.activeSelf)
        {
            cached_p3 = m_endBlockController.SelfTransform.position;
        }
        p3 = cached_p3;
        Vector2 temp = p3 - p0;
        float length = temp.magnitude;
        // Both inner control points rise above the higher end by the straight distance; e.g. p0
        // (0,0) and p3 (3,4) give length 5, p1 (0.99, 9) and p2 (1.98, 9).
        p1 = new Vector2(p0.x + temp.x * 0.33f, Mathf.Max(p0.y, p3.y) + length);
        p2 = new Vector2(p0.x + temp.x * 0.66f, Mathf.Max(p0.y, p3.y) + length);
    }

    void Update()
    {
        if (IsFinished) return;

        prevPosition = SelfTransform.position;

        time += Time.deltaTime;
        float ratio = time / m_movingDuration;
        if (ratio >= 1f)
        {
            SelfTransform.position = p3;
            StartCoroutine(LastEffect());
        }
        else
        {
            // A sine ease-in-out over 0 to 1, so the effect starts and ends slowly.
            float newRatio = EaseManager.easeInOutSine(ratio, 0, 1, 1);
            RefreshMoveRoute();
            Vector2 temp = XCUtil.BezierCurve(p0, p1, p2, p3, newRatio);
            Vector3 newPosition = new Vector3(temp.x, temp.y, GameManager.TakeBlockLayerOrder);
            SelfTransform.position = newPosition;
            // Only the child sprite transform turns toward the travel direction; the root's
            // rotation is not set here.
            m_effSpriteTransform.rotation = Quaternion.Euler(new Vector3(0, 0, XCUtil.Angle2D(Vector3.up, newPosition - prevPosition)));
        }
    }

    IEnumerator LastEffect()
    {
        if( m_subSpriteRenderer != null )
        {
            m_subSpriteRenderer.enabled = false;
        }
        yield return new WaitForSeconds(0.5f);
        Destroy();
    }

}
