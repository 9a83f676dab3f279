using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A player of an online match: the game runs as its own process against a Backend and stays
    /// open while the test reads its screen. Step gives every player of the match the same
    /// simulated time, then reads each screen, so the processes keep in step.
    /// </summary>
    public sealed class OnlinePlayer : IDisposable
    {
        // Simulated seconds per real second; not 0 (as fast as it can), as the Backend answers in real time.
        const int Speed = 8;
        // The host answers an unknown command at once, so this line marks the end of the screen before it.
        const string EndOfScreen = "end-of-screen";

        public readonly Player Player;
        // Every line the game printed, the lines between screens too.
        public readonly StringBuilder Printed = new StringBuilder();
        readonly string arguments;
        Process process;
        readonly StringBuilder screen = new StringBuilder();
        readonly SemaphoreSlim screens = new SemaphoreSlim(0);

        public OnlinePlayer(BackendServer backend, int seed, string facebook = null, string name = null)
        {
            Player = Player.Returning(name);
            if (facebook != null)
            {
                File.WriteAllText(Path.Combine(Player.Profile, "facebook.json"), facebook);
            }
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            arguments = $"\"{host}\" --profile \"{Player.Profile}\" --speed {Speed} --backend {backend.Url} --relay 127.0.0.1:{backend.RelayPort} --seed {seed}";
            Start();
        }

        void Start()
        {
            process = Process.Start(new ProcessStartInfo("dotnet", arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            process.OutputDataReceived += (sender, line) => Read(line.Data);
            process.BeginOutputReadLine();
        }

        /// <summary>
        /// Quits the game and launches it again with the same profile.
        /// </summary>
        public void Restart()
        {
            Quit();
            Start();
        }

        /// <summary>
        /// The screen as the last step showed it.
        /// </summary>
        public string Screen { get; private set; } = "";

        public void Send(params string[] commands)
        {
            foreach (string command in commands)
            {
                process.StandardInput.WriteLine(command);
            }
        }

        /// <summary>
        /// Runs the match for the simulated seconds and reads every screen.
        /// </summary>
        public static void Step(float seconds, params OnlinePlayer[] match)
        {
            foreach (OnlinePlayer player in match)
            {
                player.Send("wait " + seconds.ToString(CultureInfo.InvariantCulture), "show", EndOfScreen);
            }
            foreach (OnlinePlayer player in match)
            {
                Assert.True(player.screens.Wait(60000), "the game stopped answering:\n" + player.Screen);
            }
        }

        /// <summary>
        /// Steps the match half a second at a time until the player's screen matches the pattern,
        /// and hands that screen back.
        /// </summary>
        public static string Until(OnlinePlayer player, string pattern, params OnlinePlayer[] match)
        {
            for (int i = 0; i < 240; i++)
            {
                Step(0.5f, match);
                if (Regex.IsMatch(player.Screen, pattern))
                {
                    return player.Screen;
                }
            }
            Assert.Fail("never showed " + pattern + ":\n" + player.Screen);
            return null;
        }

        void Read(string line)
        {
            if (line == null)
            {
                return;
            }
            Printed.AppendLine(line);
            if (line.StartsWith("menu: "))
            {
                screen.Clear();
            }
            if (line == "[host] unknown command " + EndOfScreen)
            {
                Screen = screen.ToString();
                screens.Release();
                return;
            }
            screen.AppendLine(line);
        }

        void Quit()
        {
            if (!process.HasExited)
            {
                Send("quit");
            }
            if (!process.WaitForExit(10000))
            {
                process.Kill();
            }
        }

        public void Dispose()
        {
            Quit();
            Player.Dispose();
        }
    }
}
