// Stand-in for Stan's Assets' Google Analytics client and editor-testing flag: no-ops and fixed values.
namespace SA.Analytics.Google
{
	public static class Manager
	{
		static readonly Client s_client = new Client();

		public static Client Client { get { return s_client; } }

		public static void StartTracking() { }
	}

	public class Client
	{
		public void SendScreenHit(string screenName) { }
	}
}

public static class SA_EditorTesting
{
	public static bool IsInsideEditor { get { return false; } }
}
