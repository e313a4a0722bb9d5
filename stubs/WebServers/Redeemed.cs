// Stand-in servers' shared record of what was already redeemed, one line each in a file under persistentDataPath.
using System.IO;

namespace WebServerStandIns
{
	internal static class Redeemed
	{
		static string FilePath { get { return StandIns.DataFile("standin_redeemed.txt"); } }

		// Marks the entry redeemed; false if it already was.
		public static bool TryRedeem(string entry)
		{
			if (File.Exists(FilePath) && System.Array.IndexOf(File.ReadAllLines(FilePath), entry) >= 0)
				return false;
			File.AppendAllText(FilePath, entry + "\n");
			return true;
		}
	}
}
