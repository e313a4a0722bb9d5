/*
 * Flies an attack effect from a board block to the character along a curve, then from the
 * character to the boss's attack pivot, and deals damage on arrival. OnInit builds the first leg's
 * control points. Update runs one leg per frame, chosen by m_isMoveToBoss, and each leg ends by
 * snapping to p3. The end of the first leg rebuilds the route and plays the character's
 * boss-attack animation. The end of the second leg applies damage and calls Destroy, after which
 * IsFinished makes Update return early.
 */
using UnityEngine;

public class AttackBlockEffect : BlockEffectController
{
    public float m_moveToCharacterDuration = 0.8f;
    public float m_moveToBossDuration = 0.8f;

    private float m_time;

    private Vector2 p0;
    private Vector2 p1;
    private Vector2 p2;
    private Vector2 p3;

    /// <summary>
    /// False during the leg to the character and set true when that leg ends; OnInit resets it for
    /// a pooled reuse.
    /// </summary>
    private bool m_isMoveToBoss;
    /// <summary>
    /// Position before this frame's move; its difference to the new position gives the heading used
    /// for the rotation.
    /// </summary>
    private Vector3 prevPosition;

    public override void OnInit()
    {
        p0 = m_startBlockController.SelfTransform.position;
        p3 = XCSingleton<MibeRex.GameGUIManager>.instance.characterTransform.position;
        p1 = XCUtil.GetP1Position(p0, p3, 0.8f);
        p2 = XCUtil.GetP2Position(p0, p3, 0.8f);
        
        m_time = 0;
        m_isMoveToBoss = false;
    }

    void Update()
    {
        if (IsFinished) return;

        if (m_isMoveToBoss) UpdateToBoss();
        else UpdateToCharacter();
    }

    /// <summary>
    /// Returns false every time for this phase hook; the effect ends through Destroy instead.
    /// </summary>
    public override bool OnUpdateDeleteBlocksPhase()
    {
        return false;
    }

    void UpdateToCharacter()
    {
        prevPosition = SelfTransform.position;

        m_time += Time.deltaTime;
        // Example: with the default 0.8 s duration, 0.2 s elapsed gives ratio 0.25, and anything
        // at or past 0.8 s ends the leg.
        float ratio = m_time / m_moveToCharacterDuration;
        if (ratio >= 1f)
        {
            SelfTransform.position = p3;

            m_isMoveToBoss = true;
            // Restarting the clock drops any time past the first leg's end, so the second leg
            // starts at ratio 0.
            m_time = 0;

            p0 = p3;
            p3 = XCSingleton<MibeRex.GameManager>.instance.bossController.attackPivot.position;
            p1 = XCUtil.GetP1Position(p0, p3, 1f);
            p2 = XCUtil.GetP2Position(p0, p3, 1f);

            // The bool parameter becomes 1 or 0 for the animation; the same bool is later passed
            // to DamageToBoss.
            int intParam = (m_boolParam ? 1 : 0);
            XCSingleton<MibeRex.GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.ATTACK_BOSS, intParam, 0);
        }
        else
        {
            Vector2 temp = XCUtil.BezierCurve(p0, p1, p2, p3, ratio);
            Vector3 newPosition = new Vector3(temp.x, temp.y, SelfTransform.position.z);
            SelfTransform.position = newPosition;

            SelfTransform.rotation = Quaternion.Euler(new Vector3(0, 0, XCUtil.Angle2D(Vector3.up, newPosition - prevPosition)));
        }
    }

    void UpdateToBoss()
    {
        prevPosition = SelfTransform.position;

        m_time += Time.deltaTime;
        float ratio = m_time / m_moveToBossDuration;
        if (ratio >= 1f)
        {
            SelfTransform.position = p3;
            // Damage is applied only when a boss exists and the int parameter is positive, but the
            // effect is destroyed either way.
            if (XCSingleton<MibeRex.GameManager>.instance.bossController != null && m_intParam > 0)
            {
                XCSingleton<MibeRex.GameManager>.instance.bossController.DamageToBoss(m_intParam, m_boolParam);
            }
                
            Destroy();
        }
        else
        {
            Vector2 temp = XCUtil.BezierCurve(p0, p1, p2, p3, ratio);
            Vector3 newPosition = new Vector3(temp.x, temp.y, SelfTransform.position.z);
            SelfTransform.position = newPosition;
            SelfTransform.rotation = Quaternion.Euler(new Vector3(0, 0, XCUtil.Angle2D(Vector3.up, newPosition - prevPosition)));
        }
    }
}
