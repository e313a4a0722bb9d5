/*
 * Each frame, fills a gauge with the character's essence ratio and shows the max effect when the
 * ratio reaches 1. Frames are skipped while no character controller exists.
 */
using UnityEngine;

public class GUICardSkillGauge : MonoBehaviour {
	public UISprite m_gauge;
	public GameObject m_maxEffect;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(null == MibeRex.GameManager.instance.characterController)
        {
            return;
        }
		// The float cast avoids integer division, which would give 0 for every ratio below full.
		m_gauge.fillAmount = (float)MibeRex.GameManager.instance.characterController.CurrentEssense / MibeRex.GameManager.instance.characterController.MaxEssense;
		if(m_gauge.fillAmount >= 1.0f){
			m_maxEffect.SetActive(true);
        }
        else
        {
            m_maxEffect.SetActive(false);
        }
    }
}
