using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

using RallaLix.Model;
using RallaLix.Model.utils;

namespace MivoRia.p2p.Share
{
	/// <summary>
	/// ShareServer thread.
	/// </summary>
	internal class ServerThread
	{
		/// <summary>
		/// The events are for stopping and stopped events.
		/// </summary>		
		private ManualResetEvent stopEvent;
		/// <summary>
		/// Both events belong to the caller. This thread only waits on stopEvent and sets
		/// stoppedEvent.
		/// </summary>
		private ManualResetEvent stoppedEvent;

		/// <summary>
		/// The Server thread object.
		/// </summary>
		private Thread thread;

		/// <summary>
		/// The Delegate object to call when status of the threads  changes
		/// </summary>
		private Delegate callback;

		/// <summary>
		/// The Constructor of the ServerThread class.
		/// </summary>
		/// <param name="stopEvent">The ManualResetEvent for Stop signal.</param>
		/// <param name="stoppedEvent">The ManualResetEvent for Stopped signal.</param>
		/// <param name="callback">The delegate to call when the status changes.</param>
        public ServerThread(ManualResetEvent stopEvent, ManualResetEvent stoppedEvent, Delegate callback)
		{					
			this.stopEvent    = stopEvent;
			this.stoppedEvent = stoppedEvent;
			this.callback     = callback;

			// The listener starts as soon as the object is built. It is a background thread, so it
			// does not keep the process alive on exit.
			thread = new Thread(new ThreadStart(StartListener));
			thread.IsBackground = true;
			thread.Start();
		}

		public bool IsAlive
		{
			get { return thread.IsAlive; }
		}

		/// <summary>
		/// The function to listen to the incomming connections.
		/// </summary>
		private void StartListener()
		{
			TcpListener  server = null;
			try
			{
				// Creates a tcp listener with the server port.
				IPAddress localAddr = IPAddress.Any;
				// Listens on every local interface at a fixed port, and Start throws if that port
				// is already in use.
				server = new TcpListener(localAddr, 6887);

				// Starts the server.
				server.Start();
				Configuration.Instance.ToConsole(string.Format("Started of the server on port {0}.", 6887));
                // The callback is called on the listener thread with a status and a message: 1
                // when started, 0 when stopped and -1 with the exception text on failure.
                if (this.callback != null)
                    this.callback.DynamicInvoke(new object[] { 1, "" });

				// Receive incomming connection.
				while(true)
				{

					// check for the pending requests.
					if(server.Pending())
					{
						// Pending is checked first so that AcceptSocket does not block and the
						// stop event is still polled between connections.
						Configuration.Instance.ToConsole(string.Format("Pending of the server on port {0}.", 6887));						
						// Initilize the user connection.
						UserConnection.InitilizeConnection(server.AcceptSocket());
					}

					// check for the stop signal.
                    if (stopEvent.WaitOne(0, true))
					{
						// The listener is stopped before stoppedEvent is set, so a waiter sees the
						// port already released.
						server.Stop();
						Configuration.Instance.ToConsole(string.Format("Stoped the server on port {0}.", 6887));
						stoppedEvent.Set();
                        if (this.callback != null)
                            this.callback.DynamicInvoke(new object[] { 0, "" });
						break;
					}

					// Allow threads to operate.
					Thread.Sleep(10);
				}								
			}
			catch(Exception ex)
			{
				Configuration.Instance.ToConsole(string.Format("The server threw a exception {0}.", ex.Message));
				// If construction failed, server is still null here and this call throws a
				// NullReferenceException out of the catch block.
				server.Stop();
                if (this.callback != null)
                    this.callback.DynamicInvoke(new object[] { -1, ex.Message });
			}
			finally
			{
				// close the listener.
				CloseListener(server);
			}			
		}

		/// <summary>
		/// Close the connection.
		/// </summary>
		private void CloseListener(TcpListener server)
		{
			try
			{
				// close the stream
				if(server!=null)
				{					
					// Closing the underlying socket again after Stop is allowed; the empty catch
					// swallows any error from this extra close.
					server.Server.Close();
				}
            }
            catch
			{				
			}
		}
	}
}
