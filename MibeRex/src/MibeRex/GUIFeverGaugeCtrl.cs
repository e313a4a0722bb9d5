/*
 * Moves a gauge sprite up and down to show the fever gauge before fever and the turns remaining
 * during fever, easing toward the target height each frame.
 */
using UnityEngine;

namespace MibeRex
{
	public class GUIFeverGaugeCtrl : MonoBehaviour
	{
		public float m_minYPosition;
		public float m_maxYPosition;
		public Color m_normalColor;
		public Color m_maxColor;
		public Color m_feverColor;
		SpriteRenderer m_spriteRenderer;
		Transform m_selfTransform;
		
		/// <summary>
		/// Fever에 들어왔을 때, BackGround SFX
		/// </summary>
		public GameObject m_feverBg;

		// Use this for initialization
		void Start ()
		{
			m_selfTransform = transform;
			m_spriteRenderer = GetComponent<SpriteRenderer>();
		}
	
		// Update is called once per frame
		void Update ()
		{
			// In any other phase the value stays 0, so the gauge sinks to its minimum height and
			// keeps its last color.
			float value = 0.0f;
			if (GameManager.instance.feverPhase == FEVER_PHASE.FEVER_WAIT)
			{
				m_spriteRenderer.color = m_normalColor;
				value = (float)GameManager.instance.feverGauge / (float)GameManager.instance.feverGaugeMax;
				m_feverBg.SetActive(false);
			}
			else if(GameManager.instance.feverPhase == FEVER_PHASE.FEVER_PLAYING)
			{
				// Example: with s_feverModeTurn 5, turn 1 gives 1.0 and the max color; turn 3
				// gives 0.6 and the fever color.
				value = 1.0f - (float)(GameManager.instance.feverModeTurn-1) / (float)GameManager.s_feverModeTurn;
				
				if (value >= 1.0f)
				{
					m_spriteRenderer.color = m_maxColor;
				}
				else
				{
					m_spriteRenderer.color = m_feverColor;
				}
				
				m_feverBg.SetActive(true);
			}
			
			value = Mathf.Clamp(value, 0.0f, 1.0f);
			Vector3 toPosition = m_selfTransform.localPosition;
			toPosition.y = m_minYPosition + (m_maxYPosition - m_minYPosition) * value;
			
			// Covers one eighth of the remaining distance each frame, so the gauge eases toward
			// the target rather than jumping.
			m_selfTransform.localPosition = m_selfTransform.localPosition + (toPosition - m_selfTransform.localPosition) / 8;
		}
	}
}
