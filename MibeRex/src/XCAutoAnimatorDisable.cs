/*
 * Hides its game object once each child animator found on Awake has played its layer-0 state
 * through at least once; null entries are skipped.
 */
using UnityEngine;

public class XCAutoAnimatorDisable : MonoBehaviour
{
    private Animator[] m_animators;
    void Awake()
    {
        m_animators = GetComponentsInChildren<Animator>();
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Stays true when there are no animators, so the object hides on the first frame.
        bool endAnimate = true;
        if (m_animators != null)
        {
            for (int i = 0; i < m_animators.Length; ++i )
            {
                if (m_animators[i] == null)
                {
                    continue;
                }
                //判断是否播放结束
                if (m_animators[i].GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
                {
                    endAnimate = false;
                }
            }
        }

        if (endAnimate)
        {
            gameObject.SetActive(false);
        }
	}
}
