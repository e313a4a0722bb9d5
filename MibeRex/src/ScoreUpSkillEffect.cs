/*
 * Flies a score-up effect in GUI space from the star effect destination to either a board block or
 * a GUI label. The route is built once in OnInit. A board target is mapped from the game camera to
 * the GUI camera. With no end block, the bool parameter picks the game-over number text, which
 * gets an arched path, or the score text, which gets a flat path. Update moves along the curve
 * with sine easing and destroys the effect on arrival.
 */
using UnityEngine;
using MibeRex;

public class ScoreUpSkillEffect : BlockEffectController
{
    public float m_movingDuration = 0.8f;

    Vector2 p0;
    Vector2 p1;
    Vector2 p2;
    Vector2 p3;

    float time;

    public override void OnInit()
    {
        RefreshMoveRoute();
        SelfTransform.position = p0;
        time = 0;
    }

    public void RefreshMoveRoute()
    {
        var gameCamera = XCSingleton<GameManager>.instance.GameCamera;
        var guiCamera = XCSingleton<GameGUIManager>.instance.GUICamera;

        var isFlatPath = false;
        p0 = XCSingleton<GameGUIManager>.instance.m_starEffectDestination.position;
        if (m_endBlockController == null)
        {
            if (m_boolParam)
            {
                p3 = XCSingleton<GameGUIManager>.instance.m_gameOverNumberText.transform.position;
            }
            else
            {
                p3 = XCSingleton<GameGUIManager>.instance.scoreTextTransform.position;
                isFlatPath = true;
            }
        }
        else
        {
            // Game camera world point to viewport, then viewport to GUI camera world point, so the
            // target matches where the block appears on screen.
            p3 = guiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(m_endBlockController.SelfTransform.position));
        }

        if (isFlatPath)
        {
            Vector2 temp = p3 - p0;

            // Both control points sit at the lower end's height, so the curve never rises above
            // the higher endpoint.
            p1 = new Vector2(p0.x + temp.x * 0.33f, Mathf.Min(p0.y, p3.y));
            p2 = new Vector2(p0.x + temp.x * 0.66f, Mathf.Min(p0.y, p3.y));
        }
        else
        {
            Vector2 temp = p3 - p0;
            float length = temp.magnitude;

            // Control points rise above the higher end by the distance between the ends, giving an
            // arch.
            p1 = new Vector2(p0.x + temp.x * 0.33f, Mathf.Max(p0.y, p3.y) + length);
            p2 = new Vector2(p0.x + temp.x * 0.66f, Mathf.Max(p0.y, p3.y) + length);
        }
    }

    void Update()
    {
        if (IsFinished) return;

        time += Time.deltaTime;
        float ratio = time / m_movingDuration;
        if (ratio >= 1f)
        {
            SelfTransform.position = p3;
            Destroy();
        }
        else
        {
            float newRatio = EaseManager.easeInOutSine(ratio, 0, 1, 1);
            Vector2 temp = XCUtil.BezierCurve(p0, p1, p2, p3, newRatio);
            Vector3 newPosition = new Vector3(temp.x, temp.y, SelfTransform.position.z);
            SelfTransform.position = newPosition;
        }
    }
}
