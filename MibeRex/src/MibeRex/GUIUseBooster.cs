/*
 * A yes/no prompt for a booster: Init shows the booster sprite, stores the two callbacks and
 * activates the prompt. Either button runs its callback if one was given and then hides the
 * prompt.
 */
using UnityEngine;


namespace MibeRex
{
    public class GUIUseBooster : MonoBehaviour
    {
        public delegate void ResponseDelegate();

        public UISprite m_boosterSprite;

        private Transform m_selfTransform;
        private Transform SelfTransform
        {
            get
            {
                if (m_selfTransform == null)
                    m_selfTransform = transform;
                return m_selfTransform;
            }
        }

        ResponseDelegate m_yesDel;
        ResponseDelegate m_noDel;

        public void Init(string spriteName, ResponseDelegate yesDel, ResponseDelegate noDel)
        {
            m_boosterSprite.spriteName = spriteName;
            m_yesDel = yesDel;
            m_noDel = noDel;

            gameObject.SetActive(true);
        }

        public void OnYes()
        {
            if (m_yesDel != null)
                m_yesDel();
            gameObject.SetActive(false);
        }

        public void OnNo()
        {
            if (m_noDel != null)
                m_noDel();
            gameObject.SetActive(false);
        }
    }
}
