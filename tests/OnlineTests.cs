using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Backend;
using lanvarex;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.OnlinePlayer;

namespace Tests
{
    public class OnlineTests
    {
        const string HoleShot = "swipe 359 291 359 728";
        const string ShortShot = "swipe 359 291 359 500";
        // The game panel is up and the player's bag is ready to throw.
        const string MyTurn = "menu: Game(.*\n)*bag: ";

        static string Facebook(string id, string name, string friendId, string friendName)
        {
            return "{\"me\":{\"id\":\"" + id + "\",\"name\":\"" + name + "\"},\"friends\":[{\"id\":\"" + friendId + "\",\"name\":\"" + friendName + "\"}]}";
        }

        /// <summary>
        /// Both log in; the first asks for a random match and waits, the second joins its room.
        /// </summary>
        static void Meet(OnlinePlayer one, OnlinePlayer two)
        {
            Until(one, "accountLabel", one, two);
            Until(two, "accountLabel", one, two);
            foreach (OnlinePlayer player in new[] { one, two })
            {
                player.Send("click MultiPlayer_PlayOnline");
                Until(player, "Scene_BackyardBBQ", one, two);
                player.Send("click Scene_BackyardBBQ");
                Until(player, player == one ? "dialogue: Full \\| Joining Game \\| Finding an opponent." : "player2Name", one, two);
            }
        }

        /// <summary>
        /// Each throws when its bag is ready, the first into the hole and the second short, until
        /// both show the end panel.
        /// </summary>
        static void PlayOut(OnlinePlayer one, OnlinePlayer two)
        {
            for (int i = 0; i < 400 && !(one.Screen.Contains("Winning_Label") && two.Screen.Contains("Winning_Label")); i++)
            {
                Step(0.5f, one, two);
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
            Assert.Matches("player1Name: \\w+\n.*player2Name: \\w+", first);
            Assert.Equal(Regex.Match(first, "player.Name: .*\n.*player.Name: .*").Value, Regex.Match(two.Screen, "player.Name: .*\n.*player.Name: .*").Value);
            Assert.Equal(Regex.Match(first, "windForce: .*").Value, Regex.Match(two.Screen, "windForce: .*").Value);
            Assert.DoesNotContain("bag: ", two.Screen);

            one.Send(HoleShot);
            Assert.Contains("label p1ScoreLabelArray0: 3", Until(two, MyTurn, one, two));
            Assert.Contains("label p1ScoreLabelArray0: 3", one.Screen);
            // Left alone, the second player's clock drains, the turn runs out and comes back to the first.
            Until(two, "timerBar= \\(fill 0\\.[0-5]", one, two);
            Until(one, MyTurn, one, two);
            Assert.Contains("ShowRemoteBag 0, BagPrefab", two.Player.Log());

            PlayOut(one, two);
            Assert.Contains("label Winning_Label: You Win!", one.Screen);
            Assert.Contains("label Winning_Label: You Lose!", two.Screen);
            Assert.Equal(Regex.Match(one.Screen, "Innings_Label: .*").Value, Regex.Match(two.Screen, "Innings_Label: .*").Value);
            Assert.Matches("\"GameState\": \"EndGame\",\\s+\"RoomName\": \"[^\"]+\",\\s+\"Won\": true", File.ReadAllText(backend.State));

            one.Send("click EndGame_Quit");
            Until(two, "has left the game.", one, two);
            Assert.Contains("[photon] disconnected", one.Player.Log());
            // The Backend counts the win, and the next login reads it.
            one.Restart();
            Until(one, "accountLabel", one);
            one.Send("click MultiPlayer_PlayOnline");
            Until(one, "Win 2 more times to unlock Tailgate", one);
            Assert.DoesNotContain("Exception", one.Player.Log() + two.Player.Log());
        }

        [Fact]
        public void ARematchStartsWhenBothAskAndTheOtherIsToldWhenOneDoes()
        {
            using var backend = new BackendServer();
            using var one = new OnlinePlayer(backend, 1);
            using var two = new OnlinePlayer(backend, 2);
            Meet(one, two);
            PlayOut(one, two);
            one.Send("click EndGame_Rematch");
            Assert.Contains("menu: EndGame", Until(two, "alert messageLabel: Opponent has requested a rematch.", one, two));
            two.Send("click EndGame_Rematch");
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
            two.Send("back", "click InGame_ExitGame");
            Assert.Matches("alert messageLabel: \\w+ has left the game.", Until(one, "has left the game.", one, two));
            Assert.Contains("label Winning_Label: You Win!", Until(one, "Winning_Label", one, two));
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
            one.Send("perform MultiPlayerAction.Emote Emote=Default");
            Until(two, "emote=emote", one, two);
            Assert.DoesNotContain("emote=emote", one.Screen);
        }

        [Fact]
        public void AFacebookFriendIsChallengedAndDeclinesOrAcceptsAndPlays()
        {
            using var backend = new BackendServer();
            using var one = new OnlinePlayer(backend, 1, Facebook("1001", "Cara Lee", "1002", "Dan Moss"));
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
            two.Restart();
            Until(two, "accountLabel: Dan Moss", one, two);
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
                    two.Send("click Dialogue_Primary");
                    Step(5, one, two);
                    Assert.Matches("^menu: Main; showing: Ticker, Main\nbuttons", two.Screen);
                    Assert.Contains("label Dialogue_Primary/primaryLabel: Cancel", one.Screen);
                    Assert.Contains("Friend invite sent", one.Screen);
                    one.Send("click Dialogue_Primary");
                    Until(one, "showing: Ticker, Main\nbuttons", one, two);
                }
            }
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
            backend.Dispose();
            one.Send("click MultiPlayer_PlayOnline");
            Until(one, "Scene_BackyardBBQ", one);
            one.Send("click Scene_BackyardBBQ");
            string screen = Until(one, "dialogue: Full \\| Connectivity Issue", one);
            Assert.Contains("Could not connect to the game server", screen);
            Assert.Contains("Dialogue_Secondary/secondaryLabel: Retry", screen);
        }
    }

    /// <summary>
    /// The relay's room rules, spoken to as the Photon client does: one JSON object a line.
    /// </summary>
    public class RelayRoomTests
    {
        static readonly int Port = StartRelay();

        static int StartRelay()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            new PhotonRelay { TokenCheck = (user, token) => token == "token-" + user }.Start(port);
            return port;
        }

        sealed class Client : IDisposable
        {
            readonly TcpClient tcp = new TcpClient { ReceiveTimeout = 5000 };
            readonly StreamReader reader;
            readonly StreamWriter writer;
            public readonly JObject Hello;

            public Client(string user, string token = null)
            {
                tcp.Connect(IPAddress.Loopback, Port);
                reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
                Hello = Ask(new JObject { ["op"] = "auth", ["user"] = user, ["nick"] = user, ["params"] = "Token=" + (token ?? "token-" + user) });
            }

            public int Id => (int)Hello["actor"];

            public void Send(JObject message)
            {
                writer.WriteLine(message.ToString(Newtonsoft.Json.Formatting.None));
            }

            /// <summary>
            /// Sends a request and reads up to its answer: the room joined, left, or the failure.
            /// </summary>
            public JObject Ask(JObject message)
            {
                Send(message);
                return Next("connected", "authfailed", "joined", "failed", "left");
            }

            /// <summary>
            /// The next message of one of these kinds; others are passed over.
            /// </summary>
            public JObject Next(params string[] ops)
            {
                while (true)
                {
                    JObject message = JObject.Parse(reader.ReadLine());
                    if (Array.IndexOf(ops, (string)message["op"]) >= 0)
                    {
                        return message;
                    }
                }
            }

            public void Dispose()
            {
                tcp.Close();
            }
        }

        static JObject Options(int max, bool visible, string kind)
        {
            return new JObject { ["visible"] = visible, ["open"] = true, ["max"] = max, ["props"] = new JObject { ["kind"] = kind } };
        }

        static JObject Random(string kind)
        {
            return new JObject { ["op"] = "random", ["expected"] = new JObject { ["kind"] = kind }, ["max"] = 2 };
        }

        [Fact]
        public void OnlyAClientWithItsTokenGetsIn()
        {
            using var good = new Client("good");
            using var bad = new Client("bad", "stolen");
            Assert.Equal("connected", (string)good.Hello["op"]);
            Assert.Equal("authfailed", (string)bad.Hello["op"]);
        }

        [Fact]
        public void ARandomJoinFindsOnlyAnOpenVisibleRoomWithThePropertiesAskedForAndRoomForOneMore()
        {
            using var a = new Client("a");
            using var b = new Client("b");
            using var c = new Client("c");
            string kind = Guid.NewGuid().ToString();
            Assert.Equal(32760, (int)a.Ask(Random(kind))["code"]);
            a.Ask(new JObject { ["op"] = "create", ["opts"] = Options(2, false, kind) });
            Assert.Equal("failed", (string)b.Ask(Random(kind))["op"]);
            c.Ask(new JObject { ["op"] = "create", ["opts"] = Options(2, true, kind) });
            Assert.Equal("failed", (string)b.Ask(Random("other " + kind))["op"]);
            JObject joined = b.Ask(Random(kind));
            Assert.False((bool)joined["created"]);
            Assert.Equal(c.Id, (int)joined["master"]);
            Assert.Equal(2, ((JArray)joined["players"]).Count);
            Assert.Equal(b.Id, (int)c.Next("playerjoined")["player"]["id"]);
            using var d = new Client("d");
            Assert.Equal(32760, (int)d.Ask(Random(kind))["code"]);
        }

        [Fact]
        public void ANamedRoomIsMadeOnceJoinedWhileThereIsRoomAndGoneWithItsLastPlayer()
        {
            using var a = new Client("a");
            using var b = new Client("b");
            using var c = new Client("c");
            string name = Guid.NewGuid().ToString();
            JObject create = new JObject { ["op"] = "create", ["room"] = name, ["opts"] = Options(2, false, "friends") };
            Assert.True((bool)a.Ask(create)["created"]);
            Assert.Equal(32766, (int)b.Ask(create)["code"]);
            // What the owner sent buffered reaches a later joiner right after the room.
            a.Send(new JObject { ["op"] = "ev", ["to"] = "others", ["buf"] = true, ["ev"] = new JObject { ["k"] = "inst", ["ids"] = new JArray(1001) } });
            Assert.False((bool)b.Ask(new JObject { ["op"] = "joinorcreate", ["room"] = name, ["opts"] = Options(2, false, "friends") })["created"]);
            Assert.Equal("inst", (string)b.Next("ev")["ev"]["k"]);
            Assert.Equal(32765, (int)c.Ask(new JObject { ["op"] = "join", ["room"] = name })["code"]);
            Assert.Equal("left", (string)a.Ask(new JObject { ["op"] = "leave" })["op"]);
            Assert.Equal(b.Id, (int)b.Next("playerleft")["master"]);
            Assert.Equal("left", (string)b.Ask(new JObject { ["op"] = "leave" })["op"]);
            Assert.Equal(32758, (int)c.Ask(new JObject { ["op"] = "join", ["room"] = name })["code"]);
        }
    }

    public class ScoreSerialisationTests
    {
        [Fact]
        public void PlayerScoresGoOutWithTheirLengthInFrontAndComeBack()
        {
            var scores = new PlayerScores(PlayerNumber.One, 4);
            scores.Scores[0] = new PlayerScore { IsHoleIn = true };
            byte[] bytes = ScoreManager.SerializePlayerScores(scores);
            byte[] body = ExitGames.Client.Photon.Protocol.Serialize(scores.Scores);
            Assert.Equal(new byte[] { 0, 0, (byte)(body.Length >> 8), (byte)body.Length }, bytes[0..4]);
            Assert.Equal(body, bytes[4..(4 + body.Length)]);
            Assert.IsType<PlayerScores>(ScoreManager.DeserializePlayerScores(bytes));
        }
    }
}
