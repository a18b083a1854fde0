using System.Drawing;
using System.Windows.Forms;

namespace Leaf.Controls.NotifyFrame
{
    /// <summary>
    /// The gradient strip above the notification list. It shows the number of notifications and
    /// a small scroll bar, one step per notification; the bar stands at the last one whenever
    /// the count is set, as the list does after each change.
    /// </summary>
    public class NotifyListHeader : NotifyHeaderBackground
    {
        protected const int SCROLLBAR_WIDTH = 34;

        protected HScrollBar scrollBar;
        protected int itemsCount;

        public NotifyListHeader()
        {
            this.SuspendLayout();
            this.scrollBar = new HScrollBar();
            this.scrollBar.Dock = DockStyle.Right;
            this.scrollBar.Width = SCROLLBAR_WIDTH;
            this.scrollBar.Minimum = 0;
            this.scrollBar.Maximum = 0;
            this.scrollBar.SmallChange = 1;
            this.scrollBar.LargeChange = 1;
            this.Controls.Add(this.scrollBar);
            this.ResumeLayout(false);
        }

        public int ItemsCount
        {
            get { return itemsCount; }
            set
            {
                itemsCount = value;
                scrollBar.Maximum = value > 0 ? value - 1 : 0;
                scrollBar.Value = scrollBar.Maximum;
            }
        }

        public event ScrollEventHandler Scroll
        {
            add { scrollBar.Scroll += value; }
            remove { scrollBar.Scroll -= value; }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            Rectangle text = new Rectangle(2, 0, ClientSize.Width - SCROLLBAR_WIDTH - 2, ClientSize.Height);
            TextRenderer.DrawText(pe.Graphics, itemsCount.ToString(), Font, text, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }
}
