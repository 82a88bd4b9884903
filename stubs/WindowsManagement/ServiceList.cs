// Stand-in for the Windows service database: the installed services are one plain text file, a line a
// service, "name<TAB>Running|Stopped<TAB>start mode<TAB>path". The file is $WIN_SERVICES, by default
// win-services.txt in the temp folder; the command stand-ins in stubs/bin read and write the same file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WindowsManagement {
    internal static class ServiceList {
        static string ListFile {
            get { return Environment.GetEnvironmentVariable("WIN_SERVICES") ?? Path.Combine(Path.GetTempPath(), "win-services.txt"); }
        }

        internal static List<string[]> Read() {
            if (!File.Exists(ListFile))
                return new List<string[]>();
            return File.ReadAllLines(ListFile).Where(l => l != "").Select(l => l.Split('\t')).ToList();
        }

        internal static string[] Find(string name) {
            return Read().FirstOrDefault(s => string.Equals(s[0], name, StringComparison.OrdinalIgnoreCase));
        }

        internal static void Write(IEnumerable<string[]> services) {
            File.WriteAllLines(ListFile, services.Select(s => string.Join("\t", s)));
        }

        internal static void SetState(string name, string state) {
            List<string[]> all = Read();
            foreach (string[] s in all)
                if (string.Equals(s[0], name, StringComparison.OrdinalIgnoreCase))
                    s[1] = state;
            Write(all);
        }
    }
}
