using UnityEngine;

namespace MibeRex
{
	public class GUIGameClearEffectCtrl : MonoBehaviour {
		public Animator m_animator;

		public void OpenGameClearEffect()
		{
			gameObject.SetActive(true);

			m_animator.Play(0);
		}

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
			// normalizedTime reaches 1 at the end of the first loop of layer 0, so the effect
			// hides itself once it has played.
			if(m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
