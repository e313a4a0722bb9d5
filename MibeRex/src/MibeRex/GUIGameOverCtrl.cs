/*
 * Reports a game-over stage failure to the server whenever enabled.
 */
using UnityEngine;
using MibeRex;

namespace MibeRex
{
	public class GUIGameOverCtrl : MonoBehaviour {
		public void OnEnable()
		{
			XCSingleton<MibeRex.GameManager>.instance.SendStageFailPacket(StageFailCode.GAME_OVER);
		}
	}
}
