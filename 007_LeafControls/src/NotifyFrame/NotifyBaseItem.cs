/*
 * A base user control for a single notification entry. It keeps the notification text in a
 * protected field that derived classes can read directly. It declares the item's click and hover
 * events as virtual without raising them, using the same argument types as AutoEllipsisLabel's
 * hover events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Leaf.Controls.NotifyFrame
{
    #region NotifyBaseItem
    public class NotifyBaseItem : UserControl, INotifyItem
    {
        #region ctors
        public NotifyBaseItem()
            : base()
        {
            InitializeComponent();
        }
        #endregion // ctors

        #region INotifyItem Members

        /// <summary>
        /// The field starts as an empty string, so a read before any set returns "" rather than
        /// null.
        /// </summary>
        virtual public string Notification
        {
            get { return this.notification; }
            set { this.notification = value; }
        }

        /// <summary>
        /// Nothing in this class raises these events; they use the cancellable args whose Cansel
        /// flag lets a handler block a hover change.
        /// </summary>
        virtual public event MouseEventHandler NotifyItemClicked;

        virtual public event EventHandler<NotifyItemActivatingEventArgs> 
            NotifyItemActivating;

        public virtual event MouseEventHandler NotifyItemActivated;

        public virtual event EventHandler<NotifyItemDeactivatingEventArgs>
            NotifyItemDeactivating;

        public virtual event EventHandler NotifyItemDeactivated;

        #endregion
        #region fields
        /// <summary>
        /// Protected, so derived items can read or set the text without going through the virtual
        /// property.
        /// </summary>
        protected string notification = string.Empty;
        #endregion // fields

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NotfyBaseItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "NotfyBaseItem";
            this.Size = new System.Drawing.Size(216, 47);
            this.ResumeLayout(false);
        }

        #endregion // Windows Form Designer generated code

        }
    #endregion // NotifyBaseItem
}
