using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Leaf.Components.Controls
{
	public enum PanelType
	{
		paneltypeSolid
	}

	/// <summary>
	/// A panel framed by a one-pixel line that runs from LineColorStart to LineColorStop; the
	/// docked child fills the inside of the frame.
	/// </summary>
	public class PanelExt : Panel
	{
		private Color lineColorStart = SystemColors.ActiveCaption;
		private Color lineColorStop = SystemColors.ActiveCaption;
		private PanelType panelType = PanelType.paneltypeSolid;

		public PanelExt()
		{
			// Keeps docked children one pixel in from each edge, so the frame stays visible around
			// them.
			Padding = new Padding(1);
			// Without ResizeRedraw only the newly exposed strip repaints on resize, and the old
			// frame lines stay behind.
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public Color LineColorStart
		{
			get { return lineColorStart; }
			set { lineColorStart = value; Invalidate(); }
		}

		public Color LineColorStop
		{
			get { return lineColorStop; }
			set { lineColorStop = value; Invalidate(); }
		}

		public PanelType PanelType
		{
			get { return panelType; }
			set { panelType = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Below 2 pixels there is no frame to draw, and LinearGradientBrush refuses a
			// zero-sized rectangle.
			if (Width < 2 || Height < 2)
				return;
			using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, lineColorStart, lineColorStop, LinearGradientMode.Vertical))
			using (Pen pen = new Pen(brush))
			{
				// The pen is one pixel wide, so a panel 100 pixels wide gets its side lines at x 0
				// and x 99.
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
			}
		}
	}
}
