using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>
    /// Starts the Backend as its own process on free loopback ports, with a state file of its own.
    /// </summary>
    public sealed class BackendServer : IDisposable
    {
        public readonly int Port = FreePort(), RelayPort = FreePort();
        public readonly string State = Path.Combine(Path.GetTempPath(), "bagtoss-state-" + Guid.NewGuid().ToString("N") + ".json");
        readonly Process process;

        public string Url { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>
        /// Starts it; a state text given here is what the Backend kept from earlier runs.
        /// </summary>
        public BackendServer(string state = null)
        {
            if (state != null)
            {
                File.WriteAllText(State, state);
            }
            string backend = Path.Combine(AppContext.BaseDirectory, "Backend.dll");
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{backend}\" --http {Url}/ --relay {RelayPort} --state \"{State}\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            // It says where it listens once both parts are up.
            process.StandardOutput.ReadLine();
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            File.Delete(State);
        }
    }
}
