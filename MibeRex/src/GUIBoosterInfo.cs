using UnityEngine;
using MibeRex;

/// <summary>
/// Tip shown by a booster button while its in-game booster is armed: icon, name and description.
/// </summary>
public class GUIBoosterInfo : MonoBehaviour
{
	public static GUIBoosterInfo instance;

	public UITexture m_boosterIcon;
	public UILabel m_uiNameLabel;
	public UILabel m_descriptionLabel;
	// One anchor per booster button; the tip moves to the armed button's anchor.
	public Transform[] m_buttonPivots = new Transform[0];

	void Awake()
	{
		instance = this;
	}

	public void ShowBoosterInfo(BoosterData boosterData, int btnIndex)
	{
		m_boosterIcon.mainTexture = XCSingleton<ResourceManager>.instance.GetBoosterIconTexture(boosterData.IconName, true);
		m_uiNameLabel.text = DataManager.instance.String.Get(boosterData.UIName);
		m_descriptionLabel.text = DataManager.instance.String.Get(boosterData.Description);
		if (btnIndex >= 0 && btnIndex < m_buttonPivots.Length && m_buttonPivots[btnIndex] != null)
			transform.position = m_buttonPivots[btnIndex].position;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
