/*
 * Runs the game-over popups: a paid continue is offered twice, then a retry popup appears.
 * ShowGameOverPopup picks the booster for the current continue count, fills in its icon, turn
 * bonus, price and the player's balance, and keeps it in m_boosterData for OnContinue, Update and
 * the shop callbacks. OnContinue sends a short balance through a yes/no panel to the cash or gold
 * shop, which reopens the popup afterward. Otherwise it records the booster buy and use, sends
 * both to the server and resumes the game. A rewarded ad gives one extra continue, tracked by
 * IsAdAlreadyUsed.
 */
using System;
using UnityEngine;
using MibeRex;

public class GUIGameOver : MonoBehaviour 
{
	public static GUIGameOver s_instance;

	public GameObject m_continuePopup;
	public GameObject m_retryPopup;

	public UISprite m_boosterIcon;
	public UILabel m_boosterParamLabel;

	public UISprite m_priceIcon;
	public UILabel m_priceLabel;

	public UISprite m_haveMoneyIcon;
	public UILabel m_haveMoneyLabel;

	public UIButton m_adPlayBtn;
	private bool m_isAdAlreadyUsed;
	public bool IsAdAlreadyUsed
	{
		get {
			return m_isAdAlreadyUsed;
		}
		set {
			m_isAdAlreadyUsed = value;
		}
	}

	public GameObject m_adMoviePanel;

	/// <summary>
	/// Looks up the component lazily under the scene's UIRoot, including inactive objects, so
	/// callers can reach it before its Awake has run.
	/// </summary>
	public static GUIGameOver instance {
		get {
			if(s_instance == null)
			{
				UIRoot root = UnityEngine.Object.FindObjectOfType(typeof(UIRoot)) as UIRoot;
				s_instance = root.GetComponentInChildren<GUIGameOver>(true);
			}
			
			return s_instance;
		}
	}
	
	void Awake()
	{
		s_instance = this;
	}

	BoosterData	m_boosterData;

	/// <summary>
	/// Returns continueNum plus one for the caller to store. Passing 0 shows gobooster_turn1 and
	/// returns 1; passing 1 shows gobooster_turn2 and returns 2; passing 2 or more shows only the
	/// retry popup and leaves m_boosterData unchanged.
	/// </summary>
	public int ShowGameOverPopup(int continueNum)
	{
		if(continueNum >= 2)
		{
			m_retryPopup.SetActive(true);
		}
		else
		{
			m_continuePopup.SetActive(true);
			
			string boosterName = string.Empty;

			if(continueNum == 0)
			{
				boosterName = "gobooster_turn1";
			}
			else if(continueNum == 1)
			{
				boosterName = "gobooster_turn2";
			}

			BoosterData data = DataManager.instance.Booster.GetBoosterData(boosterName);
			m_boosterIcon.spriteName = data.IconName;
			m_boosterParamLabel.text = "+" + data.EffectParam.ToString() + DataManager.instance.String.Get("ui_common_turn");
			SetPriceIconLabel(data.PriceType, data.PriceParam, data.BuyAmount);

			SetHaveMoneyIconLabel(data.PriceType);
			m_boosterData = data;
		}

		continueNum++;

	    // Once the ad continue has been used, the ad button stays disabled in later popups.
	    if (m_isAdAlreadyUsed)
		{
			m_adPlayBtn.enabled = false;
			m_adPlayBtn.SetState(UIButtonColor.State.Disabled, true);
		}
		else
		{
			m_adPlayBtn.enabled = true;
		}

		return continueNum;
	}

	void Update()
	{
		// Refreshes the balance every frame once a booster is set, so a shop purchase shows up
		// when the popup comes back.
		if(m_boosterData == null)
		{
			return;
		}

		SetHaveMoneyIconLabel(m_boosterData.PriceType);
	}

	public void SetPriceIconLabel(BoosterData.PRICE_TYPE type, int param, int amount)
	{
		if(type == BoosterData.PRICE_TYPE.BPT_ESSENCE)
		{
			m_priceIcon.spriteName = "cash_icon";
		}
		else if(type == BoosterData.PRICE_TYPE.BPT_GOLD)
		{
			m_priceIcon.spriteName = "gold_icon";
		}
		
		m_priceLabel.text = param.ToString();
	}
	
	public void SetHaveMoneyIconLabel(BoosterData.PRICE_TYPE type)
	{
		long haveMoney = 0;

		if(type == BoosterData.PRICE_TYPE.BPT_ESSENCE)
		{
			m_haveMoneyIcon.spriteName = "cash_icon";
			haveMoney = XCSingleton<UserDataManager>.instance.UserData.Essence;
		}
		else if(type == BoosterData.PRICE_TYPE.BPT_GOLD)
		{
			m_haveMoneyIcon.spriteName = "gold_icon";
			haveMoney = XCSingleton<UserDataManager>.instance.UserData.Gold;
		}

		m_haveMoneyLabel.text = haveMoney.ToString();
	}

	bool IsPossibleContinue()
	{
		// Requires a balance of at least PriceParam; any price type other than essence or gold
		// returns false.
		if(m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_ESSENCE)
		{
			if(XCSingleton<UserDataManager>.instance.UserData.Essence >= m_boosterData.PriceParam)
			{
				return true;
			}
		}
		else if(m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_GOLD)
		{
			if(XCSingleton<UserDataManager>.instance.UserData.Gold >= m_boosterData.PriceParam)
			{
				return true;
			}
		}

		return false;
	}

	public void OnBuyMoney(GUIYesOrNoPanel panel, int state)
	{
		panel.ClosePanel();

		// State 1 opens the shop for the booster's currency and reopens the continue popup when
		// that shop reports back; any other state reopens the popup directly.
		if(state == 1)
		{
			if(m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_ESSENCE)
			{
				GUICashShopPanel.instance.OpenPanel();
				GUICashShopPanel.instance.windowBtnEvent += OnCompleteBuyCash;
			}
			else if(m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_GOLD)
			{
				GUIGoldShopPanel.instance.OpenPanel();
				GUIGoldShopPanel.instance.windowBtnEvent += OnCompleteBuyGold;
			}
		}
		else
		{
			m_continuePopup.SetActive(true);
		}
	}

	public void OnCompleteBuyCash(GUICashShopPanel panel, int param)
	{
		m_continuePopup.SetActive(true);
	}

	public void OnCompleteBuyGold(GUIGoldShopPanel panel, int param)
	{
		m_continuePopup.SetActive(true);
	}

	public void OnContinue()
	{
		if(!IsPossibleContinue())
		{
			if(m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_ESSENCE)
			{
				GUIYesOrNoPanel.instance.OpenPanel(DataManager.instance.String.Get("ui_not_enough_cash_title"), DataManager.instance.String.Get("ui_not_enough_cash"), DataManager.instance.String.Get("ui_common_cancel"), DataManager.instance.String.Get("ui_common_buy"));
			}
			else if(m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_GOLD)
			{
				GUIYesOrNoPanel.instance.OpenPanel(DataManager.instance.String.Get("ui_not_enough_gold_title"), DataManager.instance.String.Get("ui_not_enough_gold"), DataManager.instance.String.Get("ui_common_cancel"), DataManager.instance.String.Get("ui_common_buy"));
			}
			// The continue popup stays hidden while the yes/no panel is open, and OnBuyMoney
			// brings it back.
			GUIYesOrNoPanel.instance.windowBtnEvent += OnBuyMoney;

			m_continuePopup.SetActive(false);
			return;
		}

		// Inside the session callback, the buy and then the use of one booster are applied to
		// local user data whatever the outcome. The packets go to the server only if the session
		// check succeeded; otherwise they are handed to ServerSyncManager.
		XCSingleton<NetworkManager>.instance.CheckAndRefreshSession(delegate(bool success) {
			c2s.BoosterBuy.BoosterBuyInfo buyInfo = new c2s.BoosterBuy.BoosterBuyInfo();
			buyInfo.booster_id = m_boosterData.ID;
			buyInfo.amount = m_boosterData.BuyAmount;
			buyInfo.buy_time = XCSingleton<TimeManager>.instance.CurUnixTime;
			buyInfo.price_type = (int)m_boosterData.PriceType;
			buyInfo.price_param = m_boosterData.PriceParam;
			
			c2s.BoosterBuy buyReq = new c2s.BoosterBuy();
			buyReq.session_key = XCSingleton<SessionManager>.instance.SessionKey;
			buyReq.infos.Add(buyInfo);
			
			XCSingleton<UserDataManager>.instance.OnBoosterBuy(buyInfo);
			
			if(success)
			{
				XCSingleton<NetworkManager>.instance.SendPacket(buyReq);
			}
			else
			{
				XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(buyReq);
			}
			
			c2s.BoosterUse.BoosterUseInfo useInfo = new c2s.BoosterUse.BoosterUseInfo();
			useInfo.booster_id = m_boosterData.ID;
			useInfo.amount = 1;
			useInfo.use_time = XCSingleton<TimeManager>.instance.CurUnixTime;
			
			c2s.BoosterUse useReq = new c2s.BoosterUse();
			useReq.session_key = XCSingleton<SessionManager>.instance.SessionKey;
			useReq.infos.Add(useInfo);
			
			XCSingleton<UserDataManager>.instance.OnBoosterUse(useInfo);
			
			if(success)
			{
				XCSingleton<NetworkManager>.instance.SendPacket(useReq);
			}
			else
			{
				XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(useReq);
			}
		});

		m_continuePopup.SetActive(false);

		// Continue is called right after the session request is issued, not from its callback,
		// with the turn bonus converted from EffectParam and 0 as the fallback.
		XCSingleton<MibeRex.GameManager>.instance.Continue(ParseUtil.ConvertInt(m_boosterData.EffectParam, 0), m_boosterData.ID);
	}

	public void OnRetry()
	{
		// Reports the game over to the server before retrying.
		XCSingleton<MibeRex.GameManager>.instance.SendStageFailPacket(StageFailCode.GAME_OVER);
		XCSingleton<MibeRex.GameManager>.instance.Retry();
		m_continuePopup.SetActive(false);
	}

	public void OnContinueByAds()
	{
		m_continuePopup.SetActive(false);
		// The completion handler is assigned before the ad starts, and the loading panel it closes
		// is opened right after PlayAdVideo.
		XCSingleton<AdsManager>.instance.onCompletePlayAds = (result) =>
		{
			GUIServerLoadingPanel.instance.ClosePanel();
			if(result.IsSuccess)
			{
				// A finished ad marks the ad continue as used and opens the ad movie panel instead
				// of the continue popup.
				m_isAdAlreadyUsed = true;
				m_continuePopup.SetActive(false);
				m_adMoviePanel.SetActive(true);
			}
			else
			{
				// Load errors and other failures show different messages; closing either one
				// reopens the continue popup.
				if(result.IsLoadError)
				{
					
					GUISystemPanel.instance.OpenWithString(DataManager.instance.String.Get("ui_appreview_title"), DataManager.instance.String.Get("treasure_freead_cancel_detail1"), RefreshContinuePopup);  
				}
				else
				{
					GUISystemPanel.instance.OpenWithString(DataManager.instance.String.Get("ui_appreview_title"), DataManager.instance.String.Get("treasure_freead_cancel_detail"), RefreshContinuePopup);  
				}
			}
		};
		XCSingleton<AdsManager>.instance.PlayAdVideo();
		GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);
	}

	public void RefreshContinuePopup()
	{
		m_continuePopup.SetActive(true);
	}
}
