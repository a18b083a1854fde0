using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RallaLix.Model.Collection;

namespace Leaf.Controls.NotifyFrame
{
    /// <summary>
    /// The notification list: a LeafQueue of markers and texts shown as NotifyItem rows in a
    /// NotifyList. The rows are shown from the current item down. After every change of the list
    /// the current item is the newest one, so the newest notification is on top and the older
    /// ones are reached by scrolling up.
    /// </summary>
    public class NotifyListFrame : UserControl
    {
        protected LeafQueue<string, string> queue = new LeafQueue<string, string>(false);
        protected Dictionary<string, NotifyItem> rows = new Dictionary<string, NotifyItem>();
        protected NotifyList notifyList;
        /// <summary>
        /// 0-based index of the top row shown.
        /// </summary>
        protected int currentItem;

        public event EventHandler<NotifyListScrolledArgs> Scrolled;
        public event MouseEventHandler NotifyItemClicked;
        public event MouseEventHandler NotifyItemActivated;
        public event EventHandler NotifyItemDeactivated;
        public event EventHandler<NotifyItemActivatingEventArgs> NotifyItemActivating;
        public event EventHandler<NotifyItemDeactivatingEventArgs> NotifyItemDeactivating;
        public event EventHandler<LeafQueueChangedEventArgs> NotifyListChanged;

        public NotifyListFrame()
        {
            this.SuspendLayout();
            this.notifyList = new NotifyList();
            this.notifyList.ColumnCount = 1;
            this.notifyList.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            this.notifyList.Dock = DockStyle.Fill;
            this.notifyList.Margin = new Padding(0);
            this.Controls.Add(this.notifyList);
            this.ResumeLayout(false);
            this.queue.QueueChanged += new EventHandler<LeafQueueChangedEventArgs>(queue_QueueChanged);
        }

        public int ItemsCount
        {
            get { return queue.Count; }
        }

        /// <summary>
        /// Adds a notification. Returns false when the marker is already in the list.
        /// </summary>
        public bool AddItem(string marker, string notification, NotifyItemType type)
        {
            return queue.Enqueue(marker, notification);
        }

        public void RemoveItem(string marker)
        {
            queue.Remove(marker);
        }

        public void Clear()
        {
            queue.Clear();
        }

        public void ScrollUp()
        {
            if (currentItem > 0)
            {
                currentItem--;
                ShowRows();
                OnScrolled();
            }
        }

        public void ScrollDown()
        {
            if (currentItem < queue.Count - 1)
            {
                currentItem++;
                ShowRows();
                OnScrolled();
            }
        }

        protected void queue_QueueChanged(object sender, LeafQueueChangedEventArgs e)
        {
            currentItem = Math.Max(queue.Count - 1, 0);
            ShowRows();
            if (NotifyListChanged != null)
                NotifyListChanged(this, e);
        }

        /// <summary>
        /// Brings the rows in line with the queue (a row per entry, rows of removed entries
        /// disposed) and lays out those from the current item on.
        /// </summary>
        protected void ShowRows()
        {
            Dictionary<string, NotifyItem> kept = new Dictionary<string, NotifyItem>();
            notifyList.SuspendLayout();
            notifyList.Controls.Clear();
            int index = 0;
            foreach (KeyValuePair<string, string> entry in queue)
            {
                NotifyItem row;
                if (rows.TryGetValue(entry.Key, out row))
                    rows.Remove(entry.Key);
                else
                    row = CreateRow(entry.Key, entry.Value);
                kept[entry.Key] = row;
                if (index++ >= currentItem)
                    notifyList.Controls.Add(row);
            }
            foreach (NotifyItem gone in rows.Values)
                gone.Dispose();
            rows = kept;
            notifyList.ResumeLayout();
        }

        protected NotifyItem CreateRow(string marker, string notification)
        {
            NotifyItem row = new NotifyItem();
            row.Tag = marker;
            row.Notification = notification;
            row.NotifyItemClicked += new MouseEventHandler(row_NotifyItemClicked);
            row.NotifyItemActivated += new MouseEventHandler(row_NotifyItemActivated);
            row.NotifyItemDeactivated += new EventHandler(row_NotifyItemDeactivated);
            row.NotifyItemActivating += new EventHandler<NotifyItemActivatingEventArgs>(row_NotifyItemActivating);
            row.NotifyItemDeactivating += new EventHandler<NotifyItemDeactivatingEventArgs>(row_NotifyItemDeactivating);
            return row;
        }

        protected void OnScrolled()
        {
            if (Scrolled != null)
                Scrolled(this, new NotifyListScrolledArgs(currentItem + 1, queue.Count));
        }

        protected void row_NotifyItemClicked(object sender, MouseEventArgs e)
        {
            if (NotifyItemClicked != null) NotifyItemClicked(sender, e);
        }

        protected void row_NotifyItemActivated(object sender, MouseEventArgs e)
        {
            if (NotifyItemActivated != null) NotifyItemActivated(sender, e);
        }

        protected void row_NotifyItemDeactivated(object sender, EventArgs e)
        {
            if (NotifyItemDeactivated != null) NotifyItemDeactivated(sender, e);
        }

        protected void row_NotifyItemActivating(object sender, NotifyItemActivatingEventArgs e)
        {
            if (NotifyItemActivating != null) NotifyItemActivating(sender, e);
        }

        protected void row_NotifyItemDeactivating(object sender, NotifyItemDeactivatingEventArgs e)
        {
            if (NotifyItemDeactivating != null) NotifyItemDeactivating(sender, e);
        }
    }
}
