/*
 * Plays whole local games through the Player's command script, starting a mode, then tapping,
 * swiping, throwing and clicking menu buttons. Each test reads the dumped screen, the log and the
 * saved prefs to check results, unlocks and menus. The tests cover the single-player,
 * pass-and-play and time-attack modes, the first-launch tutorial, the pause menu and the end-game
 * panel.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class LocalGameTests
    {
        [Fact]
        public void SinglePlayerAgainstTheComputerIsWonCountedAndOpensTheNextScenes()
        {
            using Player player = Player.Returning();
            // The tap and short swipe at the bag's spot show the toss type and a too-short throw.
            // Throws then plays the match out, and the clicks quit to the leaderboards and reopen
            // the single-player scene list.
            string screen = player.Play(Player.Start("SinglePlayer_SinglePlayer", "tap 359 291", "show", "tap 359 291", "swipe 359 291 359 330", "show")
                .Concat(Player.Throws(30, 7))
                .Concat(new[] { "show", "click EndGame_Quit", "click Account_Leaderboards", "click SinglePlayer_SinglePlayer", "show" }).ToArray());

            Assert.Contains("label tossTypeLabel: DRIVE", screen);
            Assert.Contains("white, too short", screen);
            // After the too-short message the game menu is back with a bag at 359 291 again.
            Assert.Matches("too short\nmenu: Game[^\n]*\n(.*\n)*bag: 359 291", screen);
            Assert.Contains("label windForce: ", screen);
            Assert.Contains("label Winning_Label: You Win!", screen);
            Assert.Contains("label Score_Label: 21", screen);
            Assert.Contains("[play games] achievement unlocked: YOUR_ACHIEVEMENT_ID_HAT_TRICK", screen);
            Assert.Contains("[play games] showing leaderboards: YOUR_LEADERBOARD_ID_CONSECUTIVE_HOLE_INS", screen);
            // The win is stored in prefs, and the Tailgate scene's label counts down the wins
            // still needed to unlock it.
            Assert.Contains("\"GamesWon\": 1", player.Prefs());
            Assert.Contains("label Scene_TailGate/descriptionLabel: Win 2 more times to unlock Tailgate", screen);
            Assert.Contains("label Scene_Beach/secondaryLabel: Difficulty: Hard", screen);
            Assert.DoesNotContain("Exception", player.Log());
        }

        [Fact]
        public void SinglePlayerLostAgainstTheComputerIsNotCountedAsAWin()
        {
            using Player player = Player.Returning();
            string screen = player.Play(Player.Start("SinglePlayer_SinglePlayer").Concat(Player.Throws(20, 12, "700 728"))
                .Concat(new[] { "show" }).ToArray());
            Assert.Contains("label Winning_Label: You Lose!", screen);
            // A loss writes no GamesWon key at all.
            Assert.DoesNotContain("\"GamesWon\"", player.Prefs());
        }

        [Fact]
        public void PassAndPlayEndsWithOneOfTheTwoPlayersWinning()
        {
            using Player player = Player.Returning();
            string screen = player.Play(Player.Start("MultiPlayer_PassAndPlay").Concat(Player.Throws(40, 4)).Concat(new[] { "show" }).ToArray());
            Assert.Matches("label Winning_Label: Player [12] Wins!", screen);
            // Either player may win, and a game between two players on one device isn't counted as
            // a win.
            Assert.DoesNotContain("\"GamesWon\"", player.Prefs());
        }

        [Fact]
        public void TimeAttackRunsTheClockFromTheFirstThrowAndKeepsTheHighScore()
        {
            using Player player = Player.Returning();
            string screen = player.Play(Player.Start("SinglePlayer_TimeAttack", "wait 5", "show").Concat(Player.Throws(1, 5)).Concat(new[] { "show", "wait 60", "show" }).ToArray());
            // Splitting on "menu: " makes shows[1] the dump after five idle seconds: no timer bar,
            // since the clock starts at the first throw. shows[2] follows the throw with a partly
            // filled bar, and shows[3] follows sixty more seconds.
            string[] shows = screen.Split("menu: ");
            Assert.DoesNotContain("timerBar", shows[1]);
            Assert.Matches("timerBar= \\(fill 0\\.[0-9]+\\)", shows[2]);
            Assert.Contains("label multiplierLabel: x", shows[2]);
            Assert.Matches("label Winning_Label: (Time up!|Out of bags!)", shows[3]);
            // The score shown on the end screen must be the one stored as the Time Attack high
            // score.
            int score = int.Parse(Regex.Match(shows[3], "Score_Label: ([0-9]+)").Groups[1].Value);
            Assert.Contains("\"TimeAttackHighScore\": " + score, player.Prefs());
        }

        [Fact]
        public void TheFirstLaunchTeachesTheGameAndLaterLaunchesOpenTheMainMenu()
        {
            // A plain Player is used here, unlike the other tests' Player.Returning, so this play
            // is a first launch.
            using var player = new Player();
            string screen = player.Play("wait 30", "show", "swipe 359 291 359 728", "wait 3.5", "show", "wait 6", "show", "tap 359 291", "swipe 359 291 359 728", "wait 9", "show",
                "tap 359 291", "swipe 359 291 359 728", "wait 9", "show", "swipe 359 291 359 728", "wait 3.5", "show", "wait 9", "show");
            // Takes each dialogue's text between its first pair of bars, dropping a trailing
            // exclamation mark.
            string[] prompts = Regex.Matches(screen, "dialogue: \\w+ \\| ([^|\n]*?)!? \\|").Select(m => m.Groups[1].Value).ToArray();
            // The computer throws its last bag before the tutorial ends.
            Assert.Equal(new[] { "Welcome", "Opponent Turn", "Wind direction", "Throw type", "Bag scores", "Bag scores", "Initial Login" }, prompts);

            // A second Play on the same player is a later launch and opens straight on the main
            // menu.
            screen = player.Play("wait 30", "show");
            Assert.Contains("menu: Main; showing: Ticker, Main", screen);
        }

        [Fact]
        public void PauseFromTheBackKeyTogglesSettingsResumesAndExitsToTheMainMenu()
        {
            using Player player = Player.Returning();
            string screen = player.Play(Player.Start("SinglePlayer_SinglePlayer", "back", "show", "click InGame_ToggleSound", "show", "click InGame_Resume", "show",
                "click Back", "click InGame_ExitGame", "show"));
            // Back opens Pause with sound on (green), the toggle turns it red, Resume returns to
            // the game with a bag, and Back then Exit lands on the main menu.
            string[] shows = screen.Split("menu: ");
            Assert.StartsWith("Pause", shows[1]);
            Assert.Contains("InGame_ToggleSound [GreenButton]", shows[1]);
            Assert.Contains("InGame_ToggleSound [RedButton]", shows[2]);
            Assert.StartsWith("Game", shows[3]);
            Assert.Contains("bag: ", shows[3]);
            Assert.StartsWith("Main; showing: Ticker, Main", shows[4]);
        }

        [Fact]
        public void TheEndGamePanelRematchesTheSameGameOrQuitsToTheMainMenu()
        {
            using Player player = Player.Returning();
            // Rematch starts the same mode afresh with the multiplier back at x1, and Quit after
            // the second game goes to the main menu.
            string screen = player.Play(Player.Start("SinglePlayer_TimeAttack").Concat(Player.Throws(1, 60))
                .Concat(new[] { "click EndGame_Rematch", "show" }).Concat(Player.Throws(1, 60)).Concat(new[] { "click EndGame_Quit", "show" }).ToArray());
            string[] shows = screen.Split("menu: ");
            Assert.StartsWith("Game", shows[1]);
            Assert.Contains("label multiplierLabel: x1", shows[1]);
            Assert.StartsWith("Main; showing: Ticker, Main", shows[2]);
        }
    }
}
