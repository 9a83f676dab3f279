/*
 * Defines the contract shared by the game's account back ends, along with the leaderboard,
 * achievement and event ID constants that callers pass into it. Subclasses implement sign-in,
 * sign-out, achievements, scores, events and the built-in UI screens, and they keep a cached
 * single-player win count that callers read through SingleGamesWon.
 */
using UnityEngine;
using Prime31;

namespace lanvarex
{
	public abstract class AccountBase
	{
		public const string ConsecutiveHoleInsLeaderboardID = "CgkIpYu_juseEAIQAw";
		public const string TimeAttackLeaderboardID = "CgkIpYu_juseEAIQAg";
		public const string GamesWonSinglePlayerLeaderboardID = "CgkIpYu_juseEAIQCw";

		public const string HatTrickAchievementID = "CgkIpYu_juseEAIQBA";
		public const string DialedInAchievementID = "CgkIpYu_juseEAIQBQ";
		public const string BeatTheBotAchievementID = "CgkIpYu_juseEAIQBg";
		public const string TickTickAchievementID = "CgkIpYu_juseEAIQBw";
		public const string GetFriendlyAchievementID = "CgkIpYu_juseEAIQCA";
		public const string WinTenGamesAchievementID = "CgkIpYu_juseEAIQDA";
		public const string GrillinAchievementID = "CgkIpYu_juseEAIQDQ";
		public const string HaveAPicnicAchievementID = "CgkIpYu_juseEAIQDg";
		public const string WinFiftyGamesAchievementID = "CgkIpYu_juseEAIQDw";
		public const string ShutoutAchievementID = "CgkIpYu_juseEAIQEA";
		public const string ComebackKidAchievementID = "CgkIpYu_juseEAIQEQ";

		public const string AchievementID = "";

		public const string LocalGamesWon = "FrgRfd_3fbF4hfd";
		/// <summary>
		/// This is the event whose loaded count GooglePlayGamesAccount copies into singleGamesWon.
		/// </summary>
		public const string GamesWonSinglePlayerEventID = "CgkIpYu_juseEAIQCg";


		/// <summary>
		/// Starts at 0 until a subclass fills it from server data, and it stays 0 if that data
		/// never loads.
		/// </summary>
		protected int singleGamesWon = 0;
		/// <summary>
		/// Set by each subclass constructor and used to push player names into the account UI.
		/// </summary>
		protected AccountManager accountManager;

		public int SingleGamesWon
		{
			get { return singleGamesWon; }
		}

		public abstract void Login();
		public abstract void Logout();
		public abstract void UnlockAchievement( string achievementId );
		public abstract void SubmitScore( string leaderboardId, long score );
		public abstract void IncrementEvent( string eventId );
		public abstract void ShowLeaderboards();
		public abstract void ShowAchievements();
		public abstract void ShowQuests();
	}
}
