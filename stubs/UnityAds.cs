// Stand-in for Unity Ads (not the ad service): an ad is ready once initialised while online, and showing one prints it.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		private static bool initialized;
		public static bool isOnline = true;

		public static void Initialize(string gameId)
		{
			initialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return initialized && isOnline;
		}

		public static void Show(string placementId)
		{
			Console.WriteLine("ad: " + placementId);
		}
	}
}
