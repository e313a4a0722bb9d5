/*
 * Renders one cash-shop entry from local shop data and forwards its buy button to the owning
 * panel. ShopPanel must be assigned before any click.
 */
using UnityEngine;

public class GUICashShopListItem : MonoBehaviour {
	public UITexture m_cashImg;
	public UISprite m_isSaleSprite;
	public UILabel m_amountLabel;
	public UILabel m_priceLabel;

	public GUICashShopPanel ShopPanel { get; set; }

	private CashShopData m_shopData;

	public void SetShopData(CashShopData shopData)
	{
		m_shopData = shopData;
		m_cashImg.mainTexture = MibeRex.ResourceManager.instance.GetShopIconTexture(shopData.IconName);
		m_isSaleSprite.enabled = m_shopData.IsSale;
		m_amountLabel.text = shopData.Amount.ToString("n0");
		// This starts as a dollar price from local data, and RefreshPrice may replace it.
		m_priceLabel.text = "$" + shopData.Price.ToString();
	}

	// 처음 로딩은 결제전문에서 받아오지 읺아 local db 값이다. 갱신해주어야 한다.
	public void RefreshPrice()
	{
		// Finds the store product whose SKU equals this entry's purchase code. If none matches,
		// the label keeps its local price.
		GoogleProductTemplate tp = AndroidInAppPurchaseManager.Client.Inventory.Products.Find(x => x.SKU == m_shopData.PurchaseCode);
		if(null != tp)
		{
			m_priceLabel.text = tp.LocalizedPrice;
		}
	}

	public void BuyBtnClicked()
	{
		ShopPanel.BuyBtnClicked(m_shopData);
	}
}
