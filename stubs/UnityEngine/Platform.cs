// Stand-in for the Unity engine (not Unity itself): saved settings, the application, sound and
// the social platform. Sound and URLs are printed: the console stands in for the speaker and the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// Kept as key=value lines in a file in the working folder, so values last to the next start.
	public static class PlayerPrefs
	{
		public const string path = "PlayerPrefs.txt";

		private static Dictionary<string, string> Load()
		{
			if (!File.Exists(path))
				return new Dictionary<string, string>();
			return File.ReadAllLines(path).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Load().TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Load().TryGetValue(key, out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, string> values = Load();
			values[key] = value.ToString(CultureInfo.InvariantCulture);
			File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Application
	{
		// Read by the host, which ends its loop.
		public static bool isQuitting;

		public static void Quit()
		{
			Console.WriteLine("application: quit");
			isQuitting = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("open url: " + url);
		}
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		public void Play()
		{
			Console.WriteLine("sound: " + clip.name + " at volume " + volume.ToString(CultureInfo.InvariantCulture) + (loop ? ", looping" : ""));
		}
	}

	public static class Social
	{
		public static ISocialPlatform Active;

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}
