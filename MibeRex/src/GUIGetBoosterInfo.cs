/*
 * Popup describing a newly obtained booster. Init registers it as a game observer, fills the icon
 * and texts from the booster data, and shows it.
 */
using UnityEngine;
using MibeRex;

public class GUIGetBoosterInfo : GameObserverSingletonClass<GUIGetBoosterInfo>
{
    public UITexture m_boosterIcon;
    public UILabel m_uiNameLabel;
    public UILabel m_descriptionLabel;

    private bool isCheckBooster;

    public void Init(BoosterData boosterData)
    {
        XCSingleton<ObserverManager>.instance.AddGameObserver(this);

        m_boosterIcon.mainTexture = XCSingleton<ResourceManager>.instance.GetBoosterIconTexture(boosterData.IconName, true);
        m_uiNameLabel.text = DataManager.instance.String.Get(boosterData.UIName);
        m_descriptionLabel.text = DataManager.instance.String.Get(boosterData.Description);

        gameObject.SetActive(true);
    }

    public void OnClosePopup()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false while the popup is showing, and true once it is inactive or disabled.
    /// </summary>
    public override bool OnUpdateGameClear()
    {
        return !isActiveAndEnabled;
    }
}
