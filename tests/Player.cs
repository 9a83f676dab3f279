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
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --profile \"{Profile}\" --speed 0 --backend http://127.0.0.1:1 --relay 127.0.0.1:1")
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
