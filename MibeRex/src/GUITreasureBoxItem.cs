/*
 * One treasure box entry in the panel. Init takes the box data at m_index from the panel and fills
 * the image, name, price icon and price, skipping any widget that is not assigned. A press passes
 * that same data back to the panel to buy and open it, so Init must run before OnBtnDown.
 */
using UnityEngine;

public class GUITreasureBoxItem : MonoBehaviour {
    GUITreasureBoxPanel m_guiTreasureBoxPanel;
    public int m_index;
    public UITexture m_boxTexture;
    public UILabel m_boxNameLabel;
    public UISprite m_priceSprite;
    public UILabel m_priceLabel;
    TreasureBoxData m_treasureBoxData;

    public void Init(GUITreasureBoxPanel panel) {
        m_guiTreasureBoxPanel = panel;
        m_treasureBoxData = m_guiTreasureBoxPanel.GetTreasureBoxData(m_index);

        SetTreasureBoxInfo(m_treasureBoxData);
    }

    void SetTreasureBoxInfo(TreasureBoxData boxData) {
        if (m_boxTexture != null) {
            // The image is loaded from Resources under the MibeRex/Images folder by the box's
            // closed-image name.
            m_boxTexture.mainTexture = Resources.Load<Texture>("MibeRex/Images/" + boxData.ClosedImage);
        }

        if (m_boxNameLabel != null) {
            m_boxNameLabel.text = DataManager.instance.String.Get(boxData.DisplayName);
        }

        if (m_priceSprite != null) {
            m_priceSprite.spriteName = GUICommon.GetTreasurePriceSpriteName(boxData.PriceType);
        }

        if (m_priceLabel != null) {
            m_priceLabel.text = boxData.PriceParam.ToString();
        }
    }

    public void OnBtnDown() {
        m_guiTreasureBoxPanel.BuyOpenBtnClicked(m_treasureBoxData);
    }
}
