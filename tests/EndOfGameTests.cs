/*
 * Checks SinglePlayerGame.Completed against the rules RuleFactory gives each GameMode. RuleGame
 * builds a game straight at a chosen inning and pair of scores, so each case needs no play.
 */
using lanvarex;
using lanvarex.ui;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EndOfGameTests
    {
        /// <summary>
        /// A local game whose rules are set as StartGame sets them, without the scene it throws in.
        /// </summary>
        class RuleGame : SinglePlayerGame
        {
            /// <summary>
            /// Copies the rule values into the game's fields and fills a score manager directly.
            /// The UI manager gets an empty menu list, so Completed can run outside a scene.
            /// </summary>
            public RuleGame(GameMode mode, int inning, int first, int second)
            {
                GameRules rules = RuleFactory.CreateRules(mode);
                winningScore = rules.WinningScore;
                maxInnings = rules.MaxInnings;
                SuddenDeath = rules.SuddenDeath;
                startingPlayer = PlayerNumber.One;
                UIManager = new GameObject("ui").AddComponent<UIManager>();
                UIManager.menus = new MenuBase[0];
                ScoreManager = new ScoreManager();
                ScoreManager.Initialize(2, 4);
                ScoreManager.Inning = inning;
                ScoreManager.GetPlayerScores(PlayerNumber.One).DisplayScore = first;
                ScoreManager.GetPlayerScores(PlayerNumber.Two).DisplayScore = second;
            }
        }

        [Fact]
        public void ReachingTheWinningScoreEndsEitherMode()
        {
            // 21 ends Standard and 11 already ends QuickMatch in the first inning, while 20
            // against 19 doesn't end Standard.
            Assert.True(new RuleGame(GameMode.Standard, 1, 20, 21).Completed());
            Assert.True(new RuleGame(GameMode.QuickMatch, 1, 11, 0).Completed());
            Assert.False(new RuleGame(GameMode.Standard, 1, 20, 19).Completed());
        }

        [Fact]
        public void QuickMatchAfterItsThreeInningsEndsOnAnyLeadAndPlaysOnATie()
        {
            // QuickMatch doesn't end on a 5 to 2 lead in inning 2 but does in inning 3, and a 5-5
            // tie in inning 3 plays on.
            Assert.False(new RuleGame(GameMode.QuickMatch, 2, 5, 2).Completed());
            Assert.True(new RuleGame(GameMode.QuickMatch, 3, 5, 2).Completed());
            Assert.False(new RuleGame(GameMode.QuickMatch, 3, 5, 5).Completed());
        }

        [Fact]
        public void StandardHasNoInningLimit()
        {
            // Even at inning 40 a 15 to 2 Standard game goes on, since only the winning score ends
            // it.
            Assert.False(new RuleGame(GameMode.Standard, 40, 15, 2).Completed());
        }
    }
}
