// Stand-in for the coupon server GUICouponPanel posts to: "OK<coupon internal name>", or ERR01 unknown, ERR03 already used, ERR99 empty.
using System.Collections.Generic;

namespace WebServerStandIns
{
	public static class CouponServer
	{
		public static string Handle(string url, Dictionary<string, string> form)
		{
			string code = form != null && form.ContainsKey("coupon") ? form["coupon"].Trim() : "";
			if (code.Length == 0)
				return "ERR99";
			string internalName;
			if (!StandInSettings.Current.Coupons.TryGetValue(code, out internalName))
				return "ERR01";
			if (!Redeemed.TryRedeem("coupon|" + StandInSettings.Current.UserId + "|" + code))
				return "ERR03";
			return "OK" + internalName;
		}
	}
}
