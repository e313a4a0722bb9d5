using UnityEngine;

/******************************************************************************
** 스테이지 인포에 보여지는 부스터들을 컨트롤한다.
******************************************************************************/
namespace MibeRex
{
    public class GUIBoosterCtrl : MonoBehaviour
    {
        //-------------- public --------------
        /// <summary>
        /// 부스터 구매 ui
        /// </summary>
        public GUIBuyBoosterCtrl m_guiBuyBoosterCtrl;


	    //-------------- private --------------
        /// <summary>
        /// 부스터 layout
        /// </summary>
	    private UIGrid	            m_grid = null;
        /// <summary>
        /// 스테이지 인포
        /// </summary>
        private GameStageData       m_gameStageData;
        /// <summary>
        /// 부스터
        /// </summary>
        private GUIUseBoosterButton[] m_guiUseBoosterButton;



        /// <summary>
        /// 스테이지 데이터로 부스터 버튼 초기화
        /// </summary>
        public void Init(GameStageData gameStageData)
	    {
            m_gameStageData = gameStageData;
            // Buttons beyond the stage's booster count are hidden. Boosters beyond the button
            // count are not shown. The index tells each button its slot.
            for (int i = 0; i < m_guiUseBoosterButton.Length; ++i)
            {
                if (i < gameStageData.PlayBoosterNames.Length)
                {
                    m_guiUseBoosterButton[i].gameObject.SetActive(true);

                    BoosterData boosterData = DataManager.instance.Booster.GetBoosterData(gameStageData.PlayBoosterNames[i]);
                    m_guiUseBoosterButton[i].Init(boosterData, this, i);
                }
                else
                {
                    m_guiUseBoosterButton[i].gameObject.SetActive(false);
                }

            }
	    }
        /// <summary>
        /// 유니티 함수
        /// 
        /// 초기화 함수
        /// </summary>
	    void Awake () 
	    {
		    // GetComponentsInChildren skips inactive children by default, so buttons must be
		    // active at Awake to be found.
		    m_grid = gameObject.GetComponentInChildren<UIGrid>();

            m_guiUseBoosterButton = gameObject.GetComponentsInChildren<GUIUseBoosterButton>();
	    }

        /// <summary>
        /// 부스터 구매 ui open
        /// 
        /// 부스터 사용 버튼 누를 때 호출
        /// </summary>
        public void OpenBuyPanel(BoosterData boosterData)
	    {
            m_guiBuyBoosterCtrl.OpenBoosterBuyPanel(boosterData);
	    }

        /// <summary>
        /// 부스터 사용
        /// </summary>
        public void OpenUseBooster(string boosterName)
        {
            // Only the first button whose booster matches the name is used. Slots without booster
            // data are skipped, and nothing happens if no button matches.
            for (int i = 0; i < m_guiUseBoosterButton.Length; ++i)
            {
                if (null == m_guiUseBoosterButton[i])
                    continue;
                if (null == m_guiUseBoosterButton[i].boosterData)
                    continue;
                if (m_guiUseBoosterButton[i].boosterData.InternalName == boosterName)
                {
                    m_guiUseBoosterButton[i].UseBooster();
                    break;
                }
            }
        }
    }

}
