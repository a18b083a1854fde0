/*
 * Tells single clicks from double clicks using a timer set to the system double-click time.
 * Setting DoubleClick to false starts the timer, and when it elapses Click subscribers fire.
 * Setting it to true cancels the pending tick.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Leaf.Controls.Utils
{
	/// <summary>
	/// Summary description for MouseDoubleClickManager.
	/// </summary>
	public class MouseDoubleClickManager : IDisposable
	{
    protected Timer			    timer;
    protected bool				doubleclick;

		public MouseDoubleClickManager(IContainer container)
		{
			timer=new Timer(container);
			timer.Interval=SystemInformation.DoubleClickTime;
			timer.Tick +=new EventHandler(timer_Tick);
		}

		protected void timer_Tick(object sender, EventArgs e)
		{
			// This handler is attached before any Click subscriber, so the timer is already
			// stopped when Click handlers run. Each start therefore yields at most one Click.
			timer.Stop();
		}

		public bool DoubleClick
		{
			get { return doubleclick; }
			set
			{
				doubleclick = value;
				if (doubleclick)
					timer.Stop();
				else
					timer.Start();
			}
		}

    /// <summary>
    /// Обработчик нажатия
    /// </summary>
    public event EventHandler Click 
    {
      // Click handlers are attached directly to the timer's Tick event.
      add { timer.Tick += value; }
      remove { timer.Tick -= value; }
    }

    public void Dispose()
    {
      timer.Dispose();
    }
	}
}
