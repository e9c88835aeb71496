// Starts the game-server stand-in (stubs/GameServer) on a free local port.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Example
{
    public sealed class GameServerProcess : IDisposable
    {
        readonly Process process;
        public string Url { get; }

        public GameServerProcess(params string[] eventIds)
        {
            // Port 0 has the system pick a free loopback port. The listener is stopped again at
            // once so the server process can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            info.ArgumentList.Add(dll);
            info.ArgumentList.Add(port.ToString());
            foreach (var id in eventIds) info.ArgumentList.Add(id);
            process = Process.Start(info);
            process.StandardOutput.ReadLine(); // it says it listens once it does
            Url = $"http://127.0.0.1:{port}/";
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited, and that
            // exception is ignored; otherwise Dispose waits up to five seconds for the process to
            // end.
            try { process.Kill(); process.WaitForExit(5000); } catch (InvalidOperationException) { }
        }
    }
}
