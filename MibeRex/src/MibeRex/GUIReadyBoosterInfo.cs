/*
 * Init collects the non-null ready boosters from GameManager in order, gives each an icon, and
 * hides spare icons and the panel when none remain. Update then raises m_shownCount by one every
 * m_showInterval seconds until it equals the booster count; IsFinishIndex compares a booster's
 * list position with that count.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	/// <summary>
	/// Shows the ready boosters chosen before the stage, one after another; each ready booster
	/// waits until its turn has come (IsFinishIndex), then flies from its icon.
	/// </summary>
	public class GUIReadyBoosterInfo : MonoBehaviour
	{
		public UITexture[] m_boosterIcons = new UITexture[0];
		// Seconds between two boosters' turns.
		public float m_showInterval = 0.5f;

		List<BoosterData> m_boosters = new List<BoosterData>();
		int m_shownCount;
		float m_time;

		public static GUIReadyBoosterInfo instance
		{
			get
			{
				return GameGUIManager.instance.guiReadyBoosterInfo;
			}
		}

		public void Init()
		{
			m_boosters.Clear();
			// Null slots are skipped, so positions close up: with {A, null, B}, B gets index 1 and
			// icon 1.
			for (int i = 0; i < GameManager.readyBoosters.Length; ++i)
			{
				if (GameManager.readyBoosters[i] != null)
					m_boosters.Add(GameManager.readyBoosters[i]);
			}
			for (int i = 0; i < m_boosterIcons.Length; ++i)
			{
				m_boosterIcons[i].gameObject.SetActive(i < m_boosters.Count);
				if (i < m_boosters.Count)
					m_boosterIcons[i].mainTexture = XCSingleton<ResourceManager>.instance.GetBoosterIconTexture(m_boosters[i].IconName, true);
			}
			m_shownCount = 0;
			m_time = 0f;
			gameObject.SetActive(m_boosters.Count > 0);
		}

		void Update()
		{
			if (m_shownCount >= m_boosters.Count)
				return;
			m_time += Time.deltaTime;
			if (m_time >= m_showInterval)
			{
				// Leftover time is dropped: a frame reaching 0.52 with interval 0.5 starts the
				// next wait from zero.
				m_time = 0f;
				++m_shownCount;
			}
		}

		public bool IsFinishIndex(BoosterData boosterData)
		{
			int index = m_boosters.IndexOf(boosterData);
			// An unlisted booster never waits; the first listed one waits one interval, as
			// m_shownCount starts at 0.
			return index < 0 || index < m_shownCount;
		}

		public Transform GetBoosterIconTransform(BoosterData boosterData)
		{
			int index = m_boosters.IndexOf(boosterData);
			if (index >= 0 && index < m_boosterIcons.Length)
				return m_boosterIcons[index].transform;
			// An unlisted booster or one past the icons starts from the panel itself.
			return transform;
		}
	}
}
