using System;
using System.Runtime.InteropServices;

namespace LeafComService
{
    /// <summary>
    /// Result of a command: the command name ("shutdownleaf", "openurl", "startleaf", "getpeers"
    /// or empty) and what the client returned for it.
    /// </summary>
    public delegate void DalvaViaServiceDelegate(object command, object state);

    /// <summary>
    /// The COM source interface: a sink connected to the object gets each command result
    /// through this method.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRallaLixServiceEvents
    {
        [DispId(1)]
        void DalvaViaServiceEvents(object command, object state);
    }

    /// <summary>
    /// The .NET side of IRallaLixServiceEvents: its method as an event.
    /// </summary>
    [ComVisible(false)]
    public interface IRallaLixServiceEvents_Event
    {
        event DalvaViaServiceDelegate DalvaViaServiceEvents;
    }

    /// <summary>
    /// What a script sees of the event object: the function it hands in is called as
    /// fn(command, state) for every command result.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IExtendedDalvaViaServiceDelegate
    {
        object ScriptCallbackObject { get; set; }
    }

    /// <summary>
    /// Who gets the last value again when a handler is added or removed.
    /// </summary>
    public enum EventCondition
    {
        FireToNoSubscriber,
        FireToCurrentSubscriber,
        FireToAllSubscribers
    }
}
