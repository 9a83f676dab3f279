/*
 * Runs the score code without a game process. PlayerScores holds one slot per bag and tallies
 * them. ScoreManager serializes a player's scores and settles an inning between two players, where
 * only the difference counts. Inning sets the totals directly, as if the bags had been tallied.
 */
using lanvarex;
using Xunit;

namespace Tests
{
    public class ScoreTests
    {
        static PlayerScore Bag(bool holeIn, bool onBoard, bool live = true, int multiplier = 1)
        {
            return new PlayerScore { IsHoleIn = holeIn, IsOnBoard = onBoard, IsLive = live, Multiplier = multiplier };
        }

        [Fact]
        public void TallyCountsThreeForAHoleInOneOnTheBoardAndSkipsDeadOrMissingBags()
        {
            // Five slots with four filled, so the last stays null and the tally must skip it. The
            // expected 7 is the hole-in's 3 doubled by its multiplier, plus 1 for the live board
            // bag. The dead board bag and the missed bag add nothing.
            var scores = new PlayerScores(PlayerNumber.One, 5);
            scores.Scores[0] = Bag(true, false, multiplier: 2);
            scores.Scores[1] = Bag(false, true);
            scores.Scores[2] = Bag(false, true, live: false);
            scores.Scores[3] = Bag(false, false);

            scores.TallyScores();

            Assert.Equal(7, scores.TotalScore);
            Assert.Equal(1, scores.TotalHoleInCount);
            Assert.Equal(1, scores.TotalOnBoardCount);
        }

        [Fact]
        public void TallyWithoutStatsLeavesTheCountsAlone()
        {
            var scores = new PlayerScores(PlayerNumber.One, 1);
            scores.Scores[0] = Bag(true, false);

            // Passing false keeps the score but leaves the hole-in count at 0.
            scores.TallyScores(false);

            Assert.Equal(3, scores.TotalScore);
            Assert.Equal(0, scores.TotalHoleInCount);
        }

        [Fact]
        public void ScoresSentToTheOtherPlayerReadBackAsSent()
        {
            var scores = new PlayerScores(PlayerNumber.One, 2);
            scores.Scores[0] = Bag(true, false, multiplier: 2);

            // The empty second slot comes back as null, and the array length is kept.
            var read = (PlayerScores)ScoreManager.DeserializePlayerScores(ScoreManager.SerializePlayerScores(scores));

            Assert.Equal(2, read.Scores.Length);
            Assert.True(read.Scores[0].IsHoleIn);
            Assert.Equal(2, read.Scores[0].Multiplier);
            Assert.Null(read.Scores[1]);
        }

        static ScoreManager Inning(int first, int second)
        {
            var manager = new ScoreManager();
            manager.Initialize(2, 4);
            manager.GetPlayerScores(PlayerNumber.One).TotalScore = first;
            manager.GetPlayerScores(PlayerNumber.Two).TotalScore = second;
            return manager;
        }

        [Fact]
        public void ZeroSumGivesOnlyTheDifferenceToTheHigherInningAndSaysWhoStartsNext()
        {
            ScoreManager manager = Inning(5, 2);
            PlayerScores one = manager.GetPlayerScores(PlayerNumber.One);
            PlayerScores two = manager.GetPlayerScores(PlayerNumber.Two);
            // For 5 to 2, the first shows the difference of 3, the second shows 0, and the totals
            // are cleared. The flag comes back false when the first player scored higher and true
            // when the second did, as with 1 to 4 below.
            Assert.False(manager.TwoPlayerZeroSum(one, two));
            Assert.Equal(3, one.DisplayScore);
            Assert.Equal(0, two.DisplayScore);
            Assert.Equal(0, one.TotalScore);

            manager = Inning(1, 4);
            one = manager.GetPlayerScores(PlayerNumber.One);
            two = manager.GetPlayerScores(PlayerNumber.Two);
            Assert.True(manager.TwoPlayerZeroSum(one, two));
            Assert.Equal(3, two.DisplayScore);
            Assert.Equal(0, one.DisplayScore);
        }

        [Fact]
        public void ZeroSumTieScoresNothing()
        {
            ScoreManager manager = Inning(4, 4);
            PlayerScores one = manager.GetPlayerScores(PlayerNumber.One);
            PlayerScores two = manager.GetPlayerScores(PlayerNumber.Two);
            // A tie gives neither side any points and returns false.
            Assert.False(manager.TwoPlayerZeroSum(one, two));
            Assert.Equal(0, one.DisplayScore + two.DisplayScore);
            Assert.Equal(0, one.TotalScore + two.TotalScore);
        }
    }
}
