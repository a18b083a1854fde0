/*
 * Wraps the native Windows progress bar window class in a WinForms control and drives it only
 * through SendMessage, without painting it. Property setters store each value in a field and
 * forward it to the native window. CreateHandle resends every stored value whenever the window is
 * created or recreated. Because of that, the marquee, vertical and smooth settings, which only
 * take effect at window creation, can call RecreateHandle without losing range, position, step or
 * colours. An optional WinForms timer calls StepIt on each tick, and IsReady lets it advance only
 * on every (Delay + 1)-th tick.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Leaf.Controls
{
	public class LeafProgressBar : Control
	{	
		/// <summary>
		/// The return value matters only in StepIt, where it carries the position read back from
		/// the native bar.
		/// </summary>
		[DllImport("User32.dll")]
		private static extern int SendMessage(
			IntPtr hWnd, // handle to destination window
			int msg, // message
			int wParam, // first message parameter
			int lParam // second message parameter
			);

		private const string _progressBarClass = "msctls_progress32";
		private const string _behaviorCategory = "Behavior";
		/// <summary>
		/// Message codes are offsets above _wmUser and go in the msg argument; the style bits below
		/// are ORed into the window style in CreateParams.
		/// </summary>
		private const int _wmUser = 0x0400;
		private const int _pbmSetRange32 = (_wmUser+6);
		private const int _pbmSetPos = (_wmUser+2);
		private const int _pbmSetStep = (_wmUser+4);
		private const int _pbmStepIt = (_wmUser+3);
		private const int _pbmGetPos = (_wmUser+8);
		private const int _pbmSetBarColor = _wmUser + 9;
		private const int _pbmSetMarquee = (_wmUser+10);
		private const int _pbmSetBkColor = 0x2000 + 1;
		private const int _pbsSmooth = 0x00000001;
		private const int _pbsVertical = 0x00000004;
		private const int _pbsMarquee = 0x0008;
		private const int _defaultMin = 0;
		private const int _defaultMax = 100;
		private const int _defaultPos = 0;
		private const int _defaultStep = 10;
		private const bool _defaultMarquee = false;
		private const bool _defaultVertical = false;
		private const bool _defaultSmooth = false;

		/// <summary>
		/// These fields mirror what was sent to the native bar so CreateHandle can resend it;
		/// _count counts ticks toward _delay.
		/// </summary>
		private int _min, _max = _defaultMax, _pos, _step = _defaultStep, _delay, _count;
		private bool _marquee, _vertical, _smooth;
		private Timer _tmr;
		private bool _enableTimer = false;

		public LeafProgressBar()
		{
			// With UserPaint off, drawing is left to the native progress bar window.
			SetStyle(ControlStyles.UserPaint, false);
			this.ForeColor = SystemColors.ActiveCaption;
			InitTimer();
		}

		/// <summary>
		/// The timer is only created when IsUseTimer is true; EnableTimer creates it later if it is
		/// still missing.
		/// </summary>
		public LeafProgressBar(bool IsUseTimer)
		{
			SetStyle(ControlStyles.UserPaint, false);
			this.ForeColor = SystemColors.ActiveCaption;
			if(IsUseTimer)
				InitTimer();
		}

		/// <summary>
		/// Stops the timer and unhooks the tick handler so no StepIt runs against a disposed
		/// window.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_tmr != null)
			{
				_tmr.Enabled = false;
				_tmr.Tick -= new EventHandler(this._tmr_Tick);
			}
			base.Dispose (disposing);
		}

		#region properties

		[Category(_behaviorCategory),
		DefaultValue(false)]
		public bool EnableTimer
		{
			get
			{
				return _enableTimer;
			}

			set
			{
				// The lazy creation covers the constructor that skipped the timer; turning the
				// timer on also sends position 0 to the native bar.
				if(_enableTimer != value)
				{
					_enableTimer = value;
					if (this._tmr == null)
						InitTimer();
					this._tmr.Enabled = _enableTimer;
					if(value)
						SetPos(0);
				}
			}
		}

		[Category(_behaviorCategory),
		DefaultValue(_defaultMin)]
		public int Minimum
		{
			get
			{
				return _min;
			}

			set
			{
				// Both bounds travel in one message, so each setter resends the pair; reading
				// Handle in SetRange creates the window if it doesn't exist yet.
				_min = value;
				SetRange(_min, _max);
			}
		}

		[Category(_behaviorCategory),
		DefaultValue(_defaultMax)]
		public int Maximum
		{
			get
			{
				return _max;
			}

			set
			{
				_max = value;
				SetRange(_min, _max);
			}
		}

		[Category(_behaviorCategory),
		DefaultValue(_defaultPos)]
		public int Position
		{
			get
			{
				return _pos;
			}

			set
			{
				_pos = value;
				SetPos(_pos);
			}
		}

		[Category(_behaviorCategory),
		DefaultValue(_defaultStep)]
		public int Step
		{
			get
			{
				return _step;
			}

			set
			{
				_step = value;
				SetStep(_step);
			}
		}

		[Category(_behaviorCategory),
		DefaultValue(_defaultMarquee)]
		public bool Marquee
		{
			get
			{
				return _marquee;
			}

			set
			{
				// The style bit is read only in CreateParams, so the window is rebuilt, and
				// CreateHandle then restores the stored settings.
				_marquee = value;
				RecreateHandle();
			}
		}

		[Category(_behaviorCategory),
		DefaultValue(_defaultVertical)]
		public bool Vertical
		{
			get
			{
				return _vertical;
			}

			set
			{
				_vertical = value;
				RecreateHandle();
			}
		}

		[Category(_behaviorCategory),
		DefaultValue(_defaultSmooth)]
		public bool Smooth
		{
			get
			{
				return _smooth;
			}

			set
			{
				_smooth = value;
				RecreateHandle();
			}
		}

		/// <summary>
		/// Number of ticks IsReady skips before letting StepIt advance; 0 means every tick steps.
		/// </summary>
		public int Delay
		{
			set
			{
				_delay = value;
			}
			get
			{
				return _delay;
			}
		}

		#endregion  // properties


		/// <summary>
		/// Advances by Step only when IsReady allows it, then reads the position back so Position
		/// matches what the native bar shows.
		/// </summary>
		public void StepIt()
		{
			if (IsReady())
			{
				SendMessage(Handle, _pbmStepIt, 0, 0);
				_pos = SendMessage(Handle, _pbmGetPos, 0, 0);
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams params1	= base.CreateParams;

				// Replacing the class name makes the base create a native progress bar window
				// instead of a plain control window.
				params1.ClassName = _progressBarClass;
	
				if (_marquee)
				{
					params1.Style |= _pbsMarquee;
				}

				if (_vertical)
				{
					params1.Style |= _pbsVertical;
				}

				if (_smooth)
				{
					params1.Style |= _pbsSmooth;
				}

				return params1;
			}
		}

		protected override void CreateHandle() 
		{
			// The window must exist before any SendMessage below, since each one targets Handle.
			base.CreateHandle();

			SetRange (_min, _max);
			SetPos(_pos);
			SetStep(_step);
			SetColors(ForeColor, BackColor);
			// The marquee style alone draws no animation until the bar is told to start it.
			if (_marquee)
				SendMessage(Handle, _pbmSetMarquee, 1, 0);
		}

		protected override void OnForeColorChanged (EventArgs e)
		{
			base.OnForeColorChanged (e);
			SetColors (ForeColor, BackColor);
		}

		protected override void OnBackColorChanged (EventArgs e)
		{
			base.OnBackColorChanged (e);
			SetColors (ForeColor, BackColor);
		}

		private void SetRange (int min, int max)
		{
			SendMessage (this.Handle, _pbmSetRange32, min, max);
		}

		private void SetPos (int pos)
		{
			SendMessage (this.Handle, _pbmSetPos, pos, 0);
		}

		private void SetStep (int step)
		{
			SendMessage (this.Handle, _pbmSetStep, step, 0);
		}

		/// <summary>
		/// Packs blue into bits 16–23, green into 8–15 and red into 0–7, dropping alpha; pure red
		/// (R 255, G 0, B 0) gives 0x000000FF.
		/// </summary>
		private int Color2ColorRef (Color c)
		{
			return ((int) c.B << 16 | (int) c.G << 8 | (int) c.R);
		}

		/// <summary>
		/// ForeColor becomes the bar colour and BackColor the colour behind it.
		/// </summary>
		private void SetColors (Color foreColor, Color backColor)
		{
			SendMessage (this.Handle, _pbmSetBarColor, 0, Color2ColorRef (foreColor));
			SendMessage (this.Handle, _pbmSetBkColor, 0, Color2ColorRef (backColor));
		}

		/// <summary>
		/// With _delay 2, calls 1 and 2 raise _count to 1 and 2 and return false; call 3 finds 2 ==
		/// 2, resets to 0 and returns true, giving one step per three ticks.
		/// </summary>
		private bool IsReady()
		{
			if (_count == _delay)
			{
				_count = 0;
				return true;
			} 
			else
			{
				_count++;
				return false;
			}
		}

		private void InitTimer()
		{
			_tmr = new Timer();
			// The interval reuses the _defaultStep constant, so ticks come every 10 milliseconds;
			// a new Timer stays disabled until EnableTimer turns it on.
			_tmr.Interval = _defaultStep;
			_tmr.Tick += new EventHandler(this._tmr_Tick);         
		}

		private void _tmr_Tick(object sender, EventArgs e)
		{
			StepIt();
		}
	}
}
