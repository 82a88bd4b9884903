// Stand-in for System.Management (WMI), which Mono leaves unimplemented. It answers the two queries the
// library makes: Win32_Process from /proc, and Win32_Service from the service list (ServiceList.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using WindowsManagement;

namespace System.Management {
    public class ManagementObject {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(params object[] namesAndValues) {
            for (int i = 0; i < namesAndValues.Length; i += 2)
                properties[(string)namesAndValues[i]] = namesAndValues[i + 1];
        }

        public object this[string propertyName] {
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items) {
            this.items = items;
        }

        public IEnumerator GetEnumerator() {
            return items.GetEnumerator();
        }

        public void Dispose() {
        }
    }

    public class ManagementObjectSearcher : IDisposable {
        readonly string queryString;

        public ManagementObjectSearcher(string queryString) {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get() {
            // Only the last word is read as the class, so a WHERE clause, which WMI applies,
            // throws ManagementException here.
            string from = queryString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Last();
            if (from.Equals("Win32_Process", StringComparison.OrdinalIgnoreCase))
                return new ManagementObjectCollection(Processes());
            if (from.Equals("Win32_Service", StringComparison.OrdinalIgnoreCase))
                return new ManagementObjectCollection(ServiceList.Read().Select(s => new ManagementObject(
                    "Name", s[0], "DisplayName", s[0], "Description", null, "Started", s[1] == "Running",
                    "StartMode", s[2], "PathName", s[3])).ToList());
            throw new ManagementException("Invalid class " + from);
        }

        public void Dispose() {
        }

        static List<ManagementObject> Processes() {
            List<ManagementObject> list = new List<ManagementObject>();
            foreach (string dir in Directory.GetDirectories("/proc")) {
                uint id;
                if (!uint.TryParse(Path.GetFileName(dir), out id))
                    continue;
                list.Add(new ManagementObject("ProcessId", id, "ExecutablePath", ExecutablePath(dir)));
            }
            return list;
        }

        // The program file, or for a program that mono runs the .exe it runs, as Windows reports a .NET program.
        static string ExecutablePath(string dir) {
            string exe = ReadLink(dir + "/exe");
            if (exe == null || !Path.GetFileName(exe).StartsWith("mono"))
                return exe;
            try {
                string[] args = File.ReadAllText(dir + "/cmdline").Split('\0');
                string program = args.Skip(1).FirstOrDefault(a => a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase));
                return program == null ? exe : Path.GetFullPath(Path.Combine(ReadLink(dir + "/cwd"), program));
            }
            catch (Exception) {
                return exe;
            }
        }

        [DllImport("libc", SetLastError = true)]
        static extern int readlink(string path, byte[] buf, int bufsiz);

        static string ReadLink(string path) {
            byte[] buf = new byte[4096];
            int n = readlink(path, buf, buf.Length);
            return n < 0 ? null : Encoding.UTF8.GetString(buf, 0, n);
        }
    }

    public class ManagementException : SystemException {
        public ManagementException(string message) : base(message) {
        }
    }
}
