/*
 * Two game processes play online matches against a local BackendServer, each wrapped in an
 * OnlinePlayer. Every test advances the match with Step or Until and passes every process of the
 * match to them, so all processes get the same simulated time and none falls behind. Meet logs
 * both in and pairs them in one room, and PlayOut throws until the game ends; most tests call Meet
 * first and then wait for the first player's turn. The asserts read each player's last screen, its
 * game.log and the Backend's state file.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.OnlinePlayer;

namespace Tests
{
    public class OnlineTests
    {
        /// <summary>
        /// A swipe up from the ready bag that reaches the hole; the first test expects it to put 3
        /// on player one's score.
        /// </summary>
        const string HoleShot = "swipe 359 291 359 728";
        /// <summary>
        /// The same swipe, ending earlier on the screen, so the bag falls short of the hole.
        /// </summary>
        const string ShortShot = "swipe 359 291 359 500";
        // The game panel is up and the player's bag is ready to throw.
        const string MyTurn = "menu: Game(.*\n)*bag: ";

        /// <summary>
        /// Builds the facebook.json that OnlinePlayer writes into the profile. Values are pasted in
        /// unescaped, so they must not contain quotes or backslashes.
        /// </summary>
        static string Facebook(string id, string name, string friendId, string friendName)
        {
            return "{\"me\":{\"id\":\"" + id + "\",\"name\":\"" + name + "\"},\"friends\":[{\"id\":\"" + friendId + "\",\"name\":\"" + friendName + "\"}]}";
        }

        /// <summary>
        /// Both log in; the first asks for a random match and waits, the second joins its room.
        /// </summary>
        static void Meet(OnlinePlayer one, OnlinePlayer two)
        {
            // Both must show an account before either clicks, and both processes are stepped each
            // time, so neither is held back while the other logs in.
            Until(one, "accountLabel", one, two);
            Until(two, "accountLabel", one, two);
            foreach (OnlinePlayer player in new[] { one, two })
            {
                // The loop takes the first player before the second. The first is already waiting
                // in a room when the second searches, so the second joins it instead of opening
                // its own.
                player.Send("click MultiPlayer_PlayOnline");
                Until(player, "Scene_BackyardBBQ", one, two);
                player.Send("click Scene_BackyardBBQ");
                // The first stops at the searching dialogue. For the second, a player2Name label
                // means the game panel is up with both players.
                Until(player, player == one ? "dialogue: Full \\| Joining Game \\| Finding an opponent." : "player2Name", one, two);
            }
        }

        /// <summary>
        /// Each throws when its bag is ready, the first into the hole and the second short, until
        /// both show the end panel.
        /// </summary>
        static void PlayOut(OnlinePlayer one, OnlinePlayer two)
        {
            // At most 400 half-second steps, or 200 simulated seconds. The loop stops early once
            // both screens show the end panel. Running out of steps fails nothing here; the
            // caller's asserts on Winning_Label catch it.
            for (int i = 0; i < 400 && !(one.Screen.Contains("Winning_Label") && two.Screen.Contains("Winning_Label")); i++)
            {
                Step(0.5f, one, two);
                // A bag on screen means it is this player's turn. The throw is queued now and is
                // only played during the next step's wait.
                if (one.Screen.Contains("bag: "))
                {
                    one.Send(HoleShot);
                }
                if (two.Screen.Contains("bag: "))
                {
                    two.Send(ShortShot);
                }
            }
        }

        [Fact]
        public void PlayOnlineMatchesTwoPlayersWhoTakeTurnsUntilOneWins()
        {
            using var backend = new BackendServer();
            using var one = new OnlinePlayer(backend, 1);
            using var two = new OnlinePlayer(backend, 2);
            Meet(one, two);
            Until(one, MyTurn, one, two);
            // The turn's news reaches the other process within the next step.
            Step(0.5f, one, two);
            string first = one.Screen;
            // "player.Name" matches both player1Name and player2Name, so these lines compare the
            // two name lines across both screens.
            Assert.Matches("player1Name: \\w+\n.*player2Name: \\w+", first);
            Assert.Equal(Regex.Match(first, "player.Name: .*\n.*player.Name: .*").Value, Regex.Match(two.Screen, "player.Name: .*\n.*player.Name: .*").Value);
            Assert.Equal(Regex.Match(first, "windForce: .*").Value, Regex.Match(two.Screen, "windForce: .*").Value);
            // The second player has no bag because it is not its turn.
            Assert.DoesNotContain("bag: ", two.Screen);

            one.Send(HoleShot);
            // The hole shot's 3 points reach the second process by the time its turn starts, and
            // the first shows the same score.
            Assert.Contains("label p1ScoreLabelArray0: 3", Until(two, MyTurn, one, two));
            Assert.Contains("label p1ScoreLabelArray0: 3", one.Screen);
            // Left alone, the second player's clock drains, the turn runs out and comes back to the first.
            Until(two, "timerBar= \\(fill 0\\.[0-5]", one, two);
            Until(one, MyTurn, one, two);
            // The second process logged the bag the first player threw.
            Assert.Contains("ShowRemoteBag 0, BagPrefab", two.Player.Log());

            PlayOut(one, two);
            Assert.Contains("label Winning_Label: You Win!", one.Screen);
            Assert.Contains("label Winning_Label: You Lose!", two.Screen);
            Assert.Equal(Regex.Match(one.Screen, "Innings_Label: .*").Value, Regex.Match(two.Screen, "Innings_Label: .*").Value);
            // The Backend's state file records the finished game with its room name and a win.
            Assert.Matches("\"GameState\": \"EndGame\",\\s+\"RoomName\": \"[^\"]+\",\\s+\"Won\": true", File.ReadAllText(backend.State));

            // Quitting from the end panel tells the opponent, and the quitter's log shows it
            // dropped its connection.
            one.Send("click EndGame_Quit");
            Until(two, "has left the game.", one, two);
            Assert.Contains("[photon] disconnected", one.Player.Log());
            // The Backend counts the win, and the next login reads it.
            one.Restart();
            // From here only the first process is stepped, so the second gets no more commands.
            Until(one, "accountLabel", one);
            one.Send("click MultiPlayer_PlayOnline");
            // This text appears only after the win recorded before the restart has been read back.
            Until(one, "Win 2 more times to unlock Tailgate", one);
            Assert.DoesNotContain("Exception", one.Player.Log() + two.Player.Log());
        }

        [Fact]
        public void ARematchStartsWhenBothAskAndTheOtherIsToldWhenOneDoes()
        {
            // The first has won nine online games, so this win is its tenth.
            string name = "nine-" + System.Guid.NewGuid().ToString("N");
            // The seeded account's device id is "bagtoss-" plus the name, which is the profile
            // folder name Player builds, so the first player logs in to this account with 9 wins.
            using var backend = new BackendServer("{\"Accounts\":[{\"PlayFabId\":\"00000000000000AB\",\"DeviceIds\":[\"bagtoss-" + name + "\"],\"Statistics\":{\"win\":9}}],\"NextId\":1}");
            using var one = new OnlinePlayer(backend, 1, name: name);
            using var two = new OnlinePlayer(backend, 2);
            Meet(one, two);
            PlayOut(one, two);
            // The achievement line is read from Printed and not from a screen, because it can
            // print between screens.
            Assert.Contains("achievement unlocked: YOUR_ACHIEVEMENT_ID_WON_10", one.Printed.ToString());
            one.Send("click EndGame_Rematch");
            // The second player is still on the end panel when the request arrives.
            Assert.Contains("menu: EndGame", Until(two, "alert messageLabel: Opponent has requested a rematch.", one, two));
            two.Send("click EndGame_Rematch");
            // Once both ask, a new game starts at inning 01 on both sides.
            Until(one, MyTurn, one, two);
            Assert.Matches("menu: Game(.*\n)*label inningLabel: 01", one.Screen);
            Until(two, "menu: Game(.*\n)*label inningLabel: 01", one, two);
            Assert.DoesNotContain("Exception", one.Player.Log() + two.Player.Log());
        }

        [Fact]
        public void AnOpponentWhoLeavesMidGameEndsTheGameAndBothDisconnect()
        {
            using var backend = new BackendServer();
            using var one = new OnlinePlayer(backend, 1);
            using var two = new OnlinePlayer(backend, 2);
            Meet(one, two);
            Until(one, MyTurn, one, two);
            // The second player leaves mid-game through the in-game exit.
            two.Send("back", "click InGame_ExitGame");
            Assert.Matches("alert messageLabel: \\w+ has left the game.", Until(one, "has left the game.", one, two));
            Assert.Contains("label Winning_Label: You Win!", Until(one, "Winning_Label", one, two));
            // Three seconds let the leaver return to the main menu. Screen starts with the menu
            // line because Read clears the screen at each "menu: " line.
            Step(3, one, two);
            Assert.StartsWith("menu: Main", two.Screen);
            Assert.Contains("[photon] disconnected", one.Player.Log());
            Assert.Contains("[photon] disconnected", two.Player.Log());
            Assert.DoesNotContain("Exception", one.Player.Log() + two.Player.Log());
        }

        [Fact]
        public void AnEmoteShowsOnTheOtherSide()
        {
            using var backend = new BackendServer();
            using var one = new OnlinePlayer(backend, 1);
            using var two = new OnlinePlayer(backend, 2);
            Meet(one, two);
            Until(one, MyTurn, one, two);
            // No button sends an emote; the action goes through the UIManager as a screen would send it.
            // Without its value the script throws, and the game logs it and goes on.
            one.Send("perform MultiPlayerAction.Emote", "perform MultiPlayerAction.Emote Emote=Default");
            // The emote shows only on the other player's screen.
            Until(two, "emote=emote", one, two);
            Assert.DoesNotContain("emote=emote", one.Screen);
            Assert.Contains("Exception: System.NullReferenceException", one.Player.Log());
        }

        [Fact]
        public void AFacebookFriendIsChallengedAndDeclinesOrAcceptsAndPlays()
        {
            using var backend = new BackendServer();
            using var one = new OnlinePlayer(backend, 1, Facebook("1001", "Cara Lee", "1002", "Dan Moss"));
            // Each profile names the other as its only friend, so each can find the other.
            using var two = new OnlinePlayer(backend, 2, Facebook("1002", "Dan Moss", "1001", "Cara Lee"));
            // Each finds the other's account as it logs in: the friend logs in to Facebook first, and
            // once more at its next launch.
            foreach (OnlinePlayer player in new[] { two, one })
            {
                Until(player, "accountLabel", one, two);
                player.Send("click MainMenu_Settings", "click Settings_FaceBook");
                // Logged in once the login's loading dialogue is gone.
                Until(player, "^menu: Settings; showing: Settings\nbuttons(.*\n)*label facebookStatusLabel: Connected", one, two);
                player.Send("click Settings_Back");
            }
            // The second login to Facebook happens at this launch, once the first player's account
            // is linked too.
            two.Restart();
            Until(two, "accountLabel: Dan Moss", one, two);
            // Two invites: the first is declined and then cancelled, the second is accepted.
            for (int invite = 0; invite < 2; invite++)
            {
                one.Send("click OnlineGame_Facebook");
                // A push registration still on its way stops the health check; its Retry waits for it.
                if (Until(one, "label friend_1002/Label: Dan Moss|Not registered for push", one, two).Contains("Not registered for push"))
                {
                    one.Send("click Dialogue_Secondary");
                    Until(one, "label friend_1002/Label: Dan Moss", one, two);
                }
                one.Send("click FacebookPanel_Friend");
                Until(one, "Scene_BackyardBBQ", one, two);
                one.Send("click Scene_BackyardBBQ");
                Until(one, "dialogue: Full \\| Invited Friend \\| Friend invite sent, waiting for them to join.", one, two);
                Until(two, "dialogue: Small \\| Challenge Request \\| Cornhole player Cara Lee wants to challenge you", one, two);
                if (invite == 0)
                {
                    // Primary declines the challenge. After five seconds the challenged player is
                    // back on the main menu while the inviter still waits with Cancel.
                    two.Send("click Dialogue_Primary");
                    Step(5, one, two);
                    Assert.Matches("^menu: Main; showing: Ticker, Main\nbuttons", two.Screen);
                    Assert.Contains("label Dialogue_Primary/primaryLabel: Cancel", one.Screen);
                    Assert.Contains("Friend invite sent", one.Screen);
                    one.Send("click Dialogue_Primary");
                    Until(one, "showing: Ticker, Main\nbuttons", one, two);
                }
            }
            // Secondary accepts the second invite. Both screens then show the names cut to a first
            // name and an initial.
            two.Send("click Dialogue_Secondary");
            Assert.Contains("label player1Name: Cara L\nlabel player2Name: Dan M", Until(one, MyTurn, one, two));
            one.Send(HoleShot);
            Assert.Contains("label player1Name: Cara L\nlabel player2Name: Dan M", Until(two, MyTurn, one, two));
            Assert.Contains("[photon] disconnected", one.Player.Log());
            Assert.DoesNotContain("Exception", one.Player.Log() + two.Player.Log());
        }

        [Fact]
        public void WithTheBackendGoneConnectingShowsTheErrorAndTheHealthCheck()
        {
            using var backend = new BackendServer();
            using var one = new OnlinePlayer(backend, 1);
            Until(one, "accountLabel", one);
            // The Backend goes away after the login, so the next connection attempt fails and the
            // error dialogue offers Retry.
            backend.Dispose();
            one.Send("click MultiPlayer_PlayOnline");
            Until(one, "Scene_BackyardBBQ", one);
            one.Send("click Scene_BackyardBBQ");
            string screen = Until(one, "dialogue: Full \\| Connectivity Issue", one);
            Assert.Contains("Could not connect to the game server", screen);
            Assert.Contains("Dialogue_Secondary/secondaryLabel: Retry", screen);
        }
    }
}
