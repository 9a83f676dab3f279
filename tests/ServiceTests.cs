/*
 * Each test runs one game process through Player.Play, which types a fixed command list and
 * returns everything printed. Each "show" prints a screen starting with "menu: ". Splitting on
 * that puts the output before the first screen at index 0, and screen n at index n. Without a
 * Backend every service call fails, so "wait 25" lets the login give up. With one, "wait 8" gives
 * it time to log in. Some tests seed the Backend with accounts whose device id is the profile
 * folder name, and read back its state file or the profile's prefs and log.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Returns an empty string when no 16-digit hex account id is on the screen.
        /// </summary>
        static string AccountId(string screen)
        {
            return Regex.Match(screen, "label accountLabel: ([0-9A-F]{16})").Groups[1].Value;
        }

        /// <summary>
        /// Writes the same JSON shape the online tests use; values must not contain quotes.
        /// </summary>
        static void FacebookUser(Player player, string id, string name, string friendId, string friendName)
        {
            File.WriteAllText(Path.Combine(player.Profile, "facebook.json"),
                "{\"me\":{\"id\":\"" + id + "\",\"name\":\"" + name + "\"},\"friends\":[{\"id\":\"" + friendId + "\",\"name\":\"" + friendName + "\"}]}");
        }

        [Fact]
        public void LoginMakesADeviceAccountOnceAndFindsItAgain()
        {
            using var backend = new BackendServer();
            using Player player = Player.Returning();
            player.Backend = backend;
            string first = player.Play("show", "wait 2", "show", "wait 6", "show");
            // The first screen still shows the login's loading dialogue. By the third screen,
            // eight seconds later, the account id is shown.
            Assert.StartsWith("Main; showing: Ticker, Main\ndialogue: Loading", first.Split("menu: ")[1]);
            Assert.Contains("alert messageLabel: Logged in to game services.", first);
            string id = AccountId(first.Split("menu: ")[3]);
            Assert.NotEmpty(id);
            Assert.Contains("\"SECONDS_BETWEEN_ADS\": \"180\"", player.Prefs());
            Assert.Contains("Catalogue Retrived Item Id: noads", player.Log());
            Assert.Matches("\"PushToken\": \"push-[^\"]+\"", File.ReadAllText(backend.State));

            // A second launch with the same profile, and so the same device id, gets the same
            // account instead of a new one.
            Assert.Equal(id, AccountId(player.Play("wait 8", "show")));
        }

        [Fact]
        public void WithoutTheBackendPlayOnlineSaysSoAndRetryLogsInAgain()
        {
            using Player player = Player.Returning();
            // The screens show: not connected, then loading after Retry, then not connected again
            // once that login also fails.
            string screen = player.Play("wait 25", "click MultiPlayer_PlayOnline", "show", "click Dialogue_Secondary", "show", "wait 25", "show");
            string[] shows = screen.Split("menu: ");
            Assert.Contains("dialogue: Full | Not connected to services", shows[1]);
            Assert.Contains("dialogue: Loading", shows[2]);
            Assert.Contains("dialogue: Full | Not connected to services", shows[3]);
            Assert.Contains("[analytics] PlayFabError", player.Log());
        }

        [Fact]
        public void TheHealthCheckNamesWhatIsMissing()
        {
            using Player player = Player.Returning();
            // Primary closes the Facebook dialogue. Remove Ads then stops at the connectivity
            // dialogue without calling billing.
            string screen = player.Play("wait 25", "click OnlineGame_Facebook", "show", "click Dialogue_Primary", "click MainMenu_RemoveAds", "show");
            Assert.Contains("dialogue: Full | Facebook Login | You need to log into Facebook to play with friends.", screen);
            Assert.Contains("dialogue: Full | Connectivity Issue", screen);
            Assert.DoesNotContain("[billing]", screen);
        }

        [Fact]
        public void ADisplayNameAnotherAccountHoldsIsRefused()
        {
            using var backend = new BackendServer();
            using Player first = Player.Returning(), second = Player.Returning();
            first.Backend = second.Backend = backend;
            // The first account takes the name, and the Backend stores it. The second account
            // asking for the same name is refused.
            Assert.DoesNotContain("Name not available", first.Play("wait 8", "perform PlayFabAction.UserName UserName=Bob", "wait 2", "show"));
            Assert.Contains("\"DisplayName\": \"Bob\"", File.ReadAllText(backend.State));
            Assert.Contains("alert messageLabel: Name not available, please choose another.", second.Play("wait 8", "perform PlayFabAction.UserName UserName=Bob", "wait 2", "show"));
        }

        [Fact]
        public void FacebookLogsInLinksTheAccountFetchesFriendsAndLogsOut()
        {
            using var backend = new BackendServer();
            using Player player = Player.Returning(), other = Player.Returning();
            player.Backend = other.Backend = backend;
            FacebookUser(player, "1001", "Ann Lee", "1002", "Ben Ray");
            // Logs in to Facebook, goes back to the main menu, opens Facebook settings again,
            // confirms the logout with Secondary, then reports a login success while logged out.
            string screen = player.Play("wait 8", "click MainMenu_Settings", "click Settings_FaceBook", "wait 6", "show", "click Settings_Back", "show",
                "click MainMenu_Settings", "click Settings_FaceBook", "show", "click Dialogue_Secondary", "wait 2", "show",
                "perform SocialAction.LoginSuccess", "wait 2");
            string[] shows = screen.Split("menu: ");
            Assert.Contains("label facebookStatusLabel: Connected", shows[1]);
            Assert.Contains("label accountLabel: Ann Lee", shows[2]);
            Assert.Contains("textures: playerPortrait=1001/picture", shows[2]);
            // Opening Facebook settings while connected asks whether to log out, and the fourth
            // screen shows the logged-out status.
            Assert.Contains("dialogue: Full | Facebook Authentication | Do you want to log out of Facebook?", shows[3]);
            Assert.Contains("label facebookStatusLabel: Log in", shows[4]);
            Assert.Contains("\"FacebookId\": \"1001\"", File.ReadAllText(backend.State));
            Assert.Contains("[ralriro] friend list 1 1002 Ben Ray", player.Log());
            // Logged out, the profile request fails as with an expired token.
            Assert.Contains("GetMeInformation error An active access token", player.Log());
            Assert.DoesNotContain("Exception", player.Log());

            // A second profile logging in with the same Facebook id finds it already linked to the
            // first account, so it is asked to link instead.
            FacebookUser(other, "1001", "Ann Lee", "1002", "Ben Ray");
            Assert.Contains("dialogue: Full | Link Account", other.Play("wait 8", "click MainMenu_Settings", "click Settings_FaceBook", "wait 6", "show"));
        }

        [Fact]
        public void PlayGamesShowsTheAccountAchievementsLeaderboardsAndSignsOut()
        {
            using Player player = Player.Returning();
            string screen = player.Play("wait 25", "click MainMenu_Settings", "click Settings_GameServices", "click Settings_Back", "click MainMenu_Account", "show",
                "click Account_Achievements", "click Account_Leaderboards", "click Account_SignOut", "show", "click Account_Back", "click MainMenu_Account", "show");
            string[] shows = screen.Split("menu: ");
            // The achievements line prints before the first screen. The leaderboards line lands
            // after the first screen, and the sign-out shows on the second.
            Assert.Contains("[play games] showing achievements", shows[0]);
            Assert.StartsWith("Account", shows[1]);
            Assert.Contains("label loggedInNameLabel: Player", shows[1]);
            Assert.Contains("[play games] showing leaderboards", shows[1]);
            Assert.Contains("label loggedInNameLabel: Not logged in", shows[2]);
            Assert.StartsWith("Main", shows[3]);
        }

        [Fact]
        public void CustomizeRecoloursTheBagsAndSelectsOnlyOwnedBoards()
        {
            using Player player = Player.Returning();
            // The slider moves are checked by sprite colour. Buying a board not owned leaves it at
            // BUY, while an owned board is marked IN USE.
            string screen = player.Play("wait 25", "click MainMenu_Customize", "slider player1ColorSlider 0.3", "show", "click Customize_BuyBoard CAMO_Button",
                "click Customize_BuyBoard *RALRIRO_Button", "show", "slider player1ColorSlider 0.6", "click Customize_Back",
                "click SinglePlayer_SinglePlayer", "click Scene_BackyardBBQ", "wait 3", "show");
            string[] shows = screen.Split("menu: ");
            Assert.Contains("player1CornholeSprite=#45BD26", shows[1]);
            Assert.Contains("label CAMO_Button/label: BUY", shows[2]);
            Assert.DoesNotContain("CAMO_Label", shows[2]);
            Assert.Contains("label *RALRIRO_Label: IN USE", shows[2]);
            Assert.Contains("player2CornholeSprite=#494949", shows[2]);
            // Prefs keep the last slider value, 0.6, set after the second screen.
            Assert.Contains("\"P1ColorSlider\": 0.6", player.Prefs());
            // The colour chosen in Customize carries into a game's score sprites.
            Assert.Contains("p1ScoreSpriteArray0=#3284FA", shows[3]);
        }

        [Fact]
        public void RemoveAdsIsDeclinedByTheStoreAndRestoreAsksIt()
        {
            using var backend = new BackendServer();
            using Player player = Player.Returning();
            player.Backend = backend;
            // The store declines the purchase, the button keeps its icon, and a restore request
            // still reaches billing.
            string screen = player.Play("wait 8", "click MainMenu_RemoveAds", "wait 2", "show", "perform IAPAction.Restore");
            Assert.Contains("[billing] purchase of noads declined", screen);
            Assert.Contains("alert messageLabel: Purchase failed, you have not been charged.", screen);
            Assert.Contains("MainMenu_RemoveAds [MrMoneyFace]", screen);
            Assert.Contains("[billing] restore transactions", screen);
        }

        [Fact]
        public void ABoughtNoAdsItemLetsTheAdsButtonTurnAdsOffAndOn()
        {
            using Player buyer = Player.Returning("buyer-" + System.Guid.NewGuid().ToString("N"));
            // The seeded account belongs to this profile's device and already owns the NoAds item,
            // so the button toggles ads without calling billing.
            using var backend = new BackendServer("{\"Accounts\":[{\"PlayFabId\":\"00000000000000AA\",\"DeviceIds\":[\"" + Path.GetFileName(buyer.Profile) + "\"],"
                + "\"VirtualCurrency\":{\"CO\":0},\"Inventory\":[{\"ItemId\":\"noads.google\",\"ItemInstanceId\":\"1\",\"ItemClass\":\"NoAds\",\"CatalogVersion\":\"Functionalities\"}]}],\"NextId\":1}");
            buyer.Backend = backend;
            string screen = buyer.Play("wait 8", "click MainMenu_RemoveAds", "show", "click MainMenu_RemoveAds", "show");
            string[] shows = screen.Split("menu: ");
            Assert.Contains("MainMenu_RemoveAds [NoAds]", shows[1]);
            Assert.Contains("MainMenu_RemoveAds [MrMoneyFace]", shows[2]);
            Assert.DoesNotContain("[billing]", screen);
        }

        [Fact]
        public void AdsShowABannerInGamesAndAFullScreenAdAfterLeavingAtMostOnceAWhile()
        {
            using Player player = Player.Returning();
            // The first full-screen ad waits SECONDS_BETWEEN_ADS (180) from the start, and so does the next.
            string screen = player.Play(Player.Start("MultiPlayer_PassAndPlay", "wait 180", "click InGame_ExitGame", "click InGame_ExitGame", "click MultiPlayer_PassAndPlay",
                "click Scene_BackyardBBQ", "wait 3", "click InGame_ExitGame", "click InGame_ExitGame"));
            // Both games show and remove a banner, but the second exit comes too soon after the
            // first video ad, so only one plays.
            Assert.Equal(2, Regex.Matches(screen, "\\[ads\\] banner smartBanner").Count);
            Assert.Equal(2, Regex.Matches(screen, "\\[ads\\] banner removed").Count);
            Assert.Single(Regex.Matches(screen, "\\[ads\\] video ad"));

            using var newcomer = new Player();
            // A profile without the prefs file plays no video ad, even after 200 seconds.
            Assert.DoesNotContain("[ads] video ad", newcomer.Play("wait 200", "click InGame_ExitGame", "click InGame_ExitGame"));
        }

        [Fact]
        public void AnalyticsRecordGameOverAndRematch()
        {
            using Player player = Player.Returning();
            // A time-attack game with one throw, a minute to finish, then a rematch. The log
            // records both events.
            player.Play(Player.Start("SinglePlayer_TimeAttack").Concat(Player.Throws(1, 60)).Concat(new[] { "click EndGame_Rematch" }).ToArray());
            Assert.Contains("[analytics] Local_TimeAttack_Complete", player.Log());
            Assert.Contains("[analytics] Local_TimeAttack_Replay", player.Log());
        }
    }
}
