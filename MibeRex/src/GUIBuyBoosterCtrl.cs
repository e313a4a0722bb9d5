using System;
using UnityEngine;

/******************************************************************************
** 부스터 구매 UI 컨트롤
******************************************************************************/
public class GUIBuyBoosterCtrl : MonoBehaviour
{
    //-------------- public --------------
    /// <summary>
    /// 부스터 아이콘
    /// </summary>
    public UITexture m_boosterTexture;
    /// <summary>
    /// 한번 구입 시 부스터 개수
    /// </summary>
    public UILabel   m_boosterAmountLabel;
    /// <summary>
    /// 부스터 설명
    /// </summary>
    public UILabel   m_boosterDescriptionLabel;
    /// <summary>
    /// 가격 아이콘
    /// </summary>
    public UISprite  m_boosterPriceSprite;
    /// <summary>
    /// 부스터 구입 시 필요한 금액
    /// </summary>
    public UILabel   m_boosterPrice;
    /// <summary>
    /// 소지한 돈 gold
    /// </summary>
    public GameObject m_userMoneyGold;
    /// <summary>
    /// 소지한 돈 value
    /// </summary>
    public UILabel   m_userMoneyGoldValue;
    /// <summary>
    /// 소지한 돈 Essence
    /// </summary>
    public GameObject m_userMoneyEssence;
    /// <summary>
    /// 소지한 돈 value
    /// </summary>
    public UILabel   m_userMoneyEssenceValue;



    //-------------- private --------------
    /// <summary>
    /// 부스터 데이터
    /// </summary>
    private BoosterData             m_boosterData;
    /// <summary>
    ///  stageInfo
    /// </summary>
    private GUIGameStageInfo        m_gameStageInfo;
    /// <summary>
    /// 응답시간이 걸릴 수 있으니, 사는 중에 연타로 누르면 한번더 사는 문제를 해결하기 위해 flag 사용
    /// </summary>
    private bool m_isBuying;



    /// <summary>
    ///  stageInfo
    /// </summary>
    public void Init(GUIGameStageInfo stageInfo)
    {
        // Only stores the stage info.
        m_gameStageInfo = stageInfo;
    }
    /// <summary>
    /// 부스터 구매 창 열기
    /// </summary>
    public void OpenBoosterBuyPanel(BoosterData boosterData)
    {
        // Keeps the booster so the panel can be rebuilt after a shop closes. Reopening also clears
        // m_isBuying so the next purchase is accepted.
        m_boosterData = boosterData;

        m_boosterTexture.mainTexture = Resources.Load<Texture>("MibeRex/BoosterIcon/" + boosterData.IconName);
        m_boosterAmountLabel.text = "x" + boosterData.BuyAmount;
        if (!string.IsNullOrEmpty(boosterData.Description))
        {
            // With no description, the label keeps its previous text.
            m_boosterDescriptionLabel.text = DataManager.instance.String.Get(boosterData.Description);
        }
        m_boosterPrice.text = boosterData.PriceParam.ToString("n0");
        m_boosterPriceSprite.spriteName = GUICommon.GetBoosterPriceSpriteName(boosterData.PriceType);

        m_userMoneyGoldValue.text = UserDataManager.instance.UserData.Gold.ToString("n0");
        m_userMoneyEssenceValue.text = UserDataManager.instance.UserData.Essence.ToString("n0");
        // Only the balance of the price currency is shown. Other price types leave both balance
        // objects as they were.
        if (boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_GOLD)
        {
            m_userMoneyGold.SetActive(true);
            m_userMoneyEssence.SetActive(false);
        }
        else if (boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_ESSENCE)
        {
            m_userMoneyGold.SetActive(false);
            m_userMoneyEssence.SetActive(true);
        }
        gameObject.SetActive(true);
        m_isBuying = false;
    }
    /// <summary>
    /// 부스터 창 닫기
    /// </summary>
    public void OnClosePanel()
    {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 상점으로 이동 -> 다시 돌아왔을 때를 대비하여 갱신작업
    /// </summary>
    public void CloseGoldShop(GUIGoldShopPanel panel, int index)
    {
        //돌아왔을 때 보여줘야할 정보
        OpenBoosterBuyPanel(m_boosterData);
    }
    /// <summary>
    /// 상점으로 이동 -> 다시 돌아왔을 때를 대비하여 갱신작업
    /// </summary>
    public void CloseCashShop(GUICashShopPanel panel, int index)
    {
        //돌아왔을 때 보여줘야할 정보
        OpenBoosterBuyPanel(m_boosterData);
    }
    /// <summary>
    /// 부스터 사기
    /// </summary>
    public void BoosterBuy()
    {
        // Blocks repeated taps while a request is pending. No path here clears the flag; only
        // OpenBoosterBuyPanel does, including when a shop closes.
        if (m_isBuying)
            return;
        m_isBuying = true;

        switch (m_boosterData.PriceType)
        {
            case BoosterData.PRICE_TYPE.BPT_GOLD:
                // With too little gold, the gold shop opens and its close event reopens this panel
                // with fresh balances. An exact balance is enough to buy.
                if (m_boosterData.PriceParam > UserDataManager.instance.UserData.Gold)
                {
                    OnClosePanel();
                    GUIGoldShopPanel.instance.OpenPanel();
                    GUIGoldShopPanel.instance.windowBtnEvent += CloseGoldShop;
                    return;
                }
                break;
            case BoosterData.PRICE_TYPE.BPT_ESSENCE:
                // Same as gold, but with the cash shop.
                if (m_boosterData.PriceParam > UserDataManager.instance.UserData.Essence)
                {
                    OnClosePanel();                         
                    GUICashShopPanel.instance.OpenPanel();
                    GUICashShopPanel.instance.windowBtnEvent += CloseCashShop;
                    return;
                }
                break;
        }
        NetworkManager.instance.CheckAndRefreshSession(success =>
        {
        
        c2s.BoosterBuy.BoosterBuyInfo info = new c2s.BoosterBuy.BoosterBuyInfo();
        info.booster_id = m_boosterData.ID;
        info.amount = m_boosterData.BuyAmount;
        // Buy time is sent as Unix time.
        info.buy_time = TimeManager.instance.CurUnixTime;
        info.price_type = (int)m_boosterData.PriceType;
        info.price_param = m_boosterData.PriceParam;

        c2s.BoosterBuy buyBooster = new c2s.BoosterBuy();
        buyBooster.session_key = SessionManager.instance.SessionKey;
        buyBooster.infos.Add(info);

        // The purchase is applied locally whether or not the session refresh succeeded. On failure
        // the packet goes to ServerSyncManager instead of being sent.
        UserDataManager.instance.OnBoosterBuy(info);
        if (success)
        {
            NetworkManager.instance.SendPacket(buyBooster, null, false);
        }
        else
        {
            ServerSyncManager.instance.PacketErrorOccured(buyBooster);
        }
       
        // 부스터 다사면 stage info 갱신
        GUIGameStageInfo stageinfo = FindObjectOfType(typeof(GUIGameStageInfo)) as GUIGameStageInfo;
        // The stage info is reopened only while it is visible, so it shows the new booster counts.
        if (null != stageinfo && stageinfo.m_normalGUIStageInfoCtrl.gameObject.activeInHierarchy)
        {
            stageinfo.m_normalGUIStageInfoCtrl.OpenStageInfoPanel(stageinfo.m_normalGUIStageInfoCtrl.CurrentStageData);
        }

        // 해당 것 닫기
        OnClosePanel();
        });
        
    }
}
