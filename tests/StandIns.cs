using System;
using System.IO;

// Puts the command stand-ins of stubs/ on PATH and gives each test its own service and task lists.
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
}
