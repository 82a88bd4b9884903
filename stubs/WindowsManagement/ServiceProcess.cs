// Stand-in for System.ServiceProcess, which Mono leaves unimplemented: services come from the service
// list (ServiceList.cs), and Start and Stop change their state there.
using System;
using System.Linq;
using WindowsManagement;

namespace System.ServiceProcess {
    public enum ServiceControllerStatus {
        Stopped = 1, StartPending = 2, StopPending = 3, Running = 4, ContinuePending = 5, PausePending = 6, Paused = 7
    }

    public class ServiceController : IDisposable {
        public ServiceController(string name) {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        public ServiceControllerStatus Status {
            get {
                string[] s = ServiceList.Find(ServiceName);
                if (s == null)
                    throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
                // Only Running or Stopped is reported, never the pending or paused states.
                return s[1] == "Running" ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }

        public static ServiceController[] GetServices() {
            return ServiceList.Read().Select(s => new ServiceController(s[0])).ToArray();
        }

        public void Start() {
            ServiceList.SetState(ServiceName, "Running");
        }

        public void Stop() {
            ServiceList.SetState(ServiceName, "Stopped");
        }

        public void Dispose() {
        }
    }
}
