// Settings of the stand-ins for the outside SDKs and servers (signed-in user, friends, coupons, ads, store, server hosts).
using System;
using System.Collections.Generic;
using System.IO;

public class StandInSettings
{
	public string UserId = "local-user";                 // user_id: the Firebase uid
	public string UserName = "Player";                   // user_name
	public string FacebookId = "100000000000001";        // facebook_id
	public Dictionary<string, string> Friends = new Dictionary<string, string>();   // friends=id:name,id:name (Facebook)
	public bool GoogleSignedIn = false;                  // google_signed_in: a Google account is already signed in
	public string GoogleId = "google-local-user";        // google_id
	public Dictionary<string, string> Coupons = new Dictionary<string, string> { { "WELCOME", "welcome" } };  // coupons=CODE:coupon internal name,...
	public int SupportReward = 0;                        // support_reward: essence the support server grants once per player
	public bool AdAvailable = true;                      // ad_available
	public bool PermissionsGranted = true;               // permissions_granted
	public bool GooglePlayConnects = true;               // google_play_connects
	public Dictionary<string, string> Products = new Dictionary<string, string>();  // products=sku:localized price,...
	public string CouponServer = "coupon-server.example";   // coupon_server: host of GUICouponPanel's post
	public string SupportServer = "reward-server.example";  // support_server: host of GUISupportPanel's post

	public static StandInSettings Current = new StandInSettings();

	// key=value lines ('#' comments) or one flat JSON object; a missing file gives the defaults.
	public static StandInSettings Load(string path)
	{
		StandInSettings s = new StandInSettings();
		if (!File.Exists(path))
			return s;
		string text = File.ReadAllText(path).Trim();
		if (text.StartsWith("{"))
		{
			foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)StandInJson.Parse(text))
				s.Set(kv.Key, kv.Value);
			return s;
		}
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line[0] == '#' || eq < 0)
				continue;
			s.Set(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
		}
		return s;
	}

	public void Set(string key, object value)
	{
		string v = value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value);
		switch (key)
		{
			case "user_id": UserId = v; break;
			case "user_name": UserName = v; break;
			case "facebook_id": FacebookId = v; break;
			case "friends": Friends = Map(value); break;
			case "google_signed_in": GoogleSignedIn = v == "true"; break;
			case "google_id": GoogleId = v; break;
			case "coupons": Coupons = Map(value); break;
			case "support_reward": SupportReward = int.Parse(v); break;
			case "ad_available": AdAvailable = v == "true"; break;
			case "permissions_granted": PermissionsGranted = v == "true"; break;
			case "google_play_connects": GooglePlayConnects = v == "true"; break;
			case "products": Products = Map(value); break;
			case "coupon_server": CouponServer = v; break;
			case "support_server": SupportServer = v; break;
			default: throw new ArgumentException("unknown stand-in setting: " + key);
		}
	}

	static Dictionary<string, string> Map(object value)
	{
		Dictionary<string, string> map = new Dictionary<string, string>();
		IDictionary<string, object> d = value as IDictionary<string, object>;
		if (d != null)
		{
			foreach (KeyValuePair<string, object> kv in d)
				map[kv.Key] = Convert.ToString(kv.Value);
			return map;
		}
		foreach (string item in Convert.ToString(value).Split(','))
		{
			int colon = item.IndexOf(':');
			if (colon > 0)
				map[item.Substring(0, colon).Trim()] = item.Substring(colon + 1).Trim();
		}
		return map;
	}
}
