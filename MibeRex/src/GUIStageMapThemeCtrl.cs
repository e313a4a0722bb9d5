/*
 * Manages one theme section of the stage map. It resolves the theme data and marks the theme open
 * when the user has cleared it. It also finds the child star box and plays or hides the theme-open
 * cloud effect. Init must run before PlayStageMapAnimator, because it collects the child animators
 * that FindAnimator searches.
 */
using UnityEngine;

public class GUIStageMapThemeCtrl : MonoBehaviour 
{
    public string m_themeInternalName;
    public Animator m_moveToNextThemeEffect;
    public Animator m_themeOpenEffect;
    /// <summary>
    /// Every Animator under this theme, inactive ones included. Init fills it.
    /// </summary>
    private Animator[] m_stageMapAnimator;

    public Transform cameraFollowTransform;
    public Transform m_centerTransform;
    private GUIStageMapCtrl m_guiStageMapCtrl;
    private GameThemeData m_gameThemeData;

    private GUIStageMapStarboxCtrl m_guiStageMapStarboxCtrl;

    private bool m_isOpen;
    private bool m_isNew;

    /// <summary>
    /// Falls back to this object's own transform when no center is assigned.
    /// </summary>
    public Transform centerTransform
    {
        get
        {
            if (m_centerTransform == null)
            {
                return this.transform;
            }

            return m_centerTransform;
        }
    }

    public GameThemeData gameThemeData
    {
        get { return m_gameThemeData; }
    }

    public GUIStageMapStarboxCtrl starboxCtrl
    {
        get { return m_guiStageMapStarboxCtrl; }
    }

    public bool IsOpen
    {
        get { return m_isOpen; }
    }

    public bool IsNew
    {
        get { return m_isNew; }
    }

    void Awake()
    {
        m_guiStageMapStarboxCtrl = GetComponentInChildren<GUIStageMapStarboxCtrl>();
    }

    public void Init(GUIStageMapCtrl guiStageMapCtrl)
    {
        m_stageMapAnimator = GetComponentsInChildren<Animator>(true);

        m_guiStageMapCtrl = guiStageMapCtrl;
        m_gameThemeData = DataManager.instance.GameTheme.GetThemeData(m_themeInternalName);

        // The theme counts as open only when its data exists and the user has cleared it.
        if (m_gameThemeData != null && XCSingleton<UserDataManager>.instance.StageClearData.IsClearedTheme(m_gameThemeData.InternalName))
        {
            m_isOpen = true;
        }

    }

    public void DisableThemeCloud()
    {
        if (m_themeOpenEffect != null)
        {
            m_themeOpenEffect.gameObject.SetActive(false);
        }
    }

    public void PlayThemeOpenEffect()
    {
        if (m_themeOpenEffect != null)
        {
            m_themeOpenEffect.gameObject.SetActive(true);
            m_themeOpenEffect.enabled = true;
            // Rebind resets the animator so each call replays the cloud effect from its start.
            m_themeOpenEffect.Rebind();
            m_themeOpenEffect.Play(0);
        }
    }

    public void EndThemeOpenEffect()
    {
        DisableThemeCloud();
    }

    public bool IsPlayingThemeOpenEffect
    {
        get 
        {
            if (m_themeOpenEffect == null)
            {
                return false;
            }

            // True until layer 0's current state finishes its first full pass.
            if (m_themeOpenEffect.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                return true;
            }

            return false;
        }
    }

    private Animator FindAnimator(string name)
    {
        foreach (Animator anim in m_stageMapAnimator)
        {
            if (anim == null)
            {
                continue;
            }

            // Matches by GameObject name. The first match wins, and a missing name returns null.
            if (anim.name.Equals(name))
            {
                return anim;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the animator it started, or null when no child has that name.
    /// </summary>
    public Animator PlayStageMapAnimator(string animatorName, string animationName)
    {
        Animator anim = FindAnimator(animatorName);

        if (anim != null)
        {
            anim.Play(animationName);
            return anim;
        }

        return null;
    }
}
