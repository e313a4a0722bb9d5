/*
 * A stage-info panel variant with heart widgets; opening it simply runs the base panel logic.
 */
using UnityEngine;

namespace MibeRex {
	public class GUIBonusStageInfo : GUIStageInfoCtrl {
		public UISlider m_heartGauge;
		public UILabel	m_heartNumber;
		public UILabel	m_heartRegenTime;


		public override void OpenStageInfoPanel (GameStageData stageData)
		{
			base.OpenStageInfoPanel (stageData);
		}
	}
}
