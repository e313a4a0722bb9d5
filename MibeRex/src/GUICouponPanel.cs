/*
 * Takes a coupon code, posts it to a coupon web service from a coroutine and turns the reply into
 * rewards or an error message. OnApply rejects an empty code and shows the loading panel.
 * OnCheckCoupon waits for the request, sends replies that contain "OK" to OnSuccess and all others
 * to OnFailed, then closes the loading panel and hides itself. OnSuccess strips "OK" to get the
 * coupon key and grants the rewards only when no PlayerPrefs flag for that coupon exists yet.
 */
using UnityEngine;
using System.Collections;

public class GUICouponPanel : MonoBehaviour
{
	public UILabel	m_couponNumberLabel;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
		
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
		
	}
	
	public void Open()
	{
		gameObject.SetActive(true);
		SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);		
	}
	
	public void OnClose()
	{
		SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnApply()
	{	
		if (string.IsNullOrEmpty(m_couponNumberLabel.text))
		{
			GUISystemPanel.instance.Open("ui_coupon_err99");
			return;
		}
		
		
		GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);
		StartCoroutine(OnCheckCoupon());
	}

	IEnumerator OnCheckCoupon()
	{
		// 요청 파라미터 설정
		WWWForm form = new WWWForm();
		form.AddField("coupon", m_couponNumberLabel.text);
		
		WWW www = new WWW("http://coupon-server.example:33364/VelrovoGameData/CouponCheck.aspx",form); 
		
		
		// Yielding null checks once per frame, so the request completes without blocking the game.
		while (!www.isDone) 
		{
			yield return null;
		}
		
		// www.text는 OK 또는 ERR 이 넘어온다.
		string result = www.text;
		
		// Contains is used rather than equality because OnSuccess expects the coupon key to follow
		// "OK" in the reply.
		if (result.Contains("OK") == true)
		{
			OnSuccess(result);
		}
		else
		{
			OnFailed(result);
		}
		
		GUIServerLoadingPanel.instance.ClosePanel();
		gameObject.SetActive(false);
	}
	
	public void OnSuccess(string result)
	{
		
		GUISystemPanel.instance.Open("ui_coupon_reward_finish");
		
		result = result.Replace("OK", string.Empty);
		
		CouponData couponData = DataManager.instance.CouponData.GetCouponData(result);
		
		// A stored value other than 0 means this coupon was already redeemed; an unknown coupon
		// gives 0 and reaches the failure message further down.
		int value = couponData == null ? 0 : PlayerPrefs.GetInt("coupon" + couponData.InternalName, 0);
	
		if (value != 0)
		{
			GUISystemPanel.instance.Open("ui_coupon_fail_description");
			return;
		}
		
		if (couponData != null)
		{
			// The redeemed flag is set before the rewards are added, and SaveAll then persists the
			// rewards.
			PlayerPrefs.SetInt("coupon" + couponData.InternalName,1);
			GUISystemPanel.instance.Open("ui_coupon_complete_description");
			
			for(int i = 0 ; i < couponData.Rewards.Length ; ++i)
			{
				if (couponData.Rewards[i] == null)
					continue;
				
				UserDataManager.instance.AddReward(couponData.Rewards[i].Type, UserDataManager.instance.ConvertRewardParam1(couponData.Rewards[i].Type, couponData.Rewards[i].Param1)
						  						   , UserDataManager.instance.ConvertRewardParam2(couponData.Rewards[i].Type, couponData.Rewards[i].Param2));
			}			
			UserDataManager.instance.SaveAll();
		}
		else
		{
			GUISystemPanel.instance.Open("ui_coupon_fail_description");
		}
	}

	public void OnFailed(string result)
	{
		string warningText = string.Empty;
		
		// Replies that match none of these codes fall back to the same message as ERR98.
		if (result == "ERR01")
		{
			warningText = "ui_coupon_err01";
		}
		else if (result == "ERR02")
		{
			warningText = "ui_coupon_err02";
		}
		else if (result == "ERR03")
		{
			warningText = "ui_coupon_err03";
		}
		else if (result == "ERR04")
		{
			warningText = "ui_coupon_err04";
		}
		else if (result == "ERR99")
		{
			warningText = "ui_coupon_err99";
		}
		else if (result == "ERR98")
		{
			warningText = "ui_coupon_err98";
		}
		else
		{
			warningText = "ui_coupon_err98";
		}
		
		
		GUISystemPanel.instance.Open(warningText);

	}
}
