/*
 * Tracks a timed special status on a block: a positive turn count drops by one on each OnTurnStart
 * and stops at zero, while -1 marks a status that never expires.
 */
namespace MibeRex
{
	public class BlockSpecialStatus
	{
		public SPECIAL_STATUS_TYPE specialStatusType = 0;
		public int specialStatusTurn = 0;

		public BlockSpecialStatus(SPECIAL_STATUS_TYPE type, int turn)
		{
			this.specialStatusType = type;
			this.specialStatusTurn = turn;
		}

		public bool IsActive
		{
			get
			{
				if(this.IsInfinite || this.specialStatusTurn > 0) return true;
				return false;
			}
		}

		public bool IsInfinite
		{
			get
			{
				if(this.specialStatusTurn == -1) return true;
				return false;
			}
		}

		public void OnTurnStart()
		{
			if(this.IsInfinite) return;
			if(IsActive == false) return;

			--this.specialStatusTurn;
			if(0 > this.specialStatusTurn) this.specialStatusTurn = 0;
		}
	}
}
