using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// Starts python3 servers on a free port of 127.0.0.1, and puts the command stand-ins of stubs/ on PATH and gives each test its own service and task lists.
static class StandIns {
    public static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
    public static readonly string Helper = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Helper.exe");

    public static string Use() {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        string path = Environment.GetEnvironmentVariable("PATH");
        if (!path.StartsWith(Stubs))
            Environment.SetEnvironmentVariable("PATH", Stubs + "/bin:" + path);
        Environment.SetEnvironmentVariable("SystemRoot", Stubs);
        Environment.SetEnvironmentVariable("WIN_SERVICES", dir + "/services.txt");
        Environment.SetEnvironmentVariable("WIN_TASKS", dir + "/tasks.txt");
        return dir;
    }

    // python3 with arguments holding {0} for the port; returns once the server listens.
    public static Process Serve(string arguments, out int port) {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Process server = Process.Start(new ProcessStartInfo("python3", string.Format(arguments, port)) { UseShellExecute = false, RedirectStandardOutput = true });
        for (int i = 0; i < 100; i++) {
            try {
                using (new TcpClient("127.0.0.1", port))
                    return server;
            }
            catch (SocketException) {
                Thread.Sleep(100);
            }
        }
        return server;
    }
}
