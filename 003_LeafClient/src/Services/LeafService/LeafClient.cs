using System;
using System.Collections;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.ServiceProcess;

using NorvaLor;
using ObdaRa.Utils;
using RallaLix.Model;

namespace LeafClient.Services.LeafService
{
    /// <summary>
    /// The client as seen from another process: the running client's remote-control object
    /// (published by the running client, reached by another), and the Leaf Windows service.
    /// </summary>
    public abstract class LeafClient
    {
        private static HttpServerChannel channel = null;
        private static LeafService published = null;

        /// <summary>
        /// Publishes the running client's remote-control object at the registry's RemObj_URL (its
        /// port and object name), listening on 127.0.0.1 only; failures are only logged. Under Mono
        /// this channel answers only requests addressed to 127.0.0.1 (not "localhost", the
        /// default's host): start.sh sets RemObj_URL so.
        /// </summary>
        public static void Publish()
        {
            try
            {
                Uri url = new Uri(((LeafBaseRegistry)LeafBaseConfiguration.Instance.LeafRegistry).RemObjectURL);
                IDictionary props = new Hashtable();
                props["port"] = url.Port;
                props["bindTo"] = IPAddress.Loopback.ToString();
                channel = new HttpServerChannel(props, null);
                ChannelServices.RegisterChannel(channel, false);
                published = new LeafService();
                RemotingServices.Marshal(published, url.AbsolutePath.TrimStart('/'));
            }
            catch (Exception ex)
            {
                LeafBaseConfiguration.Instance.ToConsole("The remote-control object could not be published: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Withdraws what Publish published and frees its port.
        /// </summary>
        public static void Unpublish()
        {
            if (published != null)
                RemotingServices.Disconnect(published);
            if (channel != null)
                ChannelServices.UnregisterChannel(channel);
            published = null;
            channel = null;
        }

        /// <summary>
        /// Brings the running client forward (its remote-control object at the registry's
        /// RemObj_URL); failures are only logged.
        /// </summary>
        public static void ShowCurrentClient(string appName)
        {
            try
            {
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
