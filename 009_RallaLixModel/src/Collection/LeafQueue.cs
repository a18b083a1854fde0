using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace RallaLix.Model.Collection
{
    /// <summary>
    /// Raised by LeafQueue after every change, with the number of entries left.
    /// </summary>
    public class LeafQueueChangedEventArgs : EventArgs
    {
        private readonly int itemsCount;

        public LeafQueueChangedEventArgs(int itemsCount)
        {
            this.itemsCount = itemsCount;
        }

        public int ItemsCount
        {
            get { return itemsCount; }
        }
    }

    /// <summary>
    /// A first-in first-out list of entries, each a marker (key) with its value, that tells
    /// QueueChanged after each change. Built with allowDuplicates false, a marker already queued
    /// is refused.
    /// </summary>
    public class LeafQueue<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        protected List<KeyValuePair<K, V>> items = new List<KeyValuePair<K, V>>();
        protected bool allowDuplicates;

        public event EventHandler<LeafQueueChangedEventArgs> QueueChanged;

        public LeafQueue(bool allowDuplicates)
        {
            this.allowDuplicates = allowDuplicates;
        }

        /// <summary>
        /// Adds the entry at the end. Returns false, changing nothing, when the marker is already
        /// queued and duplicates are not allowed.
        /// </summary>
        public bool Enqueue(K marker, V value)
        {
            if (!allowDuplicates && Contains(marker))
                return false;
            items.Add(new KeyValuePair<K, V>(marker, value));
            OnQueueChanged();
            return true;
        }

        /// <summary>
        /// Removes every entry with the marker. Returns false when there was none.
        /// </summary>
        public bool Remove(K marker)
        {
            int removed = items.RemoveAll(delegate(KeyValuePair<K, V> item) { return EqualityComparer<K>.Default.Equals(item.Key, marker); });
            if (removed > 0)
                OnQueueChanged();
            return removed > 0;
        }

        public void Clear()
        {
            items.Clear();
            OnQueueChanged();
        }

        public bool Contains(K marker)
        {
            return items.Exists(delegate(KeyValuePair<K, V> item) { return EqualityComparer<K>.Default.Equals(item.Key, marker); });
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsEmpty
        {
            get { return items.Count == 0; }
        }

        /// <summary>
        /// The markers in queue order, separated by ", ".
        /// </summary>
        public string ToStringMarkers()
        {
            List<string> markers = new List<string>();
            foreach (KeyValuePair<K, V> item in items)
                markers.Add(Convert.ToString(item.Key));
            return string.Join(", ", markers.ToArray());
        }

        /// <summary>
        /// One "marker: value" line per entry, in queue order.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<K, V> item in items)
                text.AppendFormat("{0}: {1}", item.Key, item.Value).AppendLine();
            return text.ToString();
        }

        protected void OnQueueChanged()
        {
            if (QueueChanged != null)
                QueueChanged(this, new LeafQueueChangedEventArgs(items.Count));
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
