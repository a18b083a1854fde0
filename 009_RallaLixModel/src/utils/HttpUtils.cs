using System.Net;

namespace RallaLix.Model.utils
{
    public static class HttpUtils
    {
        /// <summary>
        /// True when the server at url answers a GET (whatever its status) within 15 s through the
        /// proxy; false when it can't be reached.
        /// </summary>
        public static bool VerifyConnection(string url, IWebProxy proxy)
        {
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 15000;
                request.Proxy = proxy;
                using (request.GetResponse())
                    return true;
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                    return false;
                ex.Response.Close();
                return true;
            }
        }
    }
}
