/*
 * Extends TcpClient with constructors that wrap an accepted Socket or connect with a receive
 * timeout, plus read-only access to endpoint addresses and the local port. Its Dispose closes the
 * stream and the client, logs any failure, and in its finally block ends with the base
 * Dispose(true).
 */
using System;
using System.Net;
using System.Net.Sockets;

using RallaLix.Model.utils;

namespace MivoRia.p2p.Share
{
    public class TcpClientExt : TcpClient, IDisposable
    {
        public TcpClientExt() : base() { }
        /// <summary>
        /// Used for sockets taken from a listener; the given socket replaces Client, so the
        /// endpoint properties below describe that socket.
        /// </summary>
        public TcpClientExt(Socket client) { Client = client; }        
        public TcpClientExt(AddressFamily family, String hostname, Int32 port, Int32 timeout)
            : base(family)
        {
            // The timeout is in milliseconds and is set before Connect, so it bounds later
            // blocking reads, not the connect itself.
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, timeout);
            this.Connect(hostname, port);
        }
        public TcpClientExt(IPEndPoint localEP) : base(localEP) { }
        public TcpClientExt(String hostname, Int32 port) : base(hostname, port) { }


        public String RemoteAddress
        {
            get
            {
                // Only the IP address is returned and the port is dropped; UserConnection keys its
                // connection table by this string.
                String ipAddress = ((IPEndPoint)this.Client.RemoteEndPoint).Address.ToString();

                return ipAddress;
            }
        }


        public String LocalAddress
        {
            get
            {
                String ipAddress = ((IPEndPoint)this.Client.LocalEndPoint).Address.ToString();

                return ipAddress;
            }
        }


        public Int32 Port
        {
            get
            {
                // This is the local endpoint's port, not the remote peer's.
                Int32 Port = ((IPEndPoint)this.Client.LocalEndPoint).Port;

                return Port;
            }
        }


        public Boolean IsConnected
        {
            get
            {
                // Socket.Connected reflects the state as of the last I/O operation, so a peer that
                // has gone away can still read as connected until a read or write fails.
                return Client.Connected;
            }
        }


        public void SetClient(Socket client)
        {
            Client = client;
        }


        // 연결을 끊는 메서드
        public new void Dispose()
        {
            // GetStream throws on a client that is not connected, which skips Close and goes
            // straight to logging, while the finally block still runs Dispose(true).
            try
            {
                this.GetStream().Close();
                this.Close();
            }
            catch (Exception exc)
            {
                Configuration.Instance.ToConsole(String.Format("TcpClientExt.Dispose, Exception: {0}", exc.Message));
            }
            finally
            {                
                Dispose(true);
            }
        }
    }
}
