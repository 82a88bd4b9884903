// Stand-in for System.Configuration.Install's AssemblyInstaller, whose Install runs no installer under
// Mono: a service file is installed into the service list (ServiceList.cs) under its file name, stopped,
// with manual start, and uninstalled from it.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using WindowsManagement;

namespace System.Configuration.Install {
    public class AssemblyInstaller : IDisposable {
        public bool UseNewContext { get; set; }

        public string Path { get; set; }

        string Name {
            get {
                if (!File.Exists(Path))
                    throw new FileNotFoundException("Could not load file or assembly '" + Path + "'.", Path);
                return IO.Path.GetFileNameWithoutExtension(Path);
            }
        }

        public void Install(IDictionary stateSaver) {
            string name = Name;
            if (ServiceList.Find(name) != null)
                throw new InvalidOperationException("The specified service already exists: " + name);
            ServiceList.Write(ServiceList.Read().Concat(new[] { new[] { name, "Stopped", "Manual", Path } }));
        }

        public void Commit(IDictionary savedState) {
        }

        // Install here writes the service in one step or not at all, so nothing is left to roll back.
        public void Rollback(IDictionary savedState) {
        }

        public void Uninstall(IDictionary savedState) {
            string name = Name;
            ServiceList.Write(ServiceList.Read().Where(s => !string.Equals(s[0], name, StringComparison.OrdinalIgnoreCase)));
        }

        public void Dispose() {
        }
    }
}
