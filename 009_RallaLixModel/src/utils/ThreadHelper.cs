/*
 * Runs a delegate on its own thread and uses a timer as a deadline that aborts that thread. If the
 * timer fires again, it starts a new copy of the application (unless exit was requested) and kills
 * this process. An optional container is told, under a property name, when the thread starts and
 * stops. The thread's finally block disables the timer, notifies the container and disposes the
 * timer, and all public control calls act on the one wrapped thread.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using System.Timers;

using RallaLix.Model.Properties;

namespace RallaLix.Model.utils
{
	/// <summary>
	/// Summary description for ThreadHelper.
	/// </summary>
	public class ThreadHelper
	{
		#region Fields

		private Thread thread_;
		private System.Timers.Timer timer_;
		private IThreadContainer treadcontainer_;
		private string propertyName_ = string.Empty;
		private MethodThread mthThread;
		/// <summary>
		/// Moves from None to Aborting in Abort, and to Aborted when the thread catches the abort;
		/// Abort reads it to choose between aborting the thread and ending the process.
		/// </summary>
		private ThreadAbortState threadAbortedState;
		/// <summary>
		/// Set by DelayedAbort; when true, a later Abort ends the process without starting a new
		/// copy.
		/// </summary>
		private bool exit;
		private bool disposed_;

		#endregion

		#region Constructors

		/// <summary>
		/// The thread is created but not started, and the timer is not running; Start and
		/// DelayedAbort start them.
		/// </summary>
		public ThreadHelper(MethodThread methodTread, double lifeTime)
		{
			mthThread = methodTread;
			InitializeTimer(lifeTime);
			thread_ = new Thread(new ThreadStart(RunThread));
		}

		public ThreadHelper(MethodThread methodTread, double lifeTime, string propertyName, IThreadContainer treadcontainer) : this(methodTread, lifeTime)
		{
			propertyName_ = propertyName;
			treadcontainer_ = treadcontainer;
		}

		private void InitializeTimer(double lifeTime)
		{
			timer_ = new System.Timers.Timer();
			// Goes through LifeTime, so a value outside 1000–1000000 ms is ignored and the timer
			// keeps its default interval.
			this.LifeTime = lifeTime;
			timer_.Elapsed += new System.Timers.ElapsedEventHandler(this.timer_Elapsed);
		}

		#endregion

		#region Run Thread

		/// <summary>
		/// Other exceptions from the delegate are swallowed, so the thread always reaches the
		/// finally block.
		/// </summary>
		private void RunThread()
		{
			try
			{
				mthThread();
			}
			catch (ThreadAbortException)
			{
				threadAbortedState = ThreadAbortState.Aborted;
			}
			catch (Exception)
			{
				//Do Nothing
			}
			finally
			{
				timer_.Enabled = false;

				if(treadcontainer_ != null)
					treadcontainer_.StopedThread(propertyName_, this);
				// Sets disposed_, which makes later DelayedAbort calls return without touching the
				// disposed timer.
				Dispose();
			}
		}	

		protected void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			Abort();
		}
		#endregion

		#region  Public Functions

		public void Start()
		{
			if(treadcontainer_ != null)
				treadcontainer_.StartThread(propertyName_, this);

			thread_.Start();
		}

		public void Suspend()
		{
			thread_.Suspend();
		}

		public void Resume()
		{
			thread_.Resume();
		}
		
		public void Interrupt()
		{
			thread_.Interrupt();
		}

		public void Join()
		{
			thread_.Join();
		}

		/// <summary>
		/// The first call aborts the thread; any later call, with the state Aborting or Aborted,
		/// restarts the app unless exit is set and then ends this process.
		/// </summary>
		public void Abort()
		{
			if(threadAbortedState == ThreadAbortState.None)
			{
				// Set before the abort: the thread may mark itself Aborted before Abort returns.
				threadAbortedState = ThreadAbortState.Aborting;
				thread_.Abort();
				return;
			}
			if(!exit)
				RestartApp(false);
			CloseProcess();
		}

		/// <summary>
		/// Example: with LifeTime 60000 the timer restarts and Abort runs 60 s later; with an
		/// interval of 1000 or less no timer starts.
		/// </summary>
		public void DelayedAbort(bool exit)
		{
			this.exit = exit;

			if (disposed_)
				return;

			timer_.Stop();

			if (timer_.Interval > 1000)
			{
				Configuration.Instance.ToConsole("Waiting for to abort a working thread during 60 secs");
				timer_.Start();
			}
		}

		#endregion

		#region Public properties

		public double LifeTime
		{
			get{return timer_.Interval;}

			set
			{
				if (timer_.Interval != value)
				{
					if (value >= 1000 && value <= 1000000)
					{
						timer_.Interval = value;
					}
				}
			}
		}

		public string Name
		{
			get{return thread_.Name;}
		}

		public System.Threading.ThreadPriority Priority
		{
			get{return thread_.Priority;}
	
			set
			{
				if (thread_.Priority != value)
				{
					thread_.Priority = value;
				}
			}
		}

		public bool IsAlive
		{
			get{return thread_.IsAlive;}
		}

		public bool IsThreadAborted
		{
			get{return threadAbortedState == ThreadAbortState.Aborted;}
		}

		protected void Dispose()
		{
			Configuration.Instance.ToConsole("Stopped working thread.");
			timer_.Stop();
			timer_.Elapsed -= new System.Timers.ElapsedEventHandler(this.timer_Elapsed);
			timer_.Dispose();
			disposed_ = true;
			// Keeps Aborted so IsThreadAborted stays true after cleanup; any other state goes back
			// to None.
			if (threadAbortedState != ThreadAbortState.Aborted)
				threadAbortedState = ThreadAbortState.None;

			treadcontainer_ = null;
		}

		#endregion

		#region Process control/helpers

		/// <summary>
		/// Starts the entry assembly again, passing one of two settings strings as arguments; the
		/// current process keeps running.
		/// </summary>
		public static void RestartApp(bool autologin)
		{
			Process appProcess = new Process();
			ProcessStartInfo appStartInfo;
			appStartInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().
				Location);
			appStartInfo.Arguments = autologin ? Settings.Default.AutoLoginCmd : Settings.Default.NoAutoLoginCmd;
			appProcess.StartInfo = appStartInfo;
			appProcess.Start();
		}

		public static void RestartAppAs()
		{
			Process appProcess = new Process();
			ProcessStartInfo appStartInfo;
			appStartInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().
				Location);
			// The runas verb asks the shell to start the program with elevated rights.
			appStartInfo.Verb = "runas";
			appProcess.StartInfo = appStartInfo;
			appProcess.Start();
		}

		public static void CloseProcess()
		{
			Process.GetCurrentProcess().Close();
			Process.GetCurrentProcess().Kill();
		}
		#endregion
	}
}
