// Stand-in for Google Play Games (not the plug-in itself): a plain sign-in and leaderboard with no
// accounts and no network. Signing in always succeeds; scores are kept for this run and printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		private readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>();
		private bool signedIn;

		public static PlayGamesPlatform Instance { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return this; }
		}

		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			callback(true);
		}

		public bool IsAuthenticated()
		{
			return signedIn;
		}

		public void SignOut()
		{
			signedIn = false;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!bestScores.TryGetValue(board, out long best) || score > best)
				bestScores[board] = score;
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("leaderboard: " + (bestScores.Count == 0 ? "no scores" : string.Join(", ", bestScores)));
		}
	}
}
