// A plain stand-in for System.ServiceProcess.ServiceController, Windows' service manager client,
// which throws on Linux. Each service's state is kept in a file in the temp folder, so a service
// started by one run is still running for the next; a service with no file is stopped.
using System;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController : IDisposable
    {
        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; }

        private string StateFile
        {
            get { return Path.Combine(Path.GetTempPath(), "service_" + ServiceName + ".state"); }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                return File.Exists(StateFile) && Enum.TryParse(File.ReadAllText(StateFile).Trim(), out ServiceControllerStatus status)
                    ? status
                    : ServiceControllerStatus.Stopped;
            }
        }

        public void Start()
        {
            if (Status != ServiceControllerStatus.Stopped)
                throw new InvalidOperationException("Cannot start service " + ServiceName + ": it is " + Status);
            File.WriteAllText(StateFile, ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            if (Status == ServiceControllerStatus.Stopped)
                throw new InvalidOperationException("Cannot stop service " + ServiceName + ": it is not started");
            File.WriteAllText(StateFile, ServiceControllerStatus.Stopped.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (Status != desiredStatus)
                Thread.Sleep(250);
        }

        public void Dispose()
        {
        }
    }
}
