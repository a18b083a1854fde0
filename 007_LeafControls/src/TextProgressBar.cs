/*
 * A panel whose filling label cycles through a list of strings on a 300 ms timer, giving animated
 * status text. The first non-empty string appended becomes the resting text. Start enables the
 * timer, each tick shows the next string and wraps at the end, and Stop resets the index and
 * restores the resting text.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using Leaf.Controls.Utils;

namespace Leaf.Controls
{
	public class TextProgressBar : Panel
	{
		List<string> textList = new List<string>();

		private System.Windows.Forms.Timer flashTimer = null;
		/// <summary>
		/// Index of the next string to show; Stop resets it to 0, so every restart begins at the
		/// first string.
		/// </summary>
		private int tickIndex = 0;
		private bool running = false;
		private OptimizedLabel lbl = null;
		
		
		/// <summary>
		/// Holds the text to display when the timer is stopped
		/// </summary>
		private string startext = string.Empty;
		
		public TextProgressBar()
		{
			this.Initialize();
		}
		
		~TextProgressBar()
		{
			// Finalization skips the timer, which is released only by an explicit Dispose.
			this.Dispose(false);
		}
		
		protected override void Dispose(bool disposing)
		{
			// An enabled timer keeps ticking, and keeps the bar alive, until it is disposed.
			if (disposing)
				this.flashTimer.Dispose();
			base.Dispose (disposing);
		}

		private void Initialize()
		{
			this.SuspendLayout();
			this.lbl = new OptimizedLabel();
			
			// TextProgressBar settings
			this.Name = "TextProgressBar";
			this.Size = new Size(100, 30);
			
			this.TabStop = false;
			this.BackColor = Color.Transparent;
			this.BorderStyle = BorderStyle.None;
			this.FontChanged += new EventHandler(fontchanged);
			
			// Label creation
			this.lbl.FlatStyle = FlatStyle.System;
			this.lbl.Name="bar";
			this.lbl.TabStop = false;
			this.lbl.BorderStyle = BorderStyle.None;
			this.lbl.Dock = DockStyle.Fill;
			this.lbl.BackColor = Color.White;
			this.Controls.Add(this.lbl);
			
			this.flashTimer = new Timer();
			// 300 ms per step: 22 strings take 6.6 s per cycle.
			this.flashTimer.Interval = 300;
			this.flashTimer.Tick += new EventHandler(this.flashTimer_Tick);
			this.tickIndex = 0;
			
			// set the drawing and doubleclick styles
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.UserMouse | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			            
			this.ResumeLayout(false);
		}
		
		public void AppendText(string bar)
		{
			if (bar == null)
				throw new ArgumentNullException("bar", "You must specify a valid StatusBarText object");
			
			this.textList.Add(bar);
			
			// If an empty string comes first, the label stays empty and the next string becomes
			// the resting text.
			if (this.lbl.Text == string.Empty)
				this.lbl.Text = this.startext = bar;
		}

		public void AppendText(string[] bars)
		{
			// A null element throws, leaving the earlier elements already added.
			foreach(string barToAppend in bars)
				this.AppendText(barToAppend);
		}
		
		public bool Running
		{
			get { return this.running;}
		}
		
		public void Start()
		{
			this.flashTimer.Enabled = true;
			this.running = true;
		}
		
		public void Stop()
		{
			this.flashTimer.Enabled = false;
			this.tickIndex = 0;
			this.EnableText(this.startext);
			this.running = false;
		}
		
		#region Events

		private void flashTimer_Tick(object sender, EventArgs e)
		{
			// Wraps the index. With 22 texts it runs 0 to 21, then returns to 0. With none, the
			// label keeps its text.
			if (this.textList.Count == 0)
				return;
			if (this.tickIndex == this.textList.Count)
				this.tickIndex = 0;
			
			this.EnableText(textList[this.tickIndex]);
			this.tickIndex++;
		}
		
		private void EnableText(string text)
		{
			this.lbl.Text = text;
		}

		private void fontchanged(object sender, System.EventArgs args)
		{
			// The sender is this panel, so the label always picks up the panel's current font.
			TextProgressBar barObj = (TextProgressBar)sender;
			this.lbl.Font = barObj.Font;
		}

		#endregion
		
	}
}
