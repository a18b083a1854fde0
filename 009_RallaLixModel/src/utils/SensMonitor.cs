#region Using directives

using System;

using System.Runtime.CompilerServices;
using SensEvents;
using System.Timers;

using RallaLix.Model.Properties;

#endregion

namespace RallaLix.Model.utils 
{
	/// <summary>
	/// 		Monitors physical events (lock, unlock, screen saver, network) and produces
	/// 		CLR events as they occur. The monitor will capture physical events until 
	/// 		the caller deregisters with the public event detach mechanisms. 
	/// 		[SingletonPattern]
	/// </summary>
	public class SensMonitor : IMonitorEvents
	{
		#region Constructors

		// Singleton
		private static IMonitorEvents instance;
		private SensMonitor() : this(Settings.Default.THREAD_SLEEP_5000) {}

		private SensMonitor(int timerInterval)
		{
			timer.Interval = timerInterval;
			timer.Elapsed += new ElapsedEventHandler(timer_Tick);
		}

		/// <summary>
		/// The first call fixes the timer interval for the life of the process. Later calls return
		/// the same instance.
		/// </summary>
		public static IMonitorEvents GetInstance()
		{
			if(instance==null)
				instance = new SensMonitor();
			return instance;
		}
		#endregion

		#region Methods

		/// <summary>
		/// timerInterval is only used when no instance exists yet. Otherwise it is ignored.
		/// </summary>
		public static IMonitorEvents GetInstance(int timerInterval)
		{
			if(instance==null)
				instance = new SensMonitor(timerInterval);
			return instance;
		}
		// Entry point for myClass event does registration
		static MonitorEvent RegisterEvent(MonitorEvent original, MonitorEvent newDel)
		{
			// registerCount counts how many logon event lists are non-empty. Only a list going
			// from empty to non-empty adds to it, so one shared SensLogonInterop serves all four
			// events.
			bool empty = (original == null);
			original += newDel;
			if (empty)
			{
				// A count at or below zero restarts at 1. The sink is created only if none exists.
				if (registerCount <=0)
				{
					if (eventCatcher == null) 
					{
						eventCatcher = new SensLogonInterop(); 
					}
					registerCount = 1;
				}
				else
					registerCount++;
			}
			return original;
		}

		// Entry point for myClass event does deregistration
		static MonitorEvent UnregisterEvent(MonitorEvent original, MonitorEvent oldDel)
		{
			original -= oldDel;
			// The count drops only when this removal leaves the list empty. The COM sink is
			// released when the last logon event loses its last handler.
			if (original == null)
			{
				registerCount--;
				if (registerCount == 0)
				{
					eventCatcher.Dispose();   // calling dispose deregisters from COM sinks.
					eventCatcher = null;
				}
			}
			return original;
		}

		// Entry point for myClass event does registration
		static MonitorEvent RegisterNetworkEvent(MonitorEvent original, MonitorEvent newDel)
		{
			// Same counting as RegisterEvent, with a separate counter and sink for the two network
			// events.
			bool empty = (original == null);
			original += newDel;
			if (empty)
			{
				if (registerNCount <=0)
				{
					if (eventNCatcher == null) 
					{
						eventNCatcher = new SensNetworkInterop(); 
					}
					registerNCount = 1;
				}
				else
					registerNCount++;
			}
			return original;
		}

		// Entry point for myClass event does deregistration
		static MonitorEvent UnregisterNetworkEvent(MonitorEvent original, MonitorEvent oldDel)
		{
			original -= oldDel;
			// The network sink is released only when both network event lists are empty.
			if (original == null)
			{
				registerNCount--;
				if (registerNCount == 0)
				{
					eventNCatcher.Dispose();   // calling dispose deregisters from COM sinks.
					eventNCatcher = null;
				}
			}
			return original;
		}

		/// <summary>
		/// The handlers live in static fields, so the sender is the type rather than an instance.
		/// </summary>
		protected static void OnDisplayLock(string bstrUserName)
		{
			if (displayLock != null)
			{
				displayLock(typeof(SensMonitor), new MonitorEventArgs(bstrUserName));
			}
		}

		protected static void OnDisplayUnlock(string bstrUserName)
		{
			if (displayUnlock != null)
			{
				displayUnlock(typeof(SensMonitor), new MonitorEventArgs(bstrUserName));
			}
		}

		protected static void OnStartScreenSaver(string bstrUserName)
		{
			if (startScreenSaver != null)
			{
				startScreenSaver(typeof(SensMonitor), new MonitorEventArgs(bstrUserName));
			}
		}

		protected static void OnStopScreenSaver(string bstrUserName)
		{
			if (stopScreenSaver != null)
			{
				stopScreenSaver(typeof(SensMonitor), new MonitorEventArgs(bstrUserName));
			}
		}

		protected static void OnConnectionLost(String bstrConnection, uint ulType)
		{
			if (connectionLost != null)
			{
				connectionLost(typeof(SensMonitor), new ConnectionEventArgs(bstrConnection, ulType));
			}
		}

		/// <summary>
		/// lpQOCInfo is not passed on. Subscribers get only the connection name and type.
		/// </summary>
		protected static void OnConnectionMade(String bstrConnection, uint ulType, ref SENS_QOCINFO lpQOCInfo)
		{
			if (connectionMade != null)
			{
				connectionMade(typeof(SensMonitor), new ConnectionEventArgs(bstrConnection, ulType));
			}
		}

		#endregion

		#region Events

		// Register/Deregister using Monitor object
		public event MonitorEvent MonitorLocked
		{
			// The instance accessor writes a static field, so handlers outlive the instance. The
			// first handler on any logon event subscribes to SENS.
			add 
			{
				displayLock = RegisterEvent(displayLock, value);
			}
			remove
			{
				displayLock = UnregisterEvent(displayLock, value);
			}
		}

		public event MonitorEvent MonitorUnlocked
		{
			add 
			{
				displayUnlock = RegisterEvent(displayUnlock, value);
			}
			remove
			{
				displayUnlock = UnregisterEvent(displayUnlock, value);
			}
		}

		public event MonitorEvent ScreenSaverStarted
		{
			add 
			{
				startScreenSaver = RegisterEvent(startScreenSaver, value);
			}
			remove
			{
				startScreenSaver = UnregisterEvent(startScreenSaver, value);
			}
		}

		public event MonitorEvent ScreenSaverStopped
		{
			add 
			{
				stopScreenSaver = RegisterEvent(stopScreenSaver, value);
			}
			remove
			{
				stopScreenSaver = UnregisterEvent(stopScreenSaver, value);
			}
		}

		/// <summary>
		/// Counts against the network sink, not the logon sink.
		/// </summary>
		public event MonitorEvent ConnectionLost
		{
			add 
			{
				connectionLost = RegisterNetworkEvent(connectionLost, value);
			}
			remove
			{
				connectionLost = UnregisterNetworkEvent(connectionLost, value);
			}
		}

		public event MonitorEvent ConnectionMade
		{
			add 
			{
				connectionMade = RegisterNetworkEvent(connectionMade, value);
			}
			remove
			{
				connectionMade = UnregisterNetworkEvent(connectionMade, value);
			}
		}
		#endregion

		/// <summary>
		/// Calling it while the timer runs does nothing. Configuration.Instance may be null here,
		/// so it is checked first.
		/// </summary>
		public void StartTimer()
		{
			if(!timer.Enabled)
			{
				if(Configuration.Instance != null)
					Configuration.Instance.ToConsole("SensMonitor.StartTimer");
				timer.Start();
			}
		}

		public void StopTimer()
		{
			if(timer.Enabled)
			{
				if(Configuration.Instance != null)
					Configuration.Instance.ToConsole("SensMonitor.StopTimer");
				timer.Stop();
			}
		}

		public bool TimerEnabled
		{
			get{return timer.Enabled;}
		}

		#region SENS Interop

		// Listener object that defines SENS COM entry points
		// and forwards SENS calls to the monitor's CLR events.
		class SensLogonInterop : ISensLogon, IDisposable
		{
			// The unique ID that connects use to find the appropriate handler
			private static string SubscriptionViewerID = "{" + typeof(SensLogonInterop).GUID.ToString().ToUpper() + "}";
			private const string SubscriptionViewerName = "RallaLix.Model.SystemEventProvider.SENS.SensLogonInterop";	// the name is what you see in ComponentServices
			private const string SubscriptionViewerDesc = "RallaLix.Model.SystemEventProvider.SENS Event Subscriber for ISensLogon";

			private bool registered;

			#region Constructors

			public SensLogonInterop()
			{
				registered = false;
 				// registered becomes true only after SubscribeToEvents returns. If it throws,
 				// construction fails and nothing will be unsubscribed.
 				EventSystemRegistrar.SubscribeToEvents(SubscriptionViewerDesc, SubscriptionViewerName, SubscriptionViewerID, this, typeof(ISensLogon));		
				registered = true;
			}

			/// <summary>
			/// The finalizer also unsubscribes. Dispose does not suppress finalization, so the
			/// registered flag keeps the second call harmless.
			/// </summary>
			~SensLogonInterop()
			{
				Dispose(false);
			}

			#endregion

			#region Methods

			public void Dispose()
			{
				Dispose(true);
			}
			
			// The member function through which the subclasses and clients of this class
			// ultimately deactivate the base-class constructed object.
			protected void Dispose(bool isExplicit)
			{
				// isExplicit is ignored. Both paths unsubscribe.
				Deactivate();
			}

			// Isolated the event unsubscription mechanism in its own method.
			private void Deactivate()
			{
				// Makes repeated Dispose calls, and a finalizer run after Dispose, do nothing.
				if(registered)
				{
					EventSystemRegistrar.UnsubscribeToEvents(SubscriptionViewerID);
					registered = false;
				}
			}
		
			#endregion
		
			#region Implementation of ISensLogon

			// Handle Events
			public void DisplayLock(string bstrUserName)           
			{
				// Unlike StartTimer, this path uses Configuration.Instance without a null check.
				Configuration.Instance.ToConsole("ISensLogon.DisplayLock");
				SensMonitor.OnDisplayLock(bstrUserName);
			}

			public void DisplayUnlock(string bstrUserName)
			{
				Configuration.Instance.ToConsole("ISensLogon.DisplayUnlock");
				SensMonitor.OnDisplayUnlock(bstrUserName);
			}

			#endregion

			#region ISensLogon Members

			/// <summary>
			/// Logon, Logoff and StartShell are only logged. No CLR event is raised for them.
			/// </summary>
			public void Logoff(string bstrUserName)
			{
				Configuration.Instance.ToConsole("ISensLogon.Logoff");
			}

			public void Logon(string bstrUserName)
			{
				Configuration.Instance.ToConsole("ISensLogon.Logon");
			}

			public void StartScreenSaver(string bstrUserName)
			{
				Configuration.Instance.ToConsole("ISensLogon.StartScreenSaver");
				SensMonitor.OnStartScreenSaver(bstrUserName);
			}

			public void StartShell(string bstrUserName)
			{
				Configuration.Instance.ToConsole("ISensLogon.StartShell");
			}

			public void StopScreenSaver(string bstrUserName)
			{
				Configuration.Instance.ToConsole("ISensLogon.StopScreenSaver");
				SensMonitor.OnStopScreenSaver(bstrUserName);
			}

			#endregion
		}

		// Listener object that defines SENS COM entry points
		// and forwards SENS calls to the monitor's CLR events.
		class SensNetworkInterop : ISensNetwork, IDisposable
		{
			// The unique ID that connects use to find the appropriate handler
			private static string SubscriptionViewerID = "{" + typeof(SensNetworkInterop).GUID.ToString().ToUpper() + "}";
			private const string SubscriptionViewerName = "RallaLix.Model.SystemEventProvider.SENS.SensNetworkInterop";	// the name is what you see in ComponentServices
			private const string SubscriptionViewerDesc = "RallaLix.Model.SystemEventProvider.SENS Event Subscriber for ISensNetwork";

			private bool registered;

			#region Constructors

			public SensNetworkInterop()
			{
				registered = false;
				// The ID passed here is reused to unsubscribe, so both calls use the same type
				// GUID string.
				EventSystemRegistrar.SubscribeToEvents(SubscriptionViewerDesc, SubscriptionViewerName, SubscriptionViewerID, this, typeof(ISensNetwork));		
				registered = true;
			}

			~SensNetworkInterop()
			{
				Dispose(false);
			}

			#endregion

			#region Methods

			public void Dispose()
			{
				Dispose(true);
			}
			
			// The member function through which the subclasses and clients of this class
			// ultimately deactivate the base-class constructed object.
			protected void Dispose(bool isExplicit)
			{
				Deactivate();
			}

			// Isolated the event unsubscription mechanism in its own method.
			private void Deactivate()
			{
				if(registered)
				{
					EventSystemRegistrar.UnsubscribeToEvents(SubscriptionViewerID);
					registered = false;
				}
			}
		
			#endregion
		
			#region Implementation of ISensNetwork

			// Handle Events
			public void ConnectionLost(String bstrConnection, uint ulType)           
			{
				Configuration.Instance.ToConsole("ISensNetwork.ConnectionLost");
				SensMonitor.OnConnectionLost(bstrConnection, ulType);
			}

			public void ConnectionMade(String bstrConnection, uint ulType, ref SENS_QOCINFO lpQOCInfo)
			{
				Configuration.Instance.ToConsole("ISensNetwork.ConnectionMade");
				SensMonitor.OnConnectionMade(bstrConnection, ulType, ref lpQOCInfo);
			}

			#endregion
			#region ISensNetwork Members

			/// <summary>
			/// Only logged; ConnectionMade subscribers are not told about connections without QOC
			/// info.
			/// </summary>
			public void ConnectionMadeNoQOCInfo(String bstrConnection, uint ulType)
			{
				Configuration.Instance.ToConsole("ISensNetwork.ConnectionMadeNoQOCInfo");
			}

			public void DestinationReachable(String bstrDestination, String bstrConnection, uint ulType, ref SENS_QOCINFO lpQOCInfo) 
			{
				Configuration.Instance.ToConsole("ISensNetwork.DestinationReachable");
			}

			public void DestinationReachableNoQOCInfo(String bstrDestination, String bstrConnection, uint ulType) 
			{
				Configuration.Instance.ToConsole("ISensNetwork.DestinationReachableNoQOCInfo");
			}

			#endregion
		}
		#endregion

		#region Timer Handling

		/// <summary>
		/// The sender passed on is the Timer, not the monitor. With no SynchronizingObject, Elapsed
		/// runs on a thread-pool thread.
		/// </summary>
		void timer_Tick(object sender, ElapsedEventArgs e)
		{
			if(tick != null)
				tick(sender, e);
		}

		#endregion

		#region Privates

		// These statics serve as a single connection point to the SENS event sink.
		// They are registered/deregistered from unmanaged SENS COM sinks as long as
		// registration count greater than zero
		private static SensLogonInterop eventCatcher = null;
		private static SensNetworkInterop eventNCatcher = null;
		/// <summary>
		/// One counter per sink. Each counts the non-empty event lists that keep that sink alive.
		/// </summary>
		private static int registerCount = 0;
		private static int registerNCount = 0;

		// Overloaded handlers, registration/deregistration via += or -=
		private static MonitorEvent displayLock;
		private static MonitorEvent displayUnlock;
		private static MonitorEvent logon;
		private static MonitorEvent logoff;
		private static MonitorEvent startScreenSaver;
		private static MonitorEvent stopScreenSaver;

		//Control network events
		private static MonitorEvent connectionLost;
		private static MonitorEvent connectionMade;

		// TIMER Setting
		private int interval = Settings.Default.THREAD_SLEEP_5000;
		// Shut down monitor/detach from event sink
		private MonitorEvent shutdown;
		public event MonitorEvent MonitorShutdown
		{
			// Synchronized instance accessors lock on this instance.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				shutdown+=value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] 
			remove
			{
				shutdown -=value;
			}
		}
		
		// Start mointor service/attach to event sink
		private MonitorEvent monitorOpened;
		public event MonitorEvent MonitorOpened
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				monitorOpened+=value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] 
			remove
			{
				monitorOpened -=value;
			}
		}

		// Timer Event
		private static MonitorEvent tick;
		/// <summary>
		/// Instance accessors over a static field, without the locking used by MonitorShutdown.
		/// </summary>
		public  event MonitorEvent Tick
		{
			add
			{
				tick+=value;
			}
			remove
			{
				tick-=value;
			}
		}

		/// <summary>
		/// The field initializer runs before the constructor body, so the timer exists when its
		/// Interval is set.
		/// </summary>
		private System.Timers.Timer timer = new System.Timers.Timer();
		#endregion
	}

}
