/*
 * Maps a GameMode to its GameRules: QuickMatch ends at 11 points or on any lead after 3 innings,
 * Standard at 21, and any other mode gives null.
 */
namespace lanvarex
{
	public class RuleFactory
	{
		public RuleFactory ()
		{
		}

		public static GameRules CreateRules (GameMode gameMode)
		{
			switch (gameMode) {
			case GameMode.QuickMatch:
				return new GameRules () {
					WinningScore = 11,
					MaxInnings = 3,
					SuddenDeath = true
				};
			case GameMode.Standard:
				return new GameRules () {
					WinningScore = 21,
					MaxInnings = 0,
					SuddenDeath = false
				};
			default:
				return null;

			}
		}
	}
}
