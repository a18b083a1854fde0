// Stand-in for the COM+ Event System registrar (the EventSystem.EventSubscription COM objects of
// Windows) through which SensMonitor subscribes to SENS events. This machine has no COM+ Event
// System and no SENS, so a subscription is accepted and no event is ever delivered.
namespace RallaLix.Model.utils
{
    public static class EventSystemRegistrar
    {
        public static void SubscribeToEvents(string description, string subscriptionName, string subscriptionId, object subscriber, System.Type eventInterface)
        {
        }

        public static void UnsubscribeToEvents(string subscriptionId)
        {
        }
    }
}
