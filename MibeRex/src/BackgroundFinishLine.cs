/*
 * Marks the finish line as passed by swapping the flag sprite and activating the effect object.
 */
using UnityEngine;

public class BackgroundFinishLine : MonoBehaviour
{
    public SpriteRenderer m_flagRenderer;
    public Sprite m_flagSprite;
    public GameObject m_effectObject;

    public void FinishLinePassed()
    {
        m_flagRenderer.sprite = m_flagSprite;
        m_effectObject.gameObject.SetActive(true);
    }
}
