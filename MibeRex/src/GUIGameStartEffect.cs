/*
 * Plays the full intro animation only on the first launch, tracked by a saved flag, and otherwise
 * fires the finish trigger. Update watches the animator's base layer and deactivates the object
 * once the finish state is reached.
 */
using UnityEngine;

public class GUIGameStartEffect : MonoBehaviour
{
    public string m_playingAnimName = string.Empty;
    public string m_finishAnimName;

    private Animator m_animator;

    private bool m_isPlaying;
    
    void Awake()
    {
        m_animator = GetComponent<Animator>();
        m_animator.enabled = true;
    }

	// Use this for initialization
	void Start ()
    {
        // The flag is saved right after the first trigger, so every later start skips the full
        // effect.
        if (PlayerPrefsData.IsFinishedGameStartEffect == false)
        {
            m_animator.SetTrigger("on_clear_stage");
            m_isPlaying = true;
            PlayerPrefsData.IsFinishedGameStartEffect = true;
        }
        else
        {
            m_animator.SetTrigger("on_finish_stage");
            m_isPlaying = false;
        }
	}

    // Update is called once per frame
    void Update()
    {
        // While playing, reaching m_playingAnimName only clears the flag; after that, the object
        // hides when it enters m_finishAnimName.
        if(m_isPlaying == true)
        {
            if(m_animator.GetCurrentAnimatorStateInfo(0).IsName(m_playingAnimName) == true)
            {
                m_isPlaying = false;
            }
        }
        else
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName(m_finishAnimName) == true)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
