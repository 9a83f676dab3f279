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
        public readonly string Profile = Path.Combine(Path.GetTempPath(), "bagtoss-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A profile that has launched once already, so the main menu opens instead of the tutorial.
        /// </summary>
        public static Player Returning()
        {
            var player = new Player();
            Directory.CreateDirectory(player.Profile);
            File.WriteAllText(Path.Combine(player.Profile, "prefs.json"), "{\"LoginCount\": 1}");
            return player;
        }

        public string Play(params string[] commands)
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --profile \"{Profile}\" --speed 0 --backend http://127.0.0.1:1 --relay 127.0.0.1:1 --seed 1")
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
        /// The same throw, a swipe up from the ready bag that reaches the hole, again and again.
        /// </summary>
        public static string[] Throws(int count, int wait)
        {
            var commands = new System.Collections.Generic.List<string>();
            for (int i = 0; i < count; i++)
            {
                commands.Add("swipe 359 291 359 728");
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
