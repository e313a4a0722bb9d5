using UnityEngine;

namespace MibeRex
{
	/// <summary>
	/// Runs the in-game background: sets the scenery up once and scrolls it every frame at a speed
	/// that follows the character's animation, eased or set at once.
	/// </summary>
	public class BackgroundController : MonoBehaviour
	{
		public BackgroundPrefab m_backgroundObject;
		public Transform bossPivot;
		// How fast the speed eases toward its target, per second.
		public float m_acceleration = 20f;

		float m_speed;
		float m_destSpeed;

		void Start()
		{
			if (m_backgroundObject != null)
				m_backgroundObject.Init();
		}

		public void SetDestSpeed(float speed)
		{
			m_destSpeed = speed;
		}

		public void SetSpeedImmediate(float speed)
		{
			m_speed = speed;
			m_destSpeed = speed;
		}

		void Update()
		{
			m_speed = Mathf.MoveTowards(m_speed, m_destSpeed, m_acceleration * Time.deltaTime);
			if (m_backgroundObject != null)
				m_backgroundObject.UpdateScroll(m_speed);
		}
	}
}
