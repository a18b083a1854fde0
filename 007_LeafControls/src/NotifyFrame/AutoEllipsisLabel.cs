/*
 * A label that highlights on hover: mouse movement makes it underlined, hot-track coloured and
 * shows a hand cursor, and leaving restores the regular look. Each change is preceded by a
 * cancellable "-ing" event and followed by an "-ed" event, which fires whether or not the change
 * was cancelled. A handler sets Cansel on the "-ing" args to keep the current look. Mix blends two
 * colours for derived classes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Leaf.Controls.Utils;

namespace Leaf.Controls.NotifyFrame
{
    #region class AutoEllipsisLabel
    public class AutoEllipsisLabel : OptimizedLabel
    {
        #region ctors
        public AutoEllipsisLabel()
            : base()
        {
            InitializeComponent();
        }
        #endregion // ctors

        #region overrides methods
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        protected override void OnMouseMove(MouseEventArgs mea)
        {
            // The args wrap the mouse data so handlers see button and position and can cancel the
            // highlight.
            NotifyItemActivatingEventArgs args = new NotifyItemActivatingEventArgs(mea);
            if (NotifyItemActivating != null)
                NotifyItemActivating(this, args);
            base.OnMouseMove(mea);
            if (!args.Cansel)
            {
                // A new Font is built on every move, keeping family and size but replacing any
                // other style with underline alone.
                this.Font = new Font(this.Font.FontFamily, this.Font.Size,
                    FontStyle.Underline);
                this.ForeColor = System.Drawing.SystemColors.HotTrack;
                this.Cursor = System.Windows.Forms.Cursors.Hand;
            }
            if (NotifyItemActivated != null)
                NotifyItemActivated(this, mea);
            // Invalidate followed by Update forces an immediate synchronous repaint.
            this.Invalidate(); this.Update();
        }
        protected override void OnMouseLeave(EventArgs ea)
        {
            NotifyItemDeactivatingEventArgs args = new NotifyItemDeactivatingEventArgs();
            if (NotifyItemDeactivating != null)
                NotifyItemDeactivating(this, args);
            base.OnMouseLeave(ea);
            // Same order as mouse move: the event first, then the regular style unless cancelled,
            // then the "-ed" event and repaint.
            if (!args.Cansel)
            {
                this.Font = new Font(this.Font.FontFamily, this.Font.Size, 
                    FontStyle.Regular);
                this.ForeColor = System.Drawing.SystemColors.WindowText;
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
            if (NotifyItemDeactivated != null)
                NotifyItemDeactivated(this, ea);
            this.Invalidate(); this.Update();
        }
        #endregion // overrides methods

        #region protected methods
        /// <summary>
        /// Linear blend of each channel including alpha, truncated to int: percent 0 gives from, 1
        /// gives to; from 0 to 255 at 0.5 gives 127.5, which becomes 127. A channel outside 0–255,
        /// which a percent outside 0–1 can produce, makes FromArgb throw ArgumentException.
        /// </summary>
        protected Color Mix(Color from, Color to, float percent)
        {
            float diff = 1f - percent;
            return Color.FromArgb((int)(((float)from.A) * diff + ((float)to.A) * percent),
                (int)(((float)from.R) * diff + ((float)to.R) * percent),
                (int)(((float)from.G) * diff + ((float)to.G) * percent),
                (int)(((float)from.B) * diff + ((float)to.B) * percent));
        }
        #endregion // protected methods

        #region events
        public event EventHandler<NotifyItemActivatingEventArgs> NotifyItemActivating;
        public event MouseEventHandler NotifyItemActivated;
        public event EventHandler<NotifyItemDeactivatingEventArgs> NotifyItemDeactivating;
        public event EventHandler NotifyItemDeactivated;
        #endregion // events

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
            // AutoEllipsisLabel
            // 
            this.ResumeLayout(false);
        }

        #endregion // Windows Form Designer generated code

    }
    #endregion // AutoEllipsisLabel

    #region NotifyItemActivatingEventArgs
    public class NotifyItemActivatingEventArgs : MouseEventArgs
    {
        #region ctors
        public NotifyItemActivatingEventArgs(MouseButtons mButton, int clicks, int x, int y,
            int delta)
            : base(mButton, clicks, x, y, delta)
        {
        }
        /// <summary>
        /// Copies button, clicks, coordinates and wheel delta from the original mouse args.
        /// </summary>
        public NotifyItemActivatingEventArgs(MouseEventArgs args)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
        }
        #endregion // ctors
        #region public member
        /// <summary>
        /// A handler sets this to true to keep the label from switching to the highlighted look.
        /// </summary>
        public bool Cansel;
        #endregion
    }
    #endregion // NotifyItemActivatingEventArgs

    #region NotifyItemDeactivatingEventArgs
    public class NotifyItemDeactivatingEventArgs : EventArgs
    {
        #region ctors
        public NotifyItemDeactivatingEventArgs() : base()
        {
        }
        #endregion // ctors
        #region public member
        /// <summary>
        /// A handler sets this to true to keep the label from returning to the regular look.
        /// </summary>
        public bool Cansel;
        #endregion
    }
    #endregion // NotifyItemDeactivatingEventArgs
}
