// Stand-in for the Facebook SDK's FB class: logs in as the settings' user, answers Graph queries on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		static bool s_initialized;
		static int s_lastRequestId;

		// Test hooks: requests the game sent, and requests waiting for the player (id, message, data, from{id,name}).
		public static readonly List<SentAppRequest> SentRequests = new List<SentAppRequest>();
		public static readonly List<Dictionary<string, object>> IncomingRequests = new List<Dictionary<string, object>>();

		public static bool IsInitialized { get { return s_initialized; } }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static string SessionFile { get { return StandIns.DataFile("standin_facebook_session.txt"); } }

		internal static void ResetStandIn()
		{
			s_initialized = false;
			s_lastRequestId = 0;
			AccessToken.CurrentAccessToken = null;
			SentRequests.Clear();
			IncomingRequests.Clear();
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			StandIns.Later(() =>
			{
				s_initialized = true;
				if (File.Exists(SessionFile))
					AccessToken.CurrentAccessToken = new AccessToken(File.ReadAllText(SessionFile));
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		/// <summary>
		/// Empty in this stub, whereas the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp() { }

		/// <summary>
		/// Unlike the SDK, no login dialog opens and the permissions are ignored: the user is
		/// always the settings' FacebookId, saved to a file that Init reads back.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			StandIns.Later(() =>
			{
				AccessToken.CurrentAccessToken = new AccessToken(StandInSettings.Current.FacebookId);
				File.WriteAllText(SessionFile, StandInSettings.Current.FacebookId);
				if (callback != null)
					callback(new FacebookResult(null, null));
			});
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(SessionFile);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			StandIns.Later(() =>
			{
				FacebookResult result = Graph(query, method, formData);
				if (callback != null)
					callback(result);
			});
		}

		/// <summary>
		/// Only me, me/friends, me/apprequests, paths ending in /picture and DELETE are answered
		/// here; any other query gives an error instead of reaching the Graph API.
		/// </summary>
		static FacebookResult Graph(string query, HttpMethod method, IDictionary<string, string> form)
		{
			if (!IsLoggedIn)
				return new FacebookResult(null, "not logged in");
			string path = query.Trim('/');
			Dictionary<string, object> r = new Dictionary<string, object>();
			if (method == HttpMethod.DELETE)
			{
				IncomingRequests.RemoveAll(x => Convert.ToString(x["id"]) == path);
				r["success"] = true;
				return new FacebookResult(r, null);
			}
			if (path.EndsWith("/picture"))
			{
				FacebookResult picture = new FacebookResult(r, null);
				picture.Texture = new Texture2D();
				picture.Texture.name = path;
				return picture;
			}
			if (path == "me")
			{
				r["id"] = AccessToken.CurrentAccessToken.UserId;
				r["name"] = StandInSettings.Current.UserName;
			}
			else if (path == "me/friends")
			{
				int offset = form != null && form.ContainsKey("offset") ? int.Parse(form["offset"]) : 0;
				int limit = form != null && form.ContainsKey("limit") ? int.Parse(form["limit"]) : 25;
				List<object> data = new List<object>();
				foreach (KeyValuePair<string, string> f in StandInSettings.Current.Friends)
				{
					if (offset-- <= 0 && data.Count < limit)
						data.Add(new Dictionary<string, object> { { "id", f.Key }, { "name", f.Value } });
				}
				r["data"] = data;
			}
			else if (path == "me/apprequests")
				r["data"] = new List<object>(IncomingRequests.ToArray());
			else
				return new FacebookResult(null, "unknown query: " + query);
			return new FacebookResult(r, null);
		}

		/// <summary>
		/// No dialog opens, unlike the SDK; message, filters, excludeIds, maxRecipients and title
		/// are ignored.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SentAppRequest sent = new SentAppRequest();
			sent.To = to == null ? new List<string>() : new List<string>(to);
			sent.Data = data;
			bool loggedIn = IsLoggedIn;
			if (loggedIn)
				SentRequests.Add(sent);
			string id = (++s_lastRequestId).ToString();
			StandIns.Later(() =>
			{
				Dictionary<string, object> r = new Dictionary<string, object> { { "request", id }, { "to", sent.To } };
				if (callback != null)
					callback(new FacebookResult(r, loggedIn ? null : "not logged in"));
			});
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				StandIns.Later(() =>
				{
					if (callback != null)
						callback(new FacebookResult(null, IsLoggedIn ? null : "not logged in"));
				});
			}
		}
	}

	public class SentAppRequest
	{
		public List<string> To;
		public string Data;
	}
}
