/*
 * A base user control for notification frames. Every method and property of the
 * INotifyFrameControl region throws until a derived class overrides it, so on this class as
 * written only the NotifyListChanged event can be used without an exception. The designer setup
 * gives it a 281 by 128 default size with font-based scaling.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLix.Model.Collection;

namespace Leaf.Controls.NotifyFrame
{
    #region NotifyBaseFrameControl
    public class NotifyBaseFrameControl : UserControl, INotifyFrameControl
    {
        #region ctors
        public NotifyBaseFrameControl()
            : base()
        {
            InitializeComponent();
        }
        #endregion // ctors

        #region INotifyFrameControl Members

        /// <summary>
        /// Calling this base version throws; a derived frame must override it to store the
        /// notification under its marker.
        /// </summary>
        virtual public bool AddNotification(string marker, string notification)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        virtual public void RemodeNotification(string marker)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        virtual public void ClearNotifications()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Both accessors throw, so even reading LogoImage fails unless overridden.
        /// </summary>
        virtual public Image LogoImage
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Reading the count throws here, so a caller cannot rely on ItemsCount without an
        /// override.
        /// </summary>
        virtual public int ItemsCount
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// The event is declared virtual so derived frames can override it; nothing in this class
        /// raises it.
        /// </summary>
        virtual public event EventHandler<LeafQueueChangedEventArgs> NotifyListChanged;

        #endregion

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
            // NotifyBaseFrameControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "NotifyBaseFrameControl";
            this.Size = new System.Drawing.Size(281, 128);
            this.ResumeLayout(false);
        }

        #endregion // Windows Form Designer generated code

    }
    #endregion // NotifyBaseFrameControl
}
