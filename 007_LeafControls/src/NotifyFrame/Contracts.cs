using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLix.Model.Collection;

namespace Leaf.Controls.NotifyFrame
{
    /// <summary>
    /// A panel holding a list of notifications, each known by its marker.
    /// </summary>
    public interface INotifyFrameControl
    {
        bool AddNotification(string marker, string notification);
        void RemodeNotification(string marker);
        void ClearNotifications();
        Image LogoImage { get; set; }
        int ItemsCount { get; }
        event EventHandler<LeafQueueChangedEventArgs> NotifyListChanged;
    }

    /// <summary>
    /// One notification entry of a list.
    /// </summary>
    public interface INotifyItem
    {
        string Notification { get; set; }
        event MouseEventHandler NotifyItemClicked;
        event EventHandler<NotifyItemActivatingEventArgs> NotifyItemActivating;
        event MouseEventHandler NotifyItemActivated;
        event EventHandler<NotifyItemDeactivatingEventArgs> NotifyItemDeactivating;
        event EventHandler NotifyItemDeactivated;
    }

    /// <summary>
    /// The kind of row a notification gets in the list.
    /// </summary>
    public enum NotifyItemType
    {
        /// <summary>
        /// A NotifyItem: the text as a label that underlines on hover and reports clicks.
        /// </summary>
        FlashButton
    }

    /// <summary>
    /// Raised after the list has moved: CurrentItem is the 1-based position of the top row.
    /// </summary>
    public class NotifyListScrolledArgs : EventArgs
    {
        private readonly int currentItem;
        private readonly int itemsCount;

        public NotifyListScrolledArgs(int currentItem, int itemsCount)
        {
            this.currentItem = currentItem;
            this.itemsCount = itemsCount;
        }

        public int CurrentItem
        {
            get { return currentItem; }
        }

        public int ItemsCount
        {
            get { return itemsCount; }
        }
    }
}
