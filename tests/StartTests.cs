/*
 * Drives a returning player through the start screens by feeding scripted commands to Player.Play
 * and checking the text it returns. The tests cover the main menu with its ticker, the help and
 * settings panels, the ticker's more link and the back key. Each test disposes its player through
 * using.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// Keeps only the text after the last "menu: " marker, so a script with several "show"
        /// commands is judged by its final state. For example, "menu: Help ... menu: Main; showing"
        /// yields "Main; showing".
        /// </summary>
        static string LastMenu(string screen)
        {
            return screen.Substring(screen.LastIndexOf("menu: ") + "menu: ".Length);
        }

        [Fact]
        public void TheGameOpensOnTheMainMenuWithTheTicker()
        {
            using Player player = Player.Returning();
            string screen = player.Play("wait 30", "show");
            Assert.Contains("menu: Main; showing: Ticker, Main", screen);
            Assert.Contains("MainMenu_Settings", screen);
            Assert.DoesNotContain("Exception", player.Log());
        }

        [Fact]
        public void HelpOpensAndItsBackReturns()
        {
            using Player player = Player.Returning();
            string screen = player.Play("click MainMenu_Help", "show", "click Back", "show");
            Assert.Contains("menu: Help; showing: Help", screen);
            Assert.StartsWith("Main; showing: Ticker, Main", LastMenu(screen));
        }

        [Fact]
        public void SettingsShowTheVersionToggleSoundAndShadowsForGoodMailAndGoBack()
        {
            using Player player = Player.Returning();
            string screen = player.Play("click MainMenu_Settings", "show", "click Settings_SoundFx", "click Settings_Shadows", "click Settings_EmailUs", "click Settings_Back", "show");
            Assert.Contains("menu: Settings", screen);
            Assert.Contains("label versionNumberLabel: 1.0", screen);
            Assert.Contains("sprites: soundFxIcon=togglesfxon, shadowIcon=togglecheckmarkon", screen);
            Assert.Contains("[engine] OpenURL mailto:", screen);
            Assert.StartsWith("Main; showing: Ticker, Main", LastMenu(screen));

            // The same player is reused, so this checks that the toggles clicked in the first
            // script persisted: shadows now read off.
            screen = player.Play("click MainMenu_Settings", "show");
            Assert.Contains("Settings_SoundFx [RedButton], Settings_Shadows [RedButton]", screen);
            Assert.Contains("sprites: shadowIcon=togglecheckmarkoff", screen);
        }

        [Fact]
        public void TickerMoreOpensTheStorePage()
        {
            using Player player = Player.Returning();
            Assert.Contains("[engine] OpenURL https://play.google.com/store/apps/dev", player.Play("click MainMenu_More"));
        }

        [Fact]
        public void TheBackKeyLeavesAPanelAndQuitsAtTheMainMenu()
        {
            using Player player = Player.Returning();
            string screen = player.Play("click MainMenu_Help", "back", "show", "back", "show");
            Assert.Contains("menu: Main; showing: Ticker, Main", screen);
            // The second back, pressed at the main menu, must be the last thing output.
            Assert.EndsWith("[engine] Quit", screen.Trim());
        }
    }
}
