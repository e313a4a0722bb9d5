/*
 * One row of the gold shop list. It shows the icon, sale badge, amount and price of its shop
 * entry, and forwards buy clicks with that entry to the owning panel.
 */
using UnityEngine;

public class GUIGoldShopListItem : MonoBehaviour
{
	public UITexture m_goldImg;
	public UISprite m_isSaleSprite;
	public UILabel m_amountLabel;
	public UILabel m_priceLabel;

    public GUIGoldShopPanel ShopPanel{get;set;}
    GoldShopData m_shopData;

    public void SetShopData(GoldShopData shopData)
    {
        m_shopData = shopData;

        m_goldImg.mainTexture = XCSingleton<MibeRex.ResourceManager>.instance.GetShopIconTexture(shopData.IconName);
        m_isSaleSprite.enabled = m_shopData.IsSale;
        // "n0" adds group separators and no decimals; for example, 12000 becomes "12,000" under an
        // English culture.
        m_amountLabel.text = shopData.Amount.ToString("n0");
        m_priceLabel.text = shopData.Price.ToString("n0");
    }

    public void BuyBtnClicked()
    {
        // ShopPanel is assigned by the panel when it creates this row.
        ShopPanel.BuyBtnClicked(m_shopData);
    }
}
