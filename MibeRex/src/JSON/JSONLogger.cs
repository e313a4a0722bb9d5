/*
 * Logging hooks for JSON code; both methods discard their message.
 */
using UnityEngine;

namespace JSON
{
	internal static class JSONLogger
	{

		public static void Log(string str)
		{
		}

		public static void Error(string str)
		{
		}
	}
}
