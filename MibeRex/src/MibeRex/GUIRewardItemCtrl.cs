/*
 * Shows one reward entry as a sprite and a number. On and Off set the same fields and differ only
 * in whether m_checkNumber is shown.
 */
using UnityEngine;

namespace MibeRex
{
    public class GUIRewardItemCtrl : MonoBehaviour
    {
        public UISprite m_rewardSprite;
        public UILabel m_rewardNumber;
        public GameObject m_checkNumber;

        public void On(REWARD_TYPE rewardType, string param1, string param2)
        {
            SetRewardItem(rewardType, param1, param2);
            m_checkNumber.SetActive(true);
        }

        public void Off(REWARD_TYPE rewardType, string param1, string param2)
        {
            SetRewardItem(rewardType, param1, param2);
            m_checkNumber.SetActive(false);
        }

        public void SetRewardItem(REWARD_TYPE rewardType, string param1, string param2)
        {
            m_rewardSprite.spriteName = GUICommon.RewardTypeSpriteName(rewardType, param1, param2);
            // param1 is used both as the displayed number and as an input to the sprite lookup.
            m_rewardNumber.text = param1;
        }
    }
}
