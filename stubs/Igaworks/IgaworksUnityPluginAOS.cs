// Stand-in for the Igaworks analytics/LiveOps plugin: every call is a no-op.
namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static void InitPlugin() { }

		public static class Common
		{
			public static void startApplication() { }
			public static void startSession() { }
			public static void endSession() { }
			public static void setUserId(string userId) { }
		}

		public static class LiveOps
		{
			public static void initialize() { }
			public static void resume() { }
			public static void setNotificationIconStyle(string smallIcon, string largeIcon, string argbColor) { }
			public static void setStackingNotificationOption(bool useStacking, bool useTitle, string contentTitle, string contentText, string summaryTitle, string summaryText) { }
		}
	}
}
