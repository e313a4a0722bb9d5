// Stand-in for the plugin's Firebase auth object: signs in the settings' user, answers by SendMessage on a later frame.
using System.IO;

namespace FirebaseStandIn
{
	public class FirebaseUnityAuth
	{
		string m_uid;

		public void loginWithFacebookAccessToken(string facebookUserId, string accessToken, string objectName, string method)
		{
			SignIn(accessToken, objectName, method);
		}

		public void loginWithGoogleAccessToken(string accessToken, string objectName, string method)
		{
			SignIn(accessToken, objectName, method);
		}

		void SignIn(string accessToken, string objectName, string method)
		{
			string uid = StandInSettings.Current.UserId;
			StandIns.Later(() =>
			{
				bool ok = !string.IsNullOrEmpty(accessToken);
				if (ok)
					m_uid = uid;
				StandIns.SendToObject(objectName, method, ok ? "SUC_SIGN_IN" : "ERR_SIGN_IN_FAILED");
			});
		}

		public string GetFirebaseUserUID() { return m_uid; }

		public void logout() { m_uid = null; }

		// Google account on the device (asked for by the game's GoogleSignInManager).
		static string GoogleFile { get { return StandIns.DataFile("standin_google_session.txt"); } }

		public void googleSilentSignIn(string webClientId, string objectName)
		{
			bool signedIn = StandInSettings.Current.GoogleSignedIn || File.Exists(GoogleFile);
			GoogleAnswer(objectName, signedIn);
		}

		public void googleSignIn(string webClientId, string objectName)
		{
			File.WriteAllText(GoogleFile, StandInSettings.Current.GoogleId);
			GoogleAnswer(objectName, true);
		}

		void GoogleAnswer(string objectName, bool signedIn)
		{
			string token = "google-token-" + StandInSettings.Current.GoogleId;
			StandIns.Later(() => StandIns.SendToObject(objectName, signedIn ? "OnGoogleSignInSucceeded" : "OnGoogleSignInFailed", signedIn ? token : "ERR_NOT_SIGNED_IN"));
		}

		public void googleSignOut(string objectName)
		{
			StandInSettings.Current.GoogleSignedIn = false;
			File.Delete(GoogleFile);
			StandIns.Later(() => StandIns.SendToObject(objectName, "OnGoogleSignOutFinished", ""));
		}
	}
}
