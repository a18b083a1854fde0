/*
 * Keeps a multicast list of DalvaViaServiceDelegate handlers for a COM-visible service object. It
 * remembers the last command and state that were fired so they can be replayed to subscribers, and
 * it forwards every fired event to a script callback object when one is set. Handlers subscribe
 * through the event accessors, the + and - operators, or AddEventHandler and RemoveEventHandler,
 * whose EventCondition argument decides whether nothing, only the given handler, or every
 * subscriber is fired during the change. TriggerEvent records the command and state, then calls a
 * snapshot of the subscribers outside the lock. All instances share one static lock that guards
 * the handler list and the remembered values.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.EnterpriseServices;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Permissions;
namespace LeafComService
{
    /// <summary>
    /// The internal implementation of the main service object. Everything about the object
    /// can be defined  without regard to the COM interop attributes with the  exception shown below
    /// in the comments.
    /// It is placed in a separate and distinct file so that it can be easily evolved without regarding to the 
    /// foreign ABI/GUID conventions of COM
    /// </summary>
    [Guid("DD8F393F-3989-4297-A5B3-2688BA12715C")] //  we can't leak the .NET HashCode as the GUID for the COM object
    // Expose this object to COM
    [ComVisible(true)]
    #region .NET only Attributes
    // Allow the ActiveXObject to accept our events, since the do ActiveXObject probably does not provide much in the
    // way of an IDispatch
    [ComSourceInterfaces(typeof(IRallaLixServiceEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    #endregion
    public class ExtendedDalvaViaServiceDelegate : ContextBoundObject, IExtendedDalvaViaServiceDelegate, IRallaLixServiceEvents_Event
    {
        /// <summary>
        /// Because it is static, this one lock serializes handler and replay-value updates across
        /// every instance, not just this one.
        /// </summary>
        private static Object eventLock = new Object();
#pragma warning disable 67
        public event DalvaViaServiceDelegate DalvaViaServiceEvents
        {
            add
            {
                // Subscribing through the event never fires anything, because FireToNoSubscriber
                // matches no case in the switch of the four-argument overloads.
                this.AddEventHandler(value, EventCondition.FireToNoSubscriber);
            }
            remove
            {
                this.RemoveEventHandler(value, EventCondition.FireToNoSubscriber);
            }
        }
#pragma warning restore 67
        private Object activeXCallbackObject;
        private DalvaViaServiceDelegate srvDelegate;
        private Object command;
        /// <summary>
        /// command and lastData hold the arguments of the most recent TriggerEvent call, and the
        /// two-argument Add and RemoveEventHandler overloads replay them.
        /// </summary>
        private Object lastData;

        public ExtendedDalvaViaServiceDelegate()
        {
            srvDelegate = null;
            lastData = null;
            command = null;
        }

        /// <summary>
        /// Copies the handler list and the remembered command and state, but not the script
        /// callback object, which stays null in the copy; a null source gives an empty object.
        /// </summary>
        public ExtendedDalvaViaServiceDelegate(ExtendedDalvaViaServiceDelegate other)
        {
            if (other != null)
            {
                this.srvDelegate = other.srvDelegate;
                this.lastData = other.lastData;
                this.command = other.command;
            }
            else
            {
                srvDelegate = null;
                lastData = null;
                command = null;
            }
        }


        /// <summary>
        /// Returns a new object rather than changing del, so del keeps its own subscribers; because
        /// delegates are immutable, adding to the copy builds a new list.
        /// </summary>
        public static ExtendedDalvaViaServiceDelegate operator +(ExtendedDalvaViaServiceDelegate del, DalvaViaServiceDelegate handler)
        {
            ExtendedDalvaViaServiceDelegate retVal = new ExtendedDalvaViaServiceDelegate(del);
            retVal.AddEventHandler(handler, EventCondition.FireToNoSubscriber);
            return retVal;
        }

        /// <summary>
        /// Uses the same copy-then-change pattern as +; a handler that is not in the list leaves
        /// the copy's list as it was.
        /// </summary>
        public static ExtendedDalvaViaServiceDelegate operator -(ExtendedDalvaViaServiceDelegate del, DalvaViaServiceDelegate handler)
        {
            ExtendedDalvaViaServiceDelegate retVal = new ExtendedDalvaViaServiceDelegate(del);
            retVal.RemoveEventHandler(handler, EventCondition.FireToNoSubscriber);
            return retVal;
        }

        public void AddEventHandler(DalvaViaServiceDelegate handler, EventCondition condition)
        {
            Object theData = null;
            Object theCommand = null;
            // The remembered values are read together under the lock, so command and state come
            // from the same TriggerEvent call.
            lock (eventLock)
            {
                theData = this.lastData;
                theCommand = this.command;
            }
            this.AddEventHandler(handler, condition, theCommand, theData);
        }

        public void RemoveEventHandler(DalvaViaServiceDelegate handler, EventCondition condition)
        {
            Object theData = null;
            Object theCommand = null;
            lock (eventLock)
            {
                theData = this.lastData;
                theCommand = this.command;
            }
            this.RemoveEventHandler(handler, condition, theCommand, theData);
        }

        /// <summary>
        /// Adds handler, then fires according to condition: FireToCurrentSubscriber calls only
        /// handler, FireToAllSubscribers calls every subscriber including handler and stores the
        /// values as the new replay values, and any other condition fires nothing. Adding the same
        /// handler twice subscribes it twice.
        /// </summary>
        public void AddEventHandler(DalvaViaServiceDelegate handler, EventCondition condition, Object command, Object valueToFire)
        {
            lock (eventLock)
            {
                if (this.srvDelegate != null)
                {
                    this.srvDelegate += handler;
                }
                else
                {
                    this.srvDelegate = handler;
                }
            }
            // Firing happens after the lock is released, so no handler runs while eventLock is
            // held.
            switch (condition)
            {
                case EventCondition.FireToCurrentSubscriber:
                    {
                        handler(command, valueToFire);
                    }
                    break;
                case EventCondition.FireToAllSubscribers:
                    {
                        TriggerEvent(command, valueToFire);
                    }
                    break;
            }

        }

        /// <summary>
        /// Fires before removing, so with FireToAllSubscribers the departing handler still receives
        /// this final call along with the others.
        /// </summary>
        public void RemoveEventHandler(DalvaViaServiceDelegate handler, EventCondition condition, Object command, Object valueToFire)
        {
            switch (condition)
            {
                case EventCondition.FireToCurrentSubscriber:
                    {
                        handler(command, valueToFire);
                    }
                    break;
                case EventCondition.FireToAllSubscribers:
                    {
                        TriggerEvent(command, valueToFire);
                    }
                    break;
            }
            lock (eventLock)
            {
                if (this.srvDelegate != null)
                {
                    // Removes only the last occurrence of handler; the list becomes null when its
                    // final handler is removed.
                    this.srvDelegate -= handler;
                }
            }


        }

        /// <summary>
        /// A non-null value subscribes TriggerScriptCallback and null unsubscribes it; setting a
        /// non-null value again keeps a single subscription.
        /// </summary>
        public Object ScriptCallbackObject
        {
            get { return this.activeXCallbackObject; }
            set
            {
                this.activeXCallbackObject = value;

                if (this.activeXCallbackObject != null)
                {
                    this.RemoveEventHandler(this.TriggerScriptCallback, EventCondition.FireToNoSubscriber);
                    this.AddEventHandler(this.TriggerScriptCallback, EventCondition.FireToNoSubscriber);
                }
                else
                {
                    this.RemoveEventHandler(this.TriggerScriptCallback, EventCondition.FireToNoSubscriber);
                }
            }

        }

        /// <summary>
        /// For example, after TriggerEvent("open", 5), a later AddEventHandler(h,
        /// FireToCurrentSubscriber) calls h("open", 5).
        /// </summary>
        public void TriggerEvent(Object command, Object state)
        {
            DalvaViaServiceDelegate del = null;
            lock (eventLock)
            {
                del = this.srvDelegate;
                // The command and state are both kept for later replays.
                this.command = command;
                this.lastData = state;
            }
            // The snapshot is invoked outside the lock, so handlers added or removed during the
            // call do not change who receives this event.
            if (del != null)
            {
                del(command, state);
            }
        }

        /// <summary>
        /// Subscribed through ScriptCallbackObject, this method forwards each fired event to the
        /// script object.
        /// </summary>
        private void TriggerScriptCallback(Object command, Object state)
        {
            if (this.activeXCallbackObject == null)
            {
                return;
            }
            Object theObject = null;
            lock (eventLock)
            {
                theObject = this.activeXCallbackObject;
            }
            // Checked again after the read under the lock, since the field may have been cleared
            // between the two reads.
            if (theObject == null)
            {
                return;
            }
            Type theType = theObject.GetType();

            try
            {
                // An empty member name with InvokeMethod calls the object's default member,
                // passing command and state as its two arguments.
                theType.InvokeMember("", BindingFlags.InvokeMethod, null, theObject, new Object[] { command, state });
            }
            catch (Exception)
            {
                // Any failure drops the script object and unsubscribes this method, so later
                // events skip it; because the exception is caught here, the other subscribers of
                // the current call still run.
                this.activeXCallbackObject = null;
                this.RemoveEventHandler(this.TriggerScriptCallback, EventCondition.FireToNoSubscriber);
            }
        }

        #region IExtendedDalvaViaServiceDelegate Members

        // Prevent this object from being collected but by owner context running out in the
        // wash.
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting lifetime never expires; the Infrastructure
            // permission demand applies to callers of this method.
            return null;
        }



        #endregion


    }
}
