using System;

namespace Leaf.ThreadPool
{
    /// <summary>
    /// A work item: takes the state given to QueueUserWorkItem.
    /// </summary>
    public delegate object WorkItemCallback(object state);

    /// <summary>
    /// Runs work items on the process thread pool.
    /// </summary>
    public static class LeafThreadPool
    {
        public static bool QueueUserWorkItem(WorkItemCallback callback, object state)
        {
            return System.Threading.ThreadPool.QueueUserWorkItem(delegate(object s) { callback(s); }, state);
        }
    }
}
