/*
 * Lists the account requests: signing in and out, opening achievement and leaderboard screens, and
 * reporting win counts and achievements.
 */
namespace lanvarex
{
	/// <summary>
	/// Actions the AccountManager performs.
	/// </summary>
	public enum AccountAction
	{
		Login,
		SignOut,
		ShowAchievements,
		ShowLeaderboards,
		SinglePlayerGamesWon,
		MultiPlayerGamesWon,
		ConsecutiveHoleIns,
		HatTrickAchievement,
		DialedInAchievement,
		ShutOutAchievement,
		ComeBackKidAchievement,
		GrillinAchievement,
		HaveAPicnicAchievement,
		TimeAttackAchievement,
		Won10,
		Won50
	}
}
