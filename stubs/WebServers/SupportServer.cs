// Stand-in for the support reward server GUISupportPanel posts to: the settings' essence amount once per player id, else 0.
using System.Collections.Generic;

namespace WebServerStandIns
{
	public static class SupportServer
	{
		public static string Handle(string url, Dictionary<string, string> form)
		{
			string idx = form != null && form.ContainsKey("idx") ? form["idx"] : "";
			int amount = StandInSettings.Current.SupportReward;
			if (amount <= 0 || idx.Length == 0 || !Redeemed.TryRedeem("support|" + idx))
				return "0";
			return amount.ToString();
		}
	}
}
