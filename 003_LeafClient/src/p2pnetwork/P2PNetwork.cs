using System;

using p2pclient;

namespace p2pnetwork
{
    /// <summary>
    /// The client's one P2P network: it points the engine at the configured server and owns the
    /// engine's manager between Init and Destroy.
    /// </summary>
    public class P2PNetwork
    {
        private static P2PNetwork instance = null;
        private P2PClientManager manager = null;

        public static P2PNetwork GetInstance()
        {
            if (instance == null)
            {
                instance = new P2PNetwork();
            }
            return instance;
        }

        /// <summary>
        /// Gives the engine the host of the config service as its server and initializes it.
        /// A negative result is the engine's error code.
        /// </summary>
        public int Init(string configServerUrl)
        {
            P2PClientManager.SetParam(P2PClientManager.PARAM_SERVER_HOST, new Uri(configServerUrl).Host);
            manager = P2PClientManager.GetInstance();
            return manager.Init();
        }

        /// <summary>
        /// Null before Init.
        /// </summary>
        public P2PClientManager getP2PClientManager()
        {
            return manager;
        }

        public void Destroy()
        {
            if (manager != null)
            {
                manager.Destroy();
                manager = null;
            }
        }
    }
}
