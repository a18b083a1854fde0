using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.ServiceProcess;

using NorvaLor;
using ObdaRa.Utils;
using RallaLix.Model;

namespace LeafClient.Services.LeafService
{
    /// <summary>
    /// The client as seen from another process: the running client reached through its
    /// remote-control object, and the Leaf Windows service.
    /// </summary>
    public abstract class LeafClient
    {
        /// <summary>
        /// Brings the running client forward (its remote-control object at the registry's
        /// RemObj_URL); failures are only logged.
        /// </summary>
        public static void ShowCurrentClient(string appName)
        {
            try
            {
                if (ChannelServices.GetChannel("http client") == null)
                    ChannelServices.RegisterChannel(new HttpClientChannel(), false);
                ILeafBaseService service = (ILeafBaseService)Activator.GetObject(typeof(ILeafBaseService),
                    ((LeafBaseRegistry)LeafBaseConfiguration.Instance.LeafRegistry).RemObjectURL);
                service.ActivateWindow(appName);
            }
            catch (Exception ex)
            {
                LeafBaseConfiguration.Instance.ToConsole("The running client could not be reached: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Stops the Leaf Windows service and waits up to 30 s for it; failures are only logged.
        /// </summary>
        public static void StopService()
        {
            try
            {
                using (ServiceController service = new ServiceController(LeafBaseConfiguration.PublicServiceName))
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                }
            }
            catch (Exception ex)
            {
                LeafBaseConfiguration.Instance.ToConsole("The service could not be stopped: {0}", ex.Message);
            }
        }
    }
}
