/*
 * Defines serializable tutorial data, made of sequences of items that each show an object or
 * animation and wait for a condition. It also defines a manager that runs at most one sequence at
 * a time. OnAwake snapshots the configured list and schedules a refresh. Update runs that refresh
 * once the stage map is idle: it renumbers everything, loads cleared flags, drops cleared
 * sequences and may start one. While a sequence plays, Update alternates between the current
 * item's start check and its completion check, advancing by item ID. OnWindowOpen and
 * OnButtonClicked offer event-driven start and completion paths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MibeRex.GUITutorial{
	//튜터리얼 단위
	[Serializable]
	public class TutorialSequence
	{
		/// <summary>
		/// 튜터리얼 번호
		/// 2016.02.19
		/// </summary>
		public int tutorialSequeceID;
		/// <summary>
		/// 튜토리얼 시작 시 스테이지 정보를 모두 막을 것인가
		/// 2016.02.19
		/// </summary>
		public bool isBlockStageInfo;
		/// <summary>
		/// 튜토리얼 시작 조건
		/// 2016.02.19
		/// </summary>
		public TUTORIAL_SEQUENCE_START_CONDITION startCondition;
		/// <summary>
		/// 시작 조건 파라미터
		/// 2016.02.19
		/// </summary>
		public string startConditionParam;
		/// <summary>
		/// 돌파 여부
		/// 2016.02.19
		/// </summary>
		public bool isCleared;
		/// <summary>
		/// 튜터리얼 아이템들
		/// 2016.02.19
		/// </summary>
		public List<TutorialItem> tutorialItems = new List<TutorialItem>();
		/// <summary>
		/// 튜토리얼 이름
		/// 2016.02.19
		/// </summary>
		public string internalName{
			get{
				// Builds the PlayerPrefs key for this sequence; for example, ID 3 gives "t_3".
				// RefreshTutorialSequences overwrites the ID with the list position, so reordering
				// the configured list changes which saved flag a sequence reads.
				return "t_" + tutorialSequeceID.ToString();
			}
		}
	}

	//튜터리얼 아이템(하나의 말과 하나의 액션을 수행)
	[Serializable]
	public class TutorialItem
	{
	    /// <summary>
	    /// ID
	    /// 2016.02.19
	    /// </summary>
	    public int tutorialItemID;
		/// <summary>
		/// 애니메이션 이름
		/// 2016.02.19
		/// </summary>
		public string animationName;
		/// <summary>
		/// 관계되는 게임 오브젝트
		/// 2016.02.19
		/// </summary>
		public GameObject tutorialGameObject;
		/// <summary>
		/// 시작 설정
		/// 2016.02.19
		/// </summary>
		public TUTORIAL_ITEM_START_CONDITION startCondition;
		/// <summary>
		/// 시작 파라미터
		/// 2016.02.19
		/// </summary>
		public string startConditionParam;
		/// <summary>
		/// 끝 설정
		/// 2016.02.19
		/// </summary>
		public TUTORIAL_ITEM_COMPLETE_CONDITION completeCondition;
		/// <summary>
		/// 끝 파라미터
		/// 2016.02.19
		/// </summary>
		public string completeConditionParam;
		/// <summary>
		/// 멈출 시 찾을 버튼 레퍼런스
		/// 2016.02.19
		/// </summary>
		public UIButton buttonRef;
	}

        /// <summary>
        /// 튜토리얼 매니저 스크립트 입니다
        /// 2016.02.19
        /// </summary>
        public class GUITutorialManager : XCSingleton<GUITutorialManager>
    {
        /// <summary>
        /// 튜토리얼 시퀀스들
        /// 2016.02.19
        /// </summary>
        public List<TutorialSequence> m_tutorialSequences = new List<TutorialSequence>();
        /// <summary>
        /// 튜토리얼 시퀀스 스타트 체크용
        /// 2016.02.21
        /// </summary>
        private List<TutorialSequence> m_cachedTutorialSequences = new List<TutorialSequence>();
        /// <summary>
        /// 시퀀스 플레이 하기 시 참으로
        /// 2016.02.20
        /// </summary>
        private bool m_isPlayingSequence = false;
        /// <summary>
        /// 시퀀스 플레이 중 여부
        /// 2016.02.20
        /// </summary>
        public bool IsPlayingSequence
        {
            get
            {
                return m_isPlayingSequence;
            }
        }
        /// <summary>
        /// 튜토리얼 시퀀스 차단 중일 때 참 입니다.
        /// 2016.02.20
        /// </summary>
        public bool IsBlockStageInfo
        {
            get
            {
                if (m_currentTutorialSequence == null)
                {
                    return false;
                }
                return m_currentTutorialSequence.isBlockStageInfo;
            }
        }
        /// <summary>
        /// 현재 튜토리얼 시퀀스
        /// 2016.02.19
        /// </summary>
        private TutorialSequence m_currentTutorialSequence = null;
        /// <summary>
        /// 현재 테시리얼 아이템
        /// 2016.02.19
        /// </summary>
        private TutorialItem m_currentTutorialItem = null;
        /// <summary>
        /// 튜토리얼 액션을 실행 할 용도( Empty 가 기본)
        /// 2016.02.19
        /// </summary>
        private Animator m_animator = null;
        /// <summary>
        /// 스타트 설정
        /// 2016.02.19
        /// </summary>
        public override void OnAwake()
        {
            // Keeps a copy of the configured list, because RefreshTutorialSequences and
            // CompleteTutorialSequence remove entries from m_tutorialSequences. TestReset restores
            // the list from this copy.
            m_cachedTutorialSequences.AddRange(m_tutorialSequences);
            // This Animator plays each item's animationName. CompleteTutorialItem returns it to
            // the "Empty" state, so that state must exist in its controller.
            m_animator = gameObject.GetComponent<Animator>();
            m_stageMapCtrl = FindObjectOfType<GUIStageMapCtrl>();
            // Registers OnWindowOpen with UIPanel's init events so opened windows report their
            // names. WillBeDestroyed calls UIPanel.ClearInitEvent in turn.
            UIPanel.AddInitEvent(OnWindowOpen);
            // Does not refresh here; the first refresh is deferred to Update, which waits until
            // the stage map is not playing.
            m_isRefreshable = true;
            m_loadFromTxt = true;
        }

        /// <summary>
        /// Chooses whether the next refresh reads cleared flags from PlayerPrefs (true) or treats
        /// every sequence as uncleared (false). Update sets it back to true after each refresh.
        /// </summary>
        private bool m_loadFromTxt = true;
        public override void WillBeDestroyed()
        {
            UIPanel.ClearInitEvent();
        }
        /// <summary>
        /// 다른 창이 생성되었을 때 확인용 함수 입니다.
        /// 2016.02.19
        /// </summary>
        public void OnWindowOpen(string name)
        {
            // Starts the current item only when a sequence is running, no item is active, and the
            // item waits for WINDOW_OPEN with a parameter equal to the opened window's name.
            // CheckTutorialItemStart never returns true for WINDOW_OPEN items, so this is how they
            // start.
            if (m_isPlayingSequence && !m_isPlayingItem && m_currentTutorialItem.startCondition == TUTORIAL_ITEM_START_CONDITION.WINDOW_OPEN && m_currentTutorialItem.startConditionParam == name)
            {
                StartTutorialItem();
            }
        }
        /// <summary>
        /// 돌파 조건을 다시 가져 옵니다.
        /// 2016.02.20
        /// </summary>
        private void RefreshTutorialSequences(bool loadFromTxt = true)
        {
            for (int i = 0; i < m_tutorialSequences.Count; i++)
            {
                if (m_tutorialSequences[i] == null)
                {
                    continue;
                }
                // IDs are assigned before RemoveAll, so survivors keep their original positions as
                // IDs. For example, in [A,B,C] with B cleared, C keeps ID 2 and its "t_2" key even
                // though it now sits at index 1.
                m_tutorialSequences[i].tutorialSequeceID = i;
                if (loadFromTxt)
                {
                    // A stored value of 0, or a missing key, means not cleared; any other integer
                    // counts as cleared. CompleteTutorialSequence writes 1.
                    m_tutorialSequences[i].isCleared = PlayerPrefs.GetInt(m_tutorialSequences[i].internalName, 0) == 0 ? false : true;
                }
                else
                {
                    m_tutorialSequences[i].isCleared = false;
                }
                for (int j = 0; j < m_tutorialSequences[i].tutorialItems.Count; j++)
                {
                    if (m_tutorialSequences[i].tutorialItems[j] == null)
                    {
                        continue;
                    }
                    // Item IDs must equal their list positions, because CompleteTutorialItem finds
                    // the next item at ID + 1.
                    m_tutorialSequences[i].tutorialItems[j].tutorialItemID = j;
                }
            }
            // Cleared sequences leave only the working list; the cached copy still holds them for
            // TestReset.
            m_tutorialSequences.RemoveAll(x => x.isCleared);
            int index = 0;
            // Only the first sequence whose condition holds is started; the others are checked
            // again on a later refresh.
            if (CheckTutorialSequence(out index))
            {
                StartTutoriaSequence(m_tutorialSequences[index]);
            }
        }

        public void TestReset()
        {
            // Restores every configured sequence and schedules a refresh that ignores saved
            // progress, so all sequences count as uncleared. PlayerPrefs keys themselves are left
            // in place.
            m_tutorialSequences.Clear();
            m_tutorialSequences.AddRange(m_cachedTutorialSequences);
            m_isRefreshable = true;
            m_loadFromTxt = false;
        }

        private bool m_isRefreshable = false;
        /// <summary>
        /// 갱신 루틴
        /// 2016.02.19
        /// </summary>
        private void Update()
        {
            // A pending refresh takes priority over item processing and is retried every frame
            // until GUIStageMapCtrl.instance reports that it is not playing.
            if (m_isRefreshable)
            {
                if (!GUIStageMapCtrl.instance.IsPlaying)
                {
                    RefreshTutorialSequences(m_loadFromTxt);
                    m_isRefreshable = false;
                    m_loadFromTxt = true;
                }
            }
            else if (m_isPlayingSequence)
            {
                // Each frame checks only one side: the active item's completion, or the waiting
                // item's start.
                if (m_isPlayingItem)
                {
                    if (CheckTutorialItemComplete())
                    {
                        CompleteTutorialItem();
                    }
                }
                else
                {
                    if (CheckTutorialItemStart())
                    {
                        StartTutorialItem();
                    }
                }
            }
        }
        /// <summary>
        /// 스테이지 맵 컨트롤
        /// 2016.02.19
        /// </summary>
        private GUIStageMapCtrl m_stageMapCtrl = null;
        /// <summary>
        /// 탐색한 이후 튜토리얼 벌어질 시 정보 온
        /// 2016.02.20
        /// </summary>
        public bool TutorialWillStart
        {
            get
            {
                // A running sequence counts as "will start". Otherwise this runs the same search
                // the refresh uses, without starting anything.
                if (m_isPlayingSequence)
                {
                    return true;
                }
                int index = 0;
                return CheckTutorialSequence(out index);
            }
        }
        /// <summary>
        /// 튜토리얼 시퀀스 시작 조건 체크
        /// 2016.02.19
        /// </summary>
        private bool CheckTutorialSequence(out int i)
        {
            i = 0;
            // Returns false while a sequence runs, so a second one cannot start on top of it.
            if (m_isPlayingSequence)
            {
                return false;
            }
            for (i = 0; i < m_tutorialSequences.Count; i++)
            {
                if (m_tutorialSequences[i] == null)
                {
                    continue;
                }
                if (m_tutorialSequences[i].isCleared)
                {
                    continue;
                }
                if (m_tutorialSequences[i].startCondition == TUTORIAL_SEQUENCE_START_CONDITION.STAGE_OPEN)
                {
                    // For STAGE_OPEN the parameter names a stage. The condition holds when the
                    // stage after it is open and has no clear record yet.
                    GameStageData gameStageData = DataManager.instance.GameStage.GetStageData(m_tutorialSequences[i].startConditionParam);
                    StageClearInfo stageClearInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo(gameStageData.NextStageName);
                    if (XCSingleton<UserDataManager>.instance.IsStageOpen(gameStageData.NextStage) && stageClearInfo == null)
                    {
                        // On success, i is the matching index, which the caller uses to pick the
                        // sequence. When nothing matches, i ends at Count.
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 시퀀스 갱신
        /// 2016.02.19
        /// </summary>
        private bool CheckTutorialSequenceUpdate(out int i)
        {
            i = 0;
            if (m_isPlayingSequence)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 현재 아이템 진행 중
        /// 2016.02.20
        /// </summary>
        private bool m_isPlayingItem = false;
        /// <summary>
        /// 현재 아이템 진행 중
        /// 2016.02.20
        /// </summary>
        public bool IsPlayingItem
        {
            get
            {
                return m_isPlayingItem;
            }
        }
        /// <summary>
        /// 다음 테시리얼 아이템로 진행조건 체크
        /// 2016.02.20
        /// </summary>
        private bool CheckTutorialItemStart()
        {
            if (m_isPlayingItem)
            {
                return false;
            }
            bool result = false;
            // NONE starts at once. WINDOW_OPEN leaves result false and waits for OnWindowOpen, and
            // any other value never starts from here.
            switch (m_currentTutorialItem.startCondition)
            {
                case TUTORIAL_ITEM_START_CONDITION.NONE:
                    {
                        result = true;
                    }
                    break;
                case TUTORIAL_ITEM_START_CONDITION.WINDOW_OPEN:
                    {

                    }
                    break;
            }

            return result;
        }
        /// <summary>
        /// 진행중인 아이템 진행 조건 체크
        /// 2016.02.20
        /// </summary>
        private bool CheckTutorialItemComplete()
        {
            bool result = false;
            switch (m_currentTutorialItem.completeCondition)
            {
                case TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON:
                    {
                        // PRESS_BUTTON is detected here only while the referenced button is
                        // inactive or disabled and the primary mouse button is released this
                        // frame. OnButtonClicked offers the direct path.
                        if (m_currentTutorialItem.buttonRef != null && !m_currentTutorialItem.buttonRef.isActiveAndEnabled)
                        {
                            if (Input.GetMouseButtonUp(0))
                            {
                                result = true;
                            }
                        }
                    }
                    break;
                case TUTORIAL_ITEM_COMPLETE_CONDITION.TOUCH_SCREEN:
                    {
                        // For TOUCH_SCREEN, any release of the primary mouse button during this
                        // frame completes the item.
                        if (Input.GetMouseButtonUp(0))
                        {
                            result = true;
                        }
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// 튜토리얼 시퀀스 시작 함수
        /// 2016.02.19
        /// </summary>
        private void StartTutoriaSequence(TutorialSequence tutorialSequence)
        {
            // The playing flag is set first. With no items, the sequence completes at once, which
            // clears the flag and saves the sequence as cleared.
            m_isPlayingSequence = true;
            m_currentTutorialSequence = tutorialSequence;
            if (m_currentTutorialSequence.tutorialItems.Count > 0)
            {
                m_currentTutorialItem = m_currentTutorialSequence.tutorialItems[0];
                // The first item is not started here; it waits for its start condition in Update
                // or OnWindowOpen.
                m_isPlayingItem = false;
            }
            else
            {
                CompleteTutorialSequence();
            }
        }
        /// <summary>
        /// 테시리얼 아이템 시작 함수
        /// 2016.02.19
        /// </summary>
        private void StartTutorialItem()
        {
            if (m_currentTutorialItem.tutorialGameObject != null)
            {
                m_currentTutorialItem.tutorialGameObject.SetActive(true);
            }
            if (!String.IsNullOrEmpty(m_currentTutorialItem.animationName))
            {
                m_animator.Play(m_currentTutorialItem.animationName);
            }
            if (m_currentTutorialItem.completeCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON)
            {
                // For PRESS_BUTTON items, this manager becomes EventDelegate's execute delegate,
                // and input is blocked using the item's completeConditionParam.
                // CompleteTutorialItem undoes both.
                EventDelegate.sExecuteDelegate = this;
                EventDelegate.ActiveInputBlock(m_currentTutorialItem.completeConditionParam);
            }
            // Set last, so Update switches from start checks to completion checks only after the
            // item's object, animation and input block are in place.
            m_isPlayingItem = true;
        }
        /// <summary>
        /// 튜토리얼 아이템 끝남 함수
        /// 2016.02.19
        /// </summary>
        private void CompleteTutorialItem()
        {
            m_isPlayingItem = false;
            m_animator.Play("Empty");
            if (m_currentTutorialItem.tutorialGameObject != null)
            {
                m_currentTutorialItem.tutorialGameObject.SetActive(false);
            }
            // Kept because m_currentTutorialItem may be replaced below, while the input-block
            // cleanup must follow the item that just finished.
            TutorialItem completedItem = m_currentTutorialItem;
            TutorialItem newItem = null;
            // The next item is found at ID + 1. For example, ID 2 in a three-item sequence has no
            // successor, so the sequence completes.
            if (m_currentTutorialItem.tutorialItemID + 1 < m_currentTutorialSequence.tutorialItems.Count)
            {
                newItem = m_currentTutorialSequence.tutorialItems[m_currentTutorialItem.tutorialItemID + 1];
            }
            if (newItem == null)
            {
                CompleteTutorialSequence();
            }
            else
            {
                m_currentTutorialItem = newItem;
            }
            // Unblocking happens after the advance, so the next item is already current but not
            // yet started.
            if (completedItem.completeCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON)
            {
                EventDelegate.sExecuteDelegate = null;
                EventDelegate.DeactiveInputBlock();
            }
        }
        /// <summary>
        /// 튜토리얼 시퀀스 완료 함수
        /// 2016.02.19
        /// </summary>
        private void CompleteTutorialSequence()
        {
            m_isPlayingSequence = false;
            // Writing 1 under internalName makes later refreshes treat this sequence as cleared.
            // It is also removed from the working list so the current session skips it.
            PlayerPrefs.SetInt(m_currentTutorialSequence.internalName, 1);
           
            m_tutorialSequences.Remove(m_currentTutorialSequence);
            m_currentTutorialSequence = null;
        }
        /// <summary>
        /// 버튼 누르기 체크 함수
        /// 2016.02.20
        /// </summary>
        public void OnButtonClicked(string buttonName)
        {
            // Receives a clicked button's name. A match with the current item's
            // completeConditionParam completes the item directly, without waiting for Update's
            // check.
            if (buttonName == m_currentTutorialItem.completeConditionParam)
            {
                CompleteTutorialItem();
            }
        }
    }
}
