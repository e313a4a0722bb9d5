/*
 * Drives an NPC speech bubble on the lobby stage map. Every frame it measures where the bubble
 * sits vertically within the visible area of the current stage map's scroll panel. While the
 * bubble is on screen, it cycles HIDE (10 s), PAUSE (3 s), SHOW (5 s) and back to HIDE. Showing
 * activates the box, fires "onSpecial" on each NPC animator and hides the booster button, while
 * hiding fades the box out over 0.1 s, deactivates it and restores the button. Scrolling the
 * bubble out of view forces the HIDE state and a hide.
 */
using System.Collections;
using UnityEngine;

public class GUINPCController : MonoBehaviour
{
    /// <summary>
    /// The state timer advances in the order HIDE, then PAUSE, then SHOW.
    /// </summary>
    enum STATUS
    {
        PAUSE = 0,
        SHOW = 1,
        HIDE = 2,
    }

    public GameObject m_textBoxRoot;

    private UIPanel m_scrollPanel;
    private Transform m_scrollPanelTransform;
    private Transform m_textBoxTransform;
    private UIPanel m_textBoxPanel;
    public Animator[] m_npcAnimator;
    public GameObject m_npcBoosterButton;
    private bool m_isActiveTextBox;
    private bool m_isPlayingHideAnim;

    /// <summary>
    /// 0 is the bottom edge of the visible area and 1 is the top edge.
    /// </summary>
    private float normalizedYPos = 0.0f;

    private UIScrollView m_scrollView;
    private float show_timer = 0.0f;
    private float pause_timer = 0.0f;
    private float hide_timer = 0.0f;

    /// <summary>
    /// Starting in HIDE means the first show happens after 13 seconds of continuous visibility.
    /// </summary>
    private STATUS current_status = STATUS.HIDE;

    void Awake()
    {
    }

    public void ShowTextBox()
    {
        if (m_isPlayingHideAnim == true)
        {
            return;
        }

        if (m_isActiveTextBox == true)
        {
            return;
        }

        // This flag is cleared only by PlayHideAnim when refreshActiveValue is true. Until then,
        // further ShowTextBox calls return early.
        m_isActiveTextBox = true;
        m_textBoxRoot.SetActive(true);

        if (m_npcAnimator != null)
        {
            for (var i = 0; i < m_npcAnimator.Length; i++)
            {
                m_npcAnimator[i].SetTrigger("onSpecial");
            }
        }

        if (m_npcBoosterButton != null)
        {
            m_npcBoosterButton.SetActive(false);
        }
    }

    /// <summary>
    /// Callers must start this as a coroutine. For 2 seconds it makes both ShowTextBox and
    /// HideTextBox return early.
    /// </summary>
    public IEnumerator PlayShowAnim()
    {
        m_isPlayingHideAnim = true;
        yield return new WaitForSeconds(2.0f);
        m_isPlayingHideAnim = false;
    }

    public void HideTextBox(bool refreshActiveValue = true)
    {
        if (m_isPlayingHideAnim == true)
        {
            return;
        }

        StartCoroutine(PlayHideAnim(refreshActiveValue));
    }

    public IEnumerator PlayHideAnim(bool refreshActiveValue)
    {
        float time = 0.0f;
        float duration = 0.1f;
        
        while (time < duration)
        {
            // Yields before the first alpha change, so the fade starts on the next frame. The
            // panel component is fetched lazily on first use.
            yield return null;

            if (m_textBoxPanel == null)
            {
                m_textBoxPanel = m_textBoxRoot.GetComponent<UIPanel>();
            }

            // Alpha falls linearly from 1, so 0.05 s into the 0.1 s fade it is 0.5.
            m_textBoxPanel.alpha = 1.0f - time / duration;

            time += Time.deltaTime;
        }

        // Alpha is restored to 1 before deactivating, so the next show appears fully opaque.
        m_textBoxPanel.alpha = 1.0f;

        // With refreshActiveValue false, m_isActiveTextBox stays true and ShowTextBox keeps
        // refusing to reopen the box.
        if (refreshActiveValue == true)
        {
            m_isActiveTextBox = false;
        }
        
        m_textBoxRoot.SetActive(false);

        if (m_npcBoosterButton != null)
        {
            m_npcBoosterButton.SetActive(true);
        }
    }

    // Use this for initialization
    void Start()
    {
        m_textBoxRoot.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The references are found through LobbyGUIManager's CurrentStageMapCtrl on first use and
        // then cached.
        if (m_scrollPanel == null)
        {
            m_scrollPanel = XCSingleton<LobbyGUIManager>.instance.CurrentStageMapCtrl.GetComponent<UIPanel>();
            m_scrollPanelTransform = m_scrollPanel.transform;
        }

        if (m_scrollView == null)
        {
            m_scrollView = XCSingleton<LobbyGUIManager>.instance.CurrentStageMapCtrl.GetComponent<UIScrollView>();
        }

        if (m_textBoxTransform == null)
        {
            m_textBoxTransform = m_textBoxRoot.transform;
        }

        // clipOffset.y is the centre of the visible region in the scroll panel's local space.
        float centerYPos = m_scrollPanel.clipOffset.y;
        float minYPos = centerYPos - m_scrollPanel.GetViewSize().y / 2;
        float maxYPos = centerYPos + m_scrollPanel.GetViewSize().y / 2;

        // Moves the bubble's world position into the scroll panel's local space, the same space as
        // clipOffset.
        Vector3 relativePosition = m_scrollPanelTransform.InverseTransformPoint(m_textBoxTransform.position);

        // For example, with clipOffset.y 100 and view height 400, minYPos is -100, and a bubble at
        // local y 200 gives (200 + 100) / 400 = 0.75.
        normalizedYPos = (relativePosition.y - minYPos) / m_scrollPanel.GetViewSize().y;

        // The bounds are strict, so a bubble exactly on an edge counts as off screen.
        if (normalizedYPos > 0 && normalizedYPos < 1)
        {
            if (current_status == STATUS.HIDE)
            {
                // The timers are not reset when the bubble leaves view, so partial counts carry
                // over to the next time it is visible.
                hide_timer += Time.deltaTime;
                if (hide_timer >= 10)
                {
                    hide_timer = 0;
                    current_status = STATUS.PAUSE;
                }
            }
            else if (current_status == STATUS.SHOW)
            {
                show_timer += Time.deltaTime;
                if (show_timer >= 5)
                {
                    show_timer = 0;
                    current_status = STATUS.HIDE;
                    HideTextBox();
                }
            }
            else if (current_status == STATUS.PAUSE)
            {
                pause_timer += Time.deltaTime;
                if (pause_timer >= 3)
                {
                    pause_timer = 0;
                    current_status = STATUS.SHOW;
                    ShowTextBox();
                }
            }
        }

        else
        {
            current_status = STATUS.HIDE;
            HideTextBox();
        }
    }

    public void TextBoxClicked()
    {
        // Deactivates the box without a fade and leaves m_isActiveTextBox true, so ShowTextBox
        // won't reopen it until a hide fade completes.
        m_textBoxRoot.SetActive(false);
    }
}
