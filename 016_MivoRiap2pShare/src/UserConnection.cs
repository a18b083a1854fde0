/*
 * Keeps one UserConnection per remote host in a static table, each owning a TcpClientExt on port
 * 6887, a background read loop and a queue of outgoing strings. Connections come either from an
 * accepted socket, keyed by remote address, or from an outgoing connect by host name, and both
 * start StreamReceiver on the LeafThreadPool. ReadData gathers CRLF-ended messages, stops the
 * CONNECT timer on a reply command, and passes each message to the ShareManager, whose answer goes
 * back out through SendData. Initilize must supply the manager before any connection exists,
 * because every response and error report goes through it.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Timers;

using Leaf.ThreadPool;

using RallaLix.Model.utils;

namespace MivoRia.p2p.Share
{
    public class UserConnection
    {
        /// <summary>
        /// Codes passed to manager.OnError: 2 for a second connection from an address already in
        /// the table, and 1 for send, read, close or timeout failures.
        /// </summary>
        private const int DUPLICATE_SOCKET_CONN = 2;
        private const int ERROR_SOCKET_CONN = 1;
        /// <summary>
        /// 20000 ms, so a CONNECT without a reply command within 20 seconds is reported through
        /// timeout_Elapsed.
        /// </summary>
        private const Int32 TIMEOUT = 20000;

        public const Int32 PORT_NUMBER = 6887;
        private const Int32 COUNT_BYTE_READ = 256;

        private static ShareManager manager = null;
        /// <summary>
        /// Shared by all instances; accepted sockets are keyed by the remote IP string and outgoing
        /// connections by the host name given to InitilizeConnection.
        /// </summary>
        private static Hashtable connectMap = new Hashtable();
        private TcpClientExt client;

        /// <summary>
        /// Set by Dispose; once true, SendData, VerifyConnection and the timer stop calling
        /// manager.OnError.
        /// </summary>
        private bool IsOffError = false;

        // 읽기 버퍼
        private Byte[] readBuffer = new Byte[COUNT_BYTE_READ];
        // Keeps a character split between two reads until its last byte comes.
        private Decoder readDecoder = Encoding.UTF8.GetDecoder();
        /// <summary>
        /// GetMaxCharCount(256) bounds the characters that one full buffer can decode to, including
        /// any bytes the decoder carried over, so GetChars never overruns this array.
        /// </summary>
        private Char[] readChars = new Char[Encoding.UTF8.GetMaxCharCount(COUNT_BYTE_READ)];

        /// <summary>
        /// Pending outgoing strings; its SyncRoot is the lock that lets only one SendData write to
        /// the stream at a time.
        /// </summary>
        private Queue notifyList = new Queue();

        /// <summary>
        /// Set by the static SendData and passed to every OnError report for this connection.
        /// </summary>
        public String NetworkId = String.Empty;

        private System.Timers.Timer timeout = new System.Timers.Timer();

        private UserConnection()
        {
            // AutoReset is false, so each Start produces at most one Elapsed event.
            this.timeout.AutoReset = false;
            this.timeout.Interval = (double)TIMEOUT;
            this.timeout.Elapsed += new ElapsedEventHandler(timeout_Elapsed);
        }

        private UserConnection(TcpClientExt client)
            : this()
        {
            this.client = client;
            // The read loop starts right away on a pool thread and runs until the connection
            // closes or fails.
            LeafThreadPool.QueueUserWorkItem(new WorkItemCallback(StreamReceiver), null);
        }


        private UserConnection(String hostName)
            : this()
        {
            // Two connect attempts one second apart; if the second fails, its exception leaves the
            // constructor, so InitilizeConnection adds no entry.
            bool isConnected = false;
            try
            {
                client = new TcpClientExt(hostName, PORT_NUMBER);
                isConnected = true;
            }
            catch
            {
                Thread.Sleep(1000);
            }

            if (!isConnected) client = new TcpClientExt(hostName, PORT_NUMBER);

            LeafThreadPool.QueueUserWorkItem(new WorkItemCallback(StreamReceiver), null);
        }


        public static void Initilize(ShareManager Manager)
        {
            manager = Manager;
        }


        public static void InitilizeConnection(Socket client)
        {
            TcpClientExt tclnt = new TcpClientExt(client);
            // For a duplicate address, error 2 is reported and the old connection is closed and
            // removed, and the new one then takes its key.
            if (connectMap.ContainsKey(tclnt.RemoteAddress))
            {
                manager.OnError(tclnt.RemoteAddress, String.Empty, DUPLICATE_SOCKET_CONN);
                Close(tclnt.RemoteAddress);
            }
            connectMap[tclnt.RemoteAddress] = new UserConnection(tclnt);
        }


        public static void InitilizeConnection(String hostName)
        {
            // A null or empty host name throws ArgumentNullException with the parameter name
            // IpAddress.
            if ((hostName == null) || (hostName == String.Empty))
                throw new ArgumentNullException("IpAddress");

            // Any entry already stored under the same host name is replaced without being closed.
            connectMap[hostName] = new UserConnection(hostName);
        }


        private Object StreamReceiver(Object state)
        {
            ReadData();

            return null;
        }


        private Object StreamSender(Object state)
        {
            this.SendData((String)state);

            return null;
        }


        private void SendDataInThread(String Data)
        {
            // The write happens on a pool thread, so the caller does not wait for the lock or the
            // network.
            LeafThreadPool.QueueUserWorkItem(new WorkItemCallback(StreamSender), Data);
        }


        private void SendData(String Data)
        {
            // The queue's SyncRoot is held for the whole method and released on every path, by the
            // early return or by the finally block.
            Monitor.Enter(notifyList.SyncRoot);

            if ((Data != null) && (Data != ""))
            {
                // Data is queued before the connection check, so a message queued while
                // disconnected stays queued until a later call finds the client connected;
                // StartTimer acts only on CONNECT commands.
                notifyList.Enqueue(Data);
                StartTimer(Data);
            }

            if ((client == null) || (client.IsConnected == false))
            {
                Monitor.Exit(notifyList.SyncRoot);
                return;
            }

            try
            {
                // Drains every queued item, each through a fresh StreamWriter on the shared
                // network stream and flushed before the next.
                while (notifyList.Count > 0)
                {
                    StreamWriter sw = new StreamWriter(client.GetStream());
                    sw.Write((String)notifyList.Dequeue());
                    sw.Flush();
                }
            }
            catch (Exception exc)
            {
                Configuration.Instance.ToConsole("UserConnection.SendData Exception: {0}", exc.Message);
                // Error 1 is reported only when this call's own data was a CONNECT command and the
                // connection is not being closed.
                if (manager.CommandEquals("CONNECT", Data) && !IsOffError) manager.OnError(client.RemoteAddress, this.NetworkId, ERROR_SOCKET_CONN);
            }
            finally
            {
                Monitor.PulseAll(notifyList.SyncRoot);
                Monitor.Exit(notifyList.SyncRoot);
            }
        }


        // 서버의 데이터를 읽는 메서드
        private void ReadData()
        {
            try
            {
                

                while (true)
                {
                    if ((client == null) || (client.IsConnected == false)) return;

                    // 읽은 데이터가 담길 스트링 변수
                    String allData = String.Empty;

                    // 총 읽은 바이트 수
                    int count;

                    // 서버에서 올 데이터를 기다림: every message ends with CRLF, so a message
                    // that comes in several segments is read whole.
                    do
                    {
                        // 해당 클라이언트가 연결 상태일 동안만 읽도록 함
                        if ((client == null) || (client.IsConnected == false)) return;

                        // Read blocks until bytes arrive and returns 0 once the peer closes.
                        // Example: if a peer's "HELLO\r\n" arrives as "HEL" then "LO\r\n", the
                        // first pass yields "HEL", which lacks CRLF, so the loop reads again and
                        // ends with the whole line.
                        count = client.GetStream().Read(readBuffer, 0, readBuffer.Length);

                        // 읽은 데이터를 문자열 데이터에 더함
                        allData += new String(readChars, 0, readDecoder.GetChars(readBuffer, 0, count, readChars, 0));

                    } while (count > 0 && (client.GetStream().DataAvailable || !allData.EndsWith("\r\n", StringComparison.Ordinal)));

                    // Data is empty only when the very first Read returned 0, meaning the peer
                    // closed; error 1 is then reported and the loop ends.
                    if (!VerifyConnection(allData)) return;
                    
                    // A CONNECTED, DISCONNECTEDONCONNECT or DISCONNECT reply cancels the 20-second
                    // CONNECT timeout.
                    StopTimer(allData);
                    // An empty answer is not queued, but the call still flushes anything already
                    // waiting in the queue.
                    SendData(this.GetResponseString(allData));
                }
            }
            catch (Exception exc)
            {
                Configuration.Instance.ToConsole("UserConnection.ReadData Exception: {0}", exc.Message);
                // A reset connection is reported as a close is.
                VerifyConnection(String.Empty);
            }          
        }


        private bool VerifyConnection(String data)
        {
            // Any non-empty data counts as a live connection; only empty data leads to an error
            // report.
            if (data != String.Empty)   return true;

            if (!IsOffError) manager.OnError(client.RemoteAddress, this.NetworkId, ERROR_SOCKET_CONN);
            
            return false;
        }


        // 받은 메세지에 대해 적절한 처리 메서드를 호출하여 결과를 문자열로 돌려 받는다.
        private String GetResponseString(String request)
        {
            try
            {
                // Manager exceptions are logged and become an empty answer, so nothing is sent
                // back and the read loop goes on.
                return manager.Response(request);
            }
            catch (Exception exc)
            {
                Configuration.Instance.ToConsole(String.Format("UserConnection.GetResponseString Exception: {0}", exc.Message));
                return String.Empty;
            }
        }


        // 연결을 끊는 메서드
        private void Close()
        {
            try
            {
                // Failures while disposing are only logged, so Close(String) still removes the
                // entry.
                Dispose();                       
            }
            catch (Exception exc)
            {
                Configuration.Instance.ToConsole(String.Format("UserConnection.Close, Exception: {0}", exc.Message));
            }
        }


        public static void Close(String hostname)
        {
            // An unknown host name is ignored.
            if (connectMap.ContainsKey(hostname))
            {
                ((UserConnection)connectMap[hostname]).Close();
                connectMap.Remove(hostname);
            }
        }


        public static void CloseAll()
        {
            // Each connection is closed during enumeration and the table is cleared once
            // afterwards, because removing entries while enumerating a Hashtable throws.
            foreach (DictionaryEntry de in connectMap)
            {
                ((UserConnection)de.Value).Close();
            }
            connectMap.Clear();
        }


        public static Boolean SendData(String hostname, String netId, String Data)
        {
            // Returns false without sending when no connection is stored under the host name.
            if (connectMap.ContainsKey(hostname))
            {
                ((UserConnection)connectMap[hostname]).SendDataInThread(Data);
                ((UserConnection)connectMap[hostname]).NetworkId = netId;
            }

            else return false;

            return true;
        }


        void Dispose()
        {
            // The flag is set first, so the read failure caused by closing the socket below is not
            // reported as an error.
            this.IsOffError = true;
            // Unsent messages are discarded.
            notifyList.Clear();
            client.Dispose();
            timeout.Close();
        }


        void StartTimer(String incomedata)
        {
            Configuration.Instance.ToConsole("UserConnection.StartTimer command is {0}, started time is {1}", incomedata, DateTime.Now.ToString());

            // Only a CONNECT command, as judged by manager.CommandEquals, starts the timeout.
            if(manager.CommandEquals("CONNECT", incomedata))
            {
                this.timeout.Start();
                Configuration.Instance.ToConsole("UserConnection.StartTimer started.");
            }
        }


        void StopTimer(String incomedata)
        {
            Configuration.Instance.ToConsole("UserConnection.StopTimer command is {0}, stopped time is {1}", incomedata, DateTime.Now.ToString());

            // Any one of these three replies stops the timeout.
            if (manager.CommandEquals("CONNECTED", incomedata) ||
                manager.CommandEquals("DISCONNECTEDONCONNECT", incomedata) ||
                manager.CommandEquals("DISCONNECT", incomedata))
            {
                this.timeout.Stop();
                Configuration.Instance.ToConsole("UserConnection.StopTimer stopped.");
            }
        }


        void timeout_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a timer thread about 20 seconds after an unanswered CONNECT and reports
            // error 1 unless the connection has been closed.
            if (!IsOffError )
            {
                Configuration.Instance.ToConsole("UserConnection.TimeOut occured, time is {0}", DateTime.Now.ToString());
                manager.OnError(client.RemoteAddress, this.NetworkId, ERROR_SOCKET_CONN);
            }
        }
    }
}
