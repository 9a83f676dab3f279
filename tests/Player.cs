using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Starts the game through host/ as its own process with a profile of its own, types the
    /// commands and hands back what the screen showed.
    /// </summary>
    public sealed class Player : IDisposable
    {
        public readonly string Profile;

        /// <summary>
        /// A new player; the profile folder's name is also the device id.
        /// </summary>
        public Player(string name = null)
        {
            Profile = Path.Combine(Path.GetTempPath(), "bagtoss-" + (name ?? Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// The Backend the game talks to; none by default, so every service call fails.
        /// </summary>
        public BackendServer Backend;

        /// <summary>
        /// A profile that has launched once already, so the main menu opens instead of the tutorial.
        /// </summary>
        public static Player Returning(string name = null)
        {
            var player = new Player(name);
            Directory.CreateDirectory(player.Profile);
            File.WriteAllText(Path.Combine(player.Profile, "prefs.json"), "{\"LoginCount\": 1}");
            return player;
        }

        public string Play(params string[] commands)
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            // With a Backend the game runs at twice real time, so its answers arrive as they would.
            string services = Backend == null ? "--speed 0 --backend http://127.0.0.1:1 --relay 127.0.0.1:1" : $"--speed 2 --backend {Backend.Url} --relay 127.0.0.1:{Backend.RelayPort}";
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --profile \"{Profile}\" {services} --seed 1")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            using Process process = Process.Start(start);
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (string command in commands)
            {
                process.StandardInput.WriteLine(command);
            }
            process.StandardInput.Close();
            if (!process.WaitForExit(60000))
            {
                process.Kill();
            }
            return output.Result;
        }

        /// <summary>
        /// The commands that start a game of the given kind in the first scene, from the main menu
        /// once the login without a Backend has given up.
        /// </summary>
        public static string[] Start(string mode, params string[] then)
        {
            var commands = new System.Collections.Generic.List<string> { "wait 25", "click " + mode, "click Scene_BackyardBBQ", "wait 3" };
            commands.AddRange(then);
            return commands.ToArray();
        }

        /// <summary>
        /// The same throw, a swipe up from the ready bag that reaches the hole (or ends at the given
        /// point), again and again.
        /// </summary>
        public static string[] Throws(int count, int wait, string to = "359 728")
        {
            var commands = new System.Collections.Generic.List<string>();
            for (int i = 0; i < count; i++)
            {
                commands.Add("swipe 359 291 " + to);
                commands.Add("wait " + wait);
            }
            return commands.ToArray();
        }

        public string Prefs()
        {
            return File.ReadAllText(Path.Combine(Profile, "prefs.json"));
        }

        public string Log()
        {
            return File.ReadAllText(Path.Combine(Profile, "game.log"));
        }

        public void Dispose()
        {
            if (Directory.Exists(Profile))
            {
                Directory.Delete(Profile, true);
            }
        }
    }
}
