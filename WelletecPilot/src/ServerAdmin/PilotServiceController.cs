/*
 * Wraps one ServiceController for the service name given at construction and turns its status into
 * the lowercase words the status command prints. GetService returns that same instance on every
 * call, so start, stop and status all act on one object, and Dispose releases it.
 */
using System;
using System.ServiceProcess;

namespace Welletec.Pilot.ServerAdmin
{
    internal class PilotServiceController : IDisposable
    {
        private readonly ServiceController _service;
        public PilotServiceController(string serviceName)
        {
            _service = new ServiceController(serviceName);
        }

        public ServiceController GetService()
        {
            return _service;
        }

        public string GetStatus()
        {
            if (_service == null) return "not installed";
            switch (_service.Status)
            {
                case ServiceControllerStatus.Running:
                    return "running";
                case ServiceControllerStatus.Stopped:
                    return "stopped";
                case ServiceControllerStatus.Paused:
                    return "paused";
                case ServiceControllerStatus.StopPending:
                    return "stopping";
                case ServiceControllerStatus.StartPending:
                    return "starting";
                // Any other state, such as ContinuePending or PausePending, gets this generic
                // text.
                default:
                    return "status changing";
            }
        }

        public string GetServiceVersion()
        {
            return "";
        }

        public void Dispose()
        {
            _service?.Dispose();
        }
    }
}
