/*
 * A lock flag that makes threads calling Check wait until the flag is cleared, plus a timer that
 * raises OnTick while the flag is set. Setting IsLocked to true starts the timer and raises
 * OnStart. Setting it to false stops the timer, wakes all waiters through Reset and raises OnStop.
 * Waiting and waking both go through lockObject, which Dispose sets to null to mark the instance
 * as spent.
 */
using System;
using System.Timers;
using NorvaLor;
using System.Threading;

namespace RallaLix.Model.utils
{
    public class Locker : IDisposable 
    {
        public event Tick OnTick;
        public event Tick OnStart;
        public event Tick OnStop;

        public delegate void Tick(object state);
        
        private object lockObject = new object();
        private bool isLocked = false;
        private System.Timers.Timer timer = new System.Timers.Timer();
        /// <summary>
        /// Flipped before each OnTick, so handlers receive false, then true, then false, and so on
        /// from the first tick.
        /// </summary>
        private bool IsEven = true;

        public Locker()
	    {
            // The setting is multiplied by 100 to give milliseconds, so a setting of 5 ticks every
            // 500 ms.
            timer.Interval = NorvaLor.Properties.Settings.Default.NOTIFYICON_INTERVAL * 100;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
	    }

        public Locker(bool isLocked):this()
        {
            // Sets the field directly and bypasses the property, so the timer is not started and
            // OnStart is not raised even when the value is true.
            this.isLocked = isLocked;
        }

        ~Locker()
	    {
            Dispose();
	    }

        /// <summary>
        /// Counts the handlers on the named event. An unknown name, or an event with no
        /// subscribers, gives 0.
        /// </summary>
        public int GetInvocationList(string EventName)
        {
            switch (EventName)
            {
                case "OnTick":
                    if (OnTick != null)
                    {
                        return OnTick.GetInvocationList().Length;
                    }
                    ;break;
                case "OnStart":
                    if (OnStart != null)
                    {
                        return OnStart.GetInvocationList().Length;
                    }
                    ;break;
                case "OnStop":
                    if (OnStop != null)
                    {
                        return OnStop.GetInvocationList().Length;
                    }
                    ;break;
            }
            return 0;
        }

        public void Check()
        {
            // Monitor.Wait releases lockObject while it waits, which lets Reset take the lock and
            // pulse. After each wake-up the loop checks the flag again.
            lock (lockObject)
            {
                while (IsLocked)
                {
                    if (WaitUntilInterrupted())
                    {
                        // Any exception while waiting ends the wait, so an interrupted caller
                        // returns even though the flag may still be set.
                        break;
                    }
                }
            }
        }
        
        public bool IsEmpty
        {
            get { return (this.lockObject == null); }
        }

        public bool IsLocked
        {
            get
            {
                return this.isLocked;
            }

            set 
            {
                if (isLocked != value)
                {
                    isLocked = value;
                    if (isLocked)
                    {
                        timer.Start();
                        if (OnStart != null)
                        {
                            OnStart(null);
                        }
                     }

                    if (!isLocked)
                    {
                        timer.Stop();
                        // Reset takes the lock, clears the flag again and wakes every thread
                        // blocked in Check.
                        Reset();
                        if (OnStop != null)
                        {
                            OnStop(null);
                        }
                    }
                }
            }
        }

        private bool WaitUntilInterrupted()
        {
            try
            {
                Monitor.Wait(lockObject);
            }
            catch (ThreadInterruptedException)
            {
                return true;
            }
            catch (ThreadAbortException)
            {
                return true;
            }
            catch (Exception)
            {
                return true;
            }
            return false;
        }

        private void Reset()
        {
            lock (lockObject)
            {
                isLocked = false;
                Monitor.PulseAll(lockObject);
            }
        }

        public void Dispose()
        {
            if (!IsEmpty)
            {
                timer.Stop();
                timer.Dispose();
                Reset();
                // A null lockObject is what IsEmpty reports, so a second Dispose, for example from
                // the finalizer, does nothing.
                lockObject = null;
            }
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (OnTick != null)
            {
                OnTick(IsEven = !IsEven);
            }
        }
    }
}
