// Stand-in for Prime31's Play Game Services plug-in (PlayGameServices, GPGManager and its result types): signs in a local player and keeps achievements, scores and events in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStandIns;
using UnityEngine;

namespace Prime31
{
	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
		public string avatarUri;
	}

	public class GPGEvent
	{
		public string eventId;
		public long count;
	}

	public class GPGScore
	{
		public string leaderboardId;
		public string playerId;
		public string displayName;
		public long value;
		public string scoreTag;
	}

	/// <summary>
	/// Only four events have raisers here: authentication success and failure, sign-out, and all
	/// events loaded. The license, profile-image, sharing, player-load and score-load events are
	/// never raised by this stub, whereas the plug-in raises them from the Play Games side.
	/// </summary>
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action userSignedOutEvent;
		public static event Action licenseCheckFailedEvent;
		public static event Action<string> profileImageLoadedAtPathEvent;
		public static event Action<string> finishedSharingEvent;
		public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
		public static event Action<List<GPGEvent>> allEventsLoadedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;

		internal static void AuthenticationSucceeded(string playerId) { authenticationSucceededEvent?.Invoke(playerId); }
		internal static void AuthenticationFailed(string error) { authenticationFailedEvent?.Invoke(error); }
		internal static void UserSignedOut() { userSignedOutEvent?.Invoke(); }
		internal static void AllEventsLoaded(List<GPGEvent> events) { allEventsLoadedEvent?.Invoke(events); }
	}

	public static class PlayGameServices
	{
		// Host setting: the name of the device's local player; null or empty makes sign-in fail.
		public static string LocalPlayerName = "Player";

		static GPGPlayerInfo player;

		// What the player has earned so far in this process.
		public static readonly List<string> Achievements = new List<string>();
		public static readonly List<GPGScore> Scores = new List<GPGScore>();
		public static readonly Dictionary<string, long> Events = new Dictionary<string, long>();

		public static void enableDebugLog(bool shouldEnable) { }

		public static void authenticate()
		{
			LaterFrame.Run(() =>
			{
				if (string.IsNullOrEmpty(LocalPlayerName))
				{
					GPGManager.AuthenticationFailed("no local player");
					return;
				}
				player = new GPGPlayerInfo { name = LocalPlayerName, playerId = "player-" + LocalPlayerName };
				GPGManager.AuthenticationSucceeded(player.playerId);
			});
		}

		public static bool isSignedIn() { return player != null; }

		public static void signOut()
		{
			if (player == null) return;
			player = null;
			GPGManager.UserSignedOut();
		}

		public static GPGPlayerInfo getLocalPlayerInfo() { return player; }

		/// <summary>
		/// Does nothing, so profileImageLoadedAtPathEvent never fires; the plug-in loads the image
		/// and answers with that event.
		/// </summary>
		public static void loadProfileImageForUri(string uri) { }

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (player == null || Achievements.Contains(achievementId)) return;
			Achievements.Add(achievementId);
			if (showsCompletionNotification) Console.WriteLine("[play games] achievement unlocked: " + achievementId);
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			if (player == null) return;
			Scores.Add(new GPGScore { leaderboardId = leaderboardId, playerId = player.playerId, displayName = player.name, value = score, scoreTag = scoreTag });
		}

		public static void incrementEvent(string eventId, int steps)
		{
			if (player == null) return;
			long count;
			Events.TryGetValue(eventId, out count);
			Events[eventId] = count + steps;
		}

		public static void loadAllEvents()
		{
			var events = Events.Select(e => new GPGEvent { eventId = e.Key, count = e.Value }).ToList();
			LaterFrame.Run(() => GPGManager.AllEventsLoaded(events));
		}

		/// <summary>
		/// Prints a line instead of opening the Play Games achievements screen as the plug-in does.
		/// </summary>
		public static void showAchievements()
		{
			Console.WriteLine("[play games] showing achievements: " + (Achievements.Count == 0 ? "none" : string.Join(", ", Achievements)));
		}

		public static void showLeaderboards()
		{
			var best = Scores.GroupBy(s => s.leaderboardId).Select(g => g.Key + " " + g.Max(s => s.value));
			Console.WriteLine("[play games] showing leaderboards: " + (Scores.Count == 0 ? "none" : string.Join(", ", best)));
		}

		public static void showQuestList()
		{
			Console.WriteLine("[play games] showing quests: none");
		}
	}
}
