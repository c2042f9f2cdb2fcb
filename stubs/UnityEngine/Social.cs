// Stand-in for Unity's engine, written for this project: a plain local replacement of the platform's
// achievements and leaderboards service (not the service). It signs a local player in, keeps what is
// reported while signed in, and its two UI calls log what it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ResetAllAchievements(Action<bool> callback)
		{
			Social.progress.Clear();
			callback(Social.localUser.authenticated);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		internal static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public static LocalUser localUser { get; internal set; } = new LocalUser();

		public static void ReportProgress(string achievementID, double progressDone, Action<bool> callback)
		{
			if (localUser.authenticated) progress[achievementID] = progressDone;
			callback(localUser.authenticated);
		}

		// The highest score is kept for each board.
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated && (!scores.ContainsKey(board) || scores[board] < score)) scores[board] = score;
			callback(localUser.authenticated);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Achievements: " + (progress.Count == 0 ? "none" : string.Join(", ", progress.Select(p => p.Key + " " + p.Value.ToString("0.#") + "%"))));
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Leaderboards: " + (scores.Count == 0 ? "none" : string.Join(", ", scores.Select(s => s.Key + " " + s.Value))));
		}
	}
}
