namespace MibeRex
{
	/// <summary>
	/// Reason sent with a stage fail packet when the player leaves a stage; the values are the
	/// StageFailCode ones.
	/// </summary>
	public enum PlayFailType
	{
		GIVE_UP = StageFailCode.USER_EXIT,
		PAUSE = StageFailCode.USER_RETRY,
	}
}
