using UnityEngine;

namespace MibeRex
{
	/// <summary>
	/// Praise shown when a cascade ends: the highest tier whose block count the turn reached plays
	/// its animation and hides itself when it has played.
	/// </summary>
	public class GUIMatchSpecialEffect : MonoBehaviour
	{
		// Tiers in rising order: m_effects[i] shows from m_blockNumbers[i] cleared blocks.
		public int[] m_blockNumbers = new int[0];
		public Animator[] m_effects = new Animator[0];

		Animator m_playing;

		public void ShowMatchSpecialEffects(int blockNumber)
		{
			int tier = -1;
			for (int i = 0; i < m_blockNumbers.Length && i < m_effects.Length; ++i)
			{
				if (blockNumber >= m_blockNumbers[i])
					tier = i;
			}
			if (tier < 0)
				return;

			if (m_playing != null)
				m_playing.gameObject.SetActive(false);
			m_playing = m_effects[tier];
			gameObject.SetActive(true);
			m_playing.gameObject.SetActive(true);
			m_playing.Play(0);
		}

		void Update()
		{
			if (m_playing != null && m_playing.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				m_playing.gameObject.SetActive(false);
				m_playing = null;
			}
		}
	}
}
