/*
 * Checks the rules RuleFactory builds for each GameMode: target score, inning limit and sudden
 * death. An unknown mode gets no rules.
 */
using lanvarex;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void QuickMatchIsFirstToElevenOverThreeInningsWithSuddenDeath()
        {
            GameRules rules = RuleFactory.CreateRules(GameMode.QuickMatch);
            Assert.Equal(11, rules.WinningScore);
            Assert.Equal(3, rules.MaxInnings);
            Assert.True(rules.SuddenDeath);
        }

        [Fact]
        public void StandardIsFirstToTwentyOneAndTheUnsetModeReadsAsStandard()
        {
            // default(GameMode) is the enum's zero value, which these asserts expect to read as
            // Standard.
            GameRules rules = RuleFactory.CreateRules(default(GameMode));
            Assert.Equal(21, rules.WinningScore);
            Assert.Equal(0, rules.MaxInnings);
            Assert.False(rules.SuddenDeath);
        }

        [Fact]
        public void UnknownModeHasNoRules()
        {
            // Casting 99 to the enum is not checked, so the factory gets a value with no rules.
            Assert.Null(RuleFactory.CreateRules((GameMode)99));
        }
    }
}
