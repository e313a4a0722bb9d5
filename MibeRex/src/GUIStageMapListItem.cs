/*
 * Displays one stage button on the stage map. Init uses the inspector-set stage name to look up
 * the user's clear record, the client stage data row and the game stage data. InitGUI then shows
 * the open or locked state, the earned stars and the hidden rank particles. Init must run first,
 * because it sets the map controller, the data row and the open-effect parameters that the other
 * methods read. InitGUI reads IsOpen, which this class never assigns. InitStageAnimation hides the
 * open visuals so that LastClearedStage or NewOpenedStage can bring them back with an animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GUIStageMapListItem : MonoBehaviour
{
    /// <summary>
    /// Key for every lookup in Init: clear data, client stage row and game stage data.
    /// </summary>
    public string m_stageDataName;
    /// <summary>
    /// Stays SOE_MOVE_STAGE when Init finds no client stage row for the name.
    /// </summary>
    public STAGE_OPEN_EFFECT StageOpenEffectType = STAGE_OPEN_EFFECT.SOE_MOVE_STAGE;

    private UIButton m_stageButton;
    public UILabel m_stageNameLabel;
    private Animator m_stageOpenAnimator;
    public GameObject m_stageOpenObject;
    public GameObject m_rankPointObject;
    public GameObject[] m_rankParticle;
    private GameStageData m_gameStageData;

    public GameStageData gameStageData
    {
        get { return m_gameStageData; }
    }

    /// <summary>
    /// Cached so SelfTransform fetches the component only once.
    /// </summary>
    private Transform m_selfTransform;
    public List<GameObject> m_starScoreIcon;
    private StageClearInfo m_stageClearInfo;

    public Transform SelfTransform
    {
        get
        {
            if (m_selfTransform == null)
            {
                m_selfTransform = transform;
            }

            return m_selfTransform;
        }
    }

    public StageClearInfo stageClearInfo
    {
        get { return m_stageClearInfo; }
    }

    [HideInInspector]
    public bool IsNew = false;

    [HideInInspector]
    public bool IsOpen = false;

    private Google2u.ClientStageDataRow m_stageDataRow;

    /// <summary>
    /// Positional list. Indices 0 to 3 feed the four accessors below. Every element from index 4 on
    /// names another stage item whose field effect PlayAllFieldEventEffect plays.
    /// </summary>
    public string[] m_stageOpenEffectParam;
    private GUIStageMapCtrl m_guiStageMapCtrl;
    private bool m_isBonusStage = false;
    public GameObject m_fieldEventEffect;

    private Animator m_bonusStageOpenAnimator;

    /// <summary>
    /// Each of these four accessors returns a fixed index, or an empty string when the array is too
    /// short. For example, a two-element array gives a target stage and an object name but empty
    /// animation names.
    /// </summary>
    public string StageOpenEffectTargetStage
    {
        get
        {
            if(m_stageOpenEffectParam.Length > 0)
            {
                return m_stageOpenEffectParam[0];
            }

            return string.Empty;
        }
    }

    public string StageOpenEffectObjectName
    {
        get
        {
            if (m_stageOpenEffectParam.Length > 1)
            {
                return m_stageOpenEffectParam[1];
            }

            return string.Empty;
        }
    }

    public string StageOpenEffectIdleAnimName
    {
        get
        {
            if (m_stageOpenEffectParam.Length > 2)
            {
                return m_stageOpenEffectParam[2];
            }

            return string.Empty;
        }
    }

    public string StageOpenEffectSpecialAnimName
    {
        get
        {
            if (m_stageOpenEffectParam.Length > 3)
            {
                return m_stageOpenEffectParam[3];
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Comes from the first duration in the client row, or 0 when the list is empty. It needs the
    /// row that Init found.
    /// </summary>
    public float AnimationDuration
    { 
        get
        {
            if(m_stageDataRow._StageOpenEffectDurationParam.Count > 0)
            {
                return m_stageDataRow._StageOpenEffectDurationParam[0];
            }

            return 0f;
        }
    }

    /// <summary>
    /// Click handler. It ignores taps on stages with no game data or locked stages, and otherwise
    /// asks the map controller to open the stage info for this stage.
    /// </summary>
    public void OnStartGame()
    {
        if (m_gameStageData == null)
        {
            return;
        }

        if (IsOpen == false)
        {
            return;
        }

        m_guiStageMapCtrl.OpenStageInfo(m_gameStageData);
    }

    public void Init(GUIStageMapCtrl guiStageMapCtrl)
    {
        // Lets a drag that starts on this button scroll the surrounding NGUI scroll view.
        gameObject.AddComponent<UIDragScrollView>();

        m_guiStageMapCtrl = guiStageMapCtrl;
        // InitGUI treats a null result as a stage with no stars earned.
        m_stageClearInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo(m_stageDataName);

        m_stageDataRow = Google2u.ClientStageData.Instance.GetRow(m_stageDataName);

        if (m_stageDataRow != null)
        {
            // Enum.Parse throws if the sheet's text is not a STAGE_OPEN_EFFECT member name.
            this.StageOpenEffectType = (STAGE_OPEN_EFFECT) Enum.Parse(typeof(STAGE_OPEN_EFFECT), m_stageDataRow._StageOpenEffectType);
            m_stageOpenEffectParam = m_stageDataRow._StageOpenEffectParam.ToArray();
        }

        m_stageButton = GetComponent<UIButton>();
        m_gameStageData = DataManager.instance.GameStage.GetStageData(m_stageDataName);

        // Only fills the animator when one was not already assigned.
        if (m_stageOpenAnimator == null)
        {
            m_stageOpenAnimator = GetComponent<Animator>();
        }
    }

    public void InitGUI()
    {
        if (m_gameStageData != null)
        {
            m_stageNameLabel.text = DataManager.instance.String.Get(m_gameStageData.FieldIconName);

            if(m_gameStageData.Type == GameStageData.STAGE_TYPE.ST_BONUS)
            {
                // InitStageAnimation reads this flag to decide whether to cache the bonus open
                // animator.
                m_isBonusStage = true;
            }
        }

        // Open stages get an enabled button and visible open and rank objects. Locked stages get
        // all three off.
        if (IsOpen)
        {
            m_stageButton.isEnabled = true;

            if (m_stageOpenObject != null)
            {
                m_stageOpenObject.SetActive(true);
            }

            if(m_rankPointObject != null)
            {
                m_rankPointObject.SetActive(true);
            }
        }
        else
        {
            m_stageButton.isEnabled = false;
            
            if (m_stageOpenObject != null)
            {
                m_stageOpenObject.SetActive(false);
            }

            if(m_rankPointObject != null)
            {
                m_rankPointObject.SetActive(false);
            }
        }

        if (m_stageClearInfo == null)
        {
            for (int i = 0; i < m_starScoreIcon.Count; ++i)
            {
                if (m_starScoreIcon[i] == null)
                {
                    continue;
                }

                 m_starScoreIcon[i].SetActive(false);
            }
        }
        else
        {
            // Lights the first Star icons in list order. For example, Star = 2 with three icons
            // turns icons 0 and 1 on and icon 2 off. Null slots are skipped.
            for (int i = 0; i < m_starScoreIcon.Count; ++i)
            {
                if (m_starScoreIcon[i] == null)
                {
                    continue;
                }

                if (i < m_stageClearInfo.Star)
                {
                    m_starScoreIcon[i].SetActive(true);
                }
                else
                {
                    m_starScoreIcon[i].SetActive(false);
                }
            }

        }

        // Rank particles always start hidden here. Only LastClearedStage turns them on.
        for (int i = 0; i < m_rankParticle.Length; ++i)
        {
            if (m_rankParticle[i] == null)
            {
                continue;
            }

            m_rankParticle[i].SetActive(false);
        }
    }

    public void PlayFieldEventEffect()
    {
        if (m_fieldEventEffect == null)
        {
            return;
        }

        // Enabling every UITweener on the effect starts its tweens. ActiveFieldEffect shows the
        // same object with them disabled.
        m_fieldEventEffect.SetActive(true);

        UITweener[] tweenerList = m_fieldEventEffect.GetComponents<UITweener>();

        for (int i = 0; i < tweenerList.Length; ++i)
        {
            tweenerList[i].enabled = true;
        }
    }

    public void ActiveFieldEffect()
    {
        if(m_fieldEventEffect == null)
        {
            return;
        }

        m_fieldEventEffect.SetActive(true);

        UITweener[] tweenerList = m_fieldEventEffect.GetComponents<UITweener>();

        for(int i = 0; i < tweenerList.Length; ++i)
        {
            // The effect is shown but stays still, because its tweeners are switched off.
            tweenerList[i].enabled = false;
        }
    }

    public void DeactiveFieldEffect()
    {
        if(m_fieldEventEffect == null)
        {
            return;
        }

        m_fieldEventEffect.SetActive(false);
    }

	// Use this for initialization
	void Start () 
    {
	
	}

    public void PlayAllFieldEventEffect()
    {
        if (!IsOpen)
        {
            return;
        }

		// Runs only for SOE_HAVE_SPECIAL_EFFECT stages that are not the controller's last cleared
		// stage. It plays the field effect on every stage named from parameter index 4 onward.
		if(StageOpenEffectType == STAGE_OPEN_EFFECT.SOE_HAVE_SPECIAL_EFFECT && m_guiStageMapCtrl.lastClearedStage != this)
		{
            for(int i = 4; i < m_stageOpenEffectParam.Length; ++i)
            {
                GUIStageMapListItem list = m_guiStageMapCtrl.GetStageListItem(m_stageOpenEffectParam[i]);
                list.PlayFieldEventEffect();
            }
		}
    }

    public void InitStageAnimation()
    {
        if(m_stageOpenObject != null)
        {
            // Hides the open visuals so a later open animation can reveal them.
            m_stageOpenObject.SetActive(false);

            if(m_isBonusStage)
            {
                // Only bonus stages cache this animator, so LastClearedStage fires "onOpen" only
                // for bonus stages that went through InitStageAnimation first.
                m_bonusStageOpenAnimator = m_stageOpenObject.GetComponent<Animator>();
            }
        }

        if(m_rankPointObject != null)
        {
            m_rankPointObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reveals the open and rank objects and the rank particles, and plays "star_open". It then
    /// asks the map controller for its star box effect.
    /// </summary>
    public void LastClearedStage()
    {
        if (m_stageOpenObject != null)
        {
            m_stageOpenObject.SetActive(true);
        }

        if (m_rankPointObject != null)
        {
            m_rankPointObject.SetActive(true);
        }

        for (int i = 0; i < m_rankParticle.Length; ++i)
        {
            if (m_rankParticle[i] == null)
            {
                continue;
            }

            m_rankParticle[i].SetActive(true);
        }

        if (m_stageOpenAnimator != null)
        {
            m_stageOpenAnimator.enabled = true;
            m_stageOpenAnimator.Play("star_open");
        }

        if(m_bonusStageOpenAnimator != null)
        {
            m_bonusStageOpenAnimator.SetTrigger("onOpen");
        }

        m_guiStageMapCtrl.PlayStarBoxEffect();
    }



    /// <summary>
    /// Like LastClearedStage, but plays "stage_open" and leaves rank particles, the bonus trigger
    /// and the star box effect alone.
    /// </summary>
    public void NewOpenedStage()
    {
        if (m_stageOpenObject != null)
        {
            m_stageOpenObject.SetActive(true);
        }

        if (m_rankPointObject != null)
        {
            m_rankPointObject.SetActive(true);
        }

        if (m_stageOpenAnimator != null)
        {
            m_stageOpenAnimator.enabled = true;
            m_stageOpenAnimator.Play("stage_open");
        }
    }
}
