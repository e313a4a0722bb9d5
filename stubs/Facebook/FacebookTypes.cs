// Stand-in for the Facebook SDK's types (Facebook.Unity): delegates, results, access token, utilities.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	/// <summary>
	/// Has no POST, which the SDK's HttpMethod also offers.
	/// </summary>
	public enum HttpMethod { GET, DELETE }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IAppInviteResult : IResult { }

	public class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult, IAppInviteResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }

		public FacebookResult(IDictionary<string, object> result, string error)
		{
			ResultDictionary = result ?? new Dictionary<string, object>();
			Error = error;
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
			TokenString = "fb-token-" + userId;
		}
	}

	public static class Utilities
	{
		public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
		{
			object o;
			if (dictionary != null && dictionary.TryGetValue(key, out o) && o is T)
			{
				value = (T)o;
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
