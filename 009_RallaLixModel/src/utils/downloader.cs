/*
 * Fetches a text resource over HTTP as a string, through a proxy chosen at construction; the
 * default constructor uses no proxy. Failures are logged through Configuration and returned as an
 * empty string.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Text;

using NorvaLor; // to get current version

namespace RallaLix.Model.utils
{
    /// <summary>
    /// Summary description for Downloader.
    /// </summary>
    public class Downloader
    {
        #region Private Data
        private IWebProxy proxy = null;
        #endregion

        #region Constructor - Destructor
        public Downloader()
        {
            this.proxy = GlobalProxySelection.GetEmptyWebProxy();
        }
        public Downloader(string uriproxy, int portproxy)
        {
            this.proxy = new WebProxy(uriproxy, portproxy);
        }
        public Downloader(IWebProxy proxy)
        {
            this.proxy = proxy;
        }

        ~Downloader()
        {
        }
        #endregion

        #region Public Methods

        public string Download(string uri)
        {
            try
            {
                if(!uri.StartsWith("http://") && !uri.StartsWith("https://"))
                    uri = "http://" +uri;

                WebRequest req = WebRequest.Create(uri);
                // The timeout is in milliseconds, so requests give up after 15 seconds.
                req.Timeout = 15000;
                req.Proxy = this.proxy;
                ((HttpWebRequest)req).UserAgent = String.Format("DalvaVia Remote <{0}>/win", Configuration.Instance.LeafRegistry.CurrentVersion);
                using(WebResponse resp = req.GetResponse())
                {
                    // Decodes the response as UTF-8 unless a byte-order mark names another
                    // encoding.
                    StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8, true);
                    return sr.ReadToEnd();
                }
            }
            catch(Exception ex)
            {
                // Callers such as LoadVersion must treat an empty result as failure.
                Configuration.Instance.ToConsole("Downloader.Download threw exception - {0}", ex.Message);
                return String.Empty;
            }
        }

        #endregion
    }
}
