/*
 * Stand-in for the explorer-bar control library (namespace Leaf.Components.Controls, an
 * acclExplorerBar with collapsible bars), which 003's MainPanel and SharePanel build their lists
 * with and which can't be had here. Only the members they call: a scrollable panel that stacks
 * its bars top to bottom, each a title (click: open/close; right click: BarClick) over the
 * controls its items hold while the bar is expanded. Drawing styles, modes, animation, image
 * lists and tooltips are kept as set and have no effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Leaf.Components.Controls
{
    public enum ExplorerBarState { Collapsed, Expanded }

    public enum ExplorerBarDrawingStyle { Gradient, Office2 }

    public enum ExplorerBarMode { Full, Expanded }

    public delegate void ExplorerBarClickEventHandler(object sender, ExplorerBarClickEventArgs args);

    public class ExplorerBarClickEventArgs : EventArgs
    {
        public ExplorerBarClickEventArgs(MouseButtons button, ExplorerBar bar, Point location)
        {
            Button = button;
            Bar = bar;
            Location = location;
        }

        public MouseButtons Button { get; private set; }
        public ExplorerBar Bar { get; private set; }
        /// <summary>
        /// Where the click was, in the explorer bar control's coordinates.
        /// </summary>
        public Point Location { get; private set; }
    }

    public class ExplorerBarItem
    {
    }

    /// <summary>
    /// An item that shows a control inside its bar.
    /// </summary>
    public class ExplorerBarControlHolderItem : ExplorerBarItem
    {
        public Control Control { get; set; }
    }

    public class ExplorerBarItemCollection : IEnumerable
    {
        private readonly List<ExplorerBarItem> items = new List<ExplorerBarItem>();
        private readonly ExplorerBar bar;

        internal ExplorerBarItemCollection(ExplorerBar bar) { this.bar = bar; }

        public void Add(ExplorerBarItem item) { items.Add(item); bar.Changed(); }
        public int Count { get { return items.Count; } }
        public ExplorerBarItem this[int index] { get { return items[index]; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>
    /// One bar: a title over its items.
    /// </summary>
    public class ExplorerBar
    {
        private string text = string.Empty;
        private ExplorerBarState state = ExplorerBarState.Expanded;
        internal acclExplorerBar Owner;
        internal readonly Label Title = new Label();

        public ExplorerBar()
        {
            Items = new ExplorerBarItemCollection(this);
            Title.Height = 22;
            Title.TextAlign = ContentAlignment.MiddleLeft;
            Title.Font = new Font(Title.Font, FontStyle.Bold);
            Title.MouseUp += new MouseEventHandler(Title_MouseUp);
        }

        public object Tag { get; set; }
        public string ToolTipText { get; set; }
        public bool IsSpecial { get; set; }
        public bool Focused { get; set; }
        public Color TitleBackColorStart { get; set; }
        public Color TitleBackColorEnd { get; set; }
        public Color BackColor { get; set; }
        public ExplorerBarItemCollection Items { get; private set; }

        public string Text
        {
            get { return text; }
            set { text = value; Title.Text = value; }
        }

        public ExplorerBarState State
        {
            get { return state; }
            set { state = value; Changed(); }
        }

        internal void Changed()
        {
            if (Owner != null)
                Owner.LayoutBars();
        }

        private void Title_MouseUp(object sender, MouseEventArgs e)
        {
            if (Owner == null)
                return;
            if (e.Button == MouseButtons.Left)
                State = state == ExplorerBarState.Expanded ? ExplorerBarState.Collapsed : ExplorerBarState.Expanded;
            Owner.OnBarClick(new ExplorerBarClickEventArgs(e.Button, this,
                Owner.PointToClient(Title.PointToScreen(e.Location))));
        }
    }

    public class ExplorerBarCollection : IEnumerable
    {
        private readonly List<ExplorerBar> bars = new List<ExplorerBar>();
        private readonly acclExplorerBar owner;
        private readonly object syncRoot = new object();

        internal ExplorerBarCollection(acclExplorerBar owner) { this.owner = owner; }

        public void Add(ExplorerBar bar)
        {
            bar.Owner = owner;
            bars.Add(bar);
            owner.LayoutBars();
        }

        public void Remove(ExplorerBar bar)
        {
            if (bars.Remove(bar))
                owner.Detach(bar);
        }

        public void RemoveAt(int index)
        {
            Remove(bars[index]);
        }

        public int Count { get { return bars.Count; } }
        public ExplorerBar this[int index] { get { return bars[index]; } }
        public object SyncRoot { get { return syncRoot; } }
        public IEnumerator GetEnumerator() { return bars.GetEnumerator(); }
    }

    /// <summary>
    /// A scrollable panel of bars, stacked in the order they were added.
    /// </summary>
    public class acclExplorerBar : Panel
    {
        private const int ExpandedHeight = 160;

        public acclExplorerBar()
        {
            Bars = new ExplorerBarCollection(this);
            AutoScroll = true;
        }

        public event ExplorerBarClickEventHandler BarClick;

        public ExplorerBarCollection Bars { get; private set; }
        public bool AnimateStateChanges { get; set; }
        public ExplorerBarDrawingStyle DrawingStyle { get; set; }
        public ExplorerBarMode Mode { get; set; }
        public bool Redraw { get; set; }
        public bool ShowFocusRect { get; set; }
        public ImageList TitleImageList { get; set; }
        public ImageList ImageList { get; set; }
        public ToolTip ToolTip { get; set; }
        public Color BackColorStart { get; set; }
        public Color BackColorEnd { get; set; }

        internal void OnBarClick(ExplorerBarClickEventArgs args)
        {
            if (BarClick != null)
                BarClick(this, args);
        }

        internal void Detach(ExplorerBar bar)
        {
            Controls.Remove(bar.Title);
            foreach (ExplorerBarItem item in bar.Items)
            {
                ExplorerBarControlHolderItem holder = item as ExplorerBarControlHolderItem;
                if (holder != null && holder.Control != null)
                    Controls.Remove(holder.Control);
            }
            bar.Owner = null;
            LayoutBars();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            LayoutBars();
        }

        /// <summary>
        /// Puts each bar's title, then (expanded) its items' controls, one below the other.
        /// </summary>
        internal void LayoutBars()
        {
            SuspendLayout();
            int y = AutoScrollPosition.Y;
            int width = ClientSize.Width;
            foreach (ExplorerBar bar in Bars)
            {
                if (!Controls.Contains(bar.Title))
                    Controls.Add(bar.Title);
                bar.Title.BackColor = bar.TitleBackColorStart.IsEmpty ? SystemColors.ActiveCaption : bar.TitleBackColorStart;
                bar.Title.ForeColor = SystemColors.ActiveCaptionText;
                bar.Title.SetBounds(0, y, width, bar.Title.Height);
                y += bar.Title.Height;
                foreach (ExplorerBarItem item in bar.Items)
                {
                    ExplorerBarControlHolderItem holder = item as ExplorerBarControlHolderItem;
                    if (holder == null || holder.Control == null)
                        continue;
                    if (!Controls.Contains(holder.Control))
                        Controls.Add(holder.Control);
                    holder.Control.Visible = bar.State == ExplorerBarState.Expanded;
                    if (holder.Control.Visible)
                    {
                        holder.Control.SetBounds(0, y, width, ExpandedHeight);
                        y += ExpandedHeight;
                    }
                }
                y += 4;
            }
            ResumeLayout(true);
        }
    }
}
