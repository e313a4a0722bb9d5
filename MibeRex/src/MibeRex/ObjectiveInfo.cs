using System;

namespace MibeRex
{
	/// <summary>
	/// An entry of StageData.ObjectiveInfos; the stage data keeps no fields for it.
	/// </summary>
	[Serializable]
	public class ObjectiveInfo
	{
	}
}
