/*
 * Shows one field (theme) entry in the navigation list: its name, icon, star progress toward the
 * theme's star box, its lock state and a reward button. Init stores the theme and its navigation
 * controller and works everything out once. Update repeats that work every frame so the entry
 * tracks user progress, which means Init must run first. LockField and UnlockField restyle the
 * label and button from m_isUnlock, m_isProgress and m_starBoxInfo, and the two button handlers
 * check the same fields before opening the star-box panel or switching to the theme's stage map.
 */
using UnityEngine;
using MibeRex;

public class GUIFieldListItem : MonoBehaviour
{
	public GameObject m_lockObject;
	public UILabel	m_themeNameLabel;
	public UISlider m_starSlider;
	
	public UILabel	m_starLabel;
	public UIButton m_starButton;		
	public UIButton m_rewardButton;
	public UISprite m_buttonSprite;
	public UILabel	m_buttonLabel;
	
	public UITexture m_themeTexture;
	
	
	string m_themeName;
	GameThemeData	m_gameThemeData;
	StarBoxData		m_starBoxData;
	StarBoxInfo		m_starBoxInfo;
	/// <summary>
	/// True when the theme's first stage is open for the user.
	/// </summary>
	bool			m_isUnlock;
	/// <summary>
	/// True while the theme's star count is below the star box's requirement.
	/// </summary>
	bool			m_isProgress;
	
	GUIFieldNavigationCtrl	m_guiFieldNavigationCtrl;
	
	public void Init(string themeName, GUIFieldNavigationCtrl guiFieldNavigationCtrl)
	{
		m_guiFieldNavigationCtrl = guiFieldNavigationCtrl;
		m_themeName = themeName;
		m_gameThemeData = DataManager.instance.GameTheme.GetThemeData(m_themeName);
		
		m_themeNameLabel.text = DataManager.instance.String.Get(m_gameThemeData.ThemeName);

		// A theme counts as unlocked when its first stage, StageDatas[0], is open.
		GameStageData gameStageData = DataManager.instance.GameStage.GetStageData(m_gameThemeData.StageDatas[0]);
		m_isUnlock = UserDataManager.instance.IsStageOpen(gameStageData);
		
		m_starBoxData = DataManager.instance.StarBox.GetStarBoxDataInTheme(m_gameThemeData.InternalName);

		// May be null; the code treats null as "not yet received".
		m_starBoxInfo = UserDataManager.instance.StageClearData.GetStarBoxInfo(m_starBoxData.InternalName);

		int starNum = UserDataManager.instance.StageClearData.GetThemeStarNum(m_starBoxData.ThemeName);
		int needStarNum = m_starBoxData.NeedStar;
				
		m_isProgress = true;
		if (starNum >= needStarNum)
			m_isProgress = false;
		
		// Example: 7 of 10 stars gives slider 0.7 and label "7/10"; 12 of 10 shows "10/10" through
		// Mathf.Min, while the raw ratio 1.2 goes to the slider.
		m_starSlider.value = (float)starNum / (float)needStarNum;
		m_starLabel.text = Mathf.Min(starNum, needStarNum).ToString() + "/" + needStarNum.ToString();
		
		m_themeTexture.mainTexture = ResourceManager.instance.GetFieldIconTexture(m_gameThemeData.IconName);
		
		if (m_isUnlock)
			UnlockField();
		else
			LockField();
	}
	
	public void Update()
	{
		// Repeats Init's calculation every frame and relies on Init having set m_gameThemeData and
		// m_starBoxData.
		GameStageData gameStageData = DataManager.instance.GameStage.GetStageData(m_gameThemeData.StageDatas[0]);
		m_isUnlock = UserDataManager.instance.IsStageOpen(gameStageData);
		
		m_starBoxInfo = UserDataManager.instance.StageClearData.GetStarBoxInfo(m_starBoxData.InternalName);
		
		int starNum = UserDataManager.instance.StageClearData.GetThemeStarNum(m_starBoxData.ThemeName);
		int needStarNum = m_starBoxData.NeedStar;
		
		m_isProgress = true;
		if (starNum >= needStarNum)
			m_isProgress = false;
		
		m_starSlider.value = (float)starNum / (float)needStarNum;
		m_starLabel.text = Mathf.Min(starNum, needStarNum).ToString() + "/" + needStarNum.ToString();
		
		m_themeTexture.mainTexture = ResourceManager.instance.GetFieldIconTexture(m_gameThemeData.IconName);
		
		if (m_isUnlock)
			UnlockField();
		else
			LockField();
	}
	
	public void LockField()
	{
		// A grey gradient marks a locked theme name; UnlockField replaces it with a blue one.
		m_themeNameLabel.gradientTop = new Color(176.0f/255.0f, 176.0f/255.0f, 176.0f/255.0f);
		m_themeNameLabel.gradientBottom = new Color(123.0f/255.0f, 123.0f/255.0f, 123.0f/255.0f);
		m_lockObject.SetActive(true);
		
		m_buttonSprite.spriteName = "button_3";
		m_buttonLabel.text = DataManager.instance.String.Get("ui_navigation_lock");
	}
	
	public void UnlockField()
	{
		m_themeNameLabel.gradientTop = new Color(17.0f/255.0f, 168.0f/255.0f, 229.0f/255.0f);
		m_themeNameLabel.gradientBottom = new Color(5.0f/255.0f, 214.0f/255.0f, 233.0f/255.0f);
		m_lockObject.SetActive(false);
		
		// Received shows "complete"; too few stars shows "reward"; requirement met but not yet
		// received shows "get".
		if (m_starBoxInfo != null && m_starBoxInfo.Received)
		{
			m_buttonSprite.spriteName = "button_3";
			m_buttonLabel.text = DataManager.instance.String.Get("ui_navigation_complete");
		}
		else
		{
			if (m_isProgress)
			{
				m_buttonSprite.spriteName = "button_6";
				m_buttonLabel.text = DataManager.instance.String.Get("ui_navigation_reward");
			}
			else
			{
				m_buttonSprite.spriteName = "button_4";
				m_buttonLabel.text = DataManager.instance.String.Get("ui_navigation_get");
			}
		}
	}
	
	public void OnGetRewardBtn()
	{
		// 언락이 되지 않았으면 안됨
		if (!m_isUnlock)
			return;
		
		// 이미 스타박스를 받았으면 안된다.
		if (m_starBoxInfo != null && m_starBoxInfo.Received)
			return;		

		// The panel opens even while the stars are still short, as long as the theme is unlocked
		// and the box is unclaimed.
		LobbyGUIManager.instance.OpenStarBoxPanel(m_starBoxData);
	}
	
	public void OnMoveToThemeBtn()
	{
		if (!m_isUnlock)
			return;
		
		LobbyGUIManager.instance.ChangeGUIStageMapCtrl(m_themeName);

		// The navigation panel closes once the lobby has switched to the theme's stage map.
		m_guiFieldNavigationCtrl.ClosePanel();
	}
}
