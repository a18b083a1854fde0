/*
 * A borderless, centered splash window that shows a logo and a TextProgressBar inside a white
 * bordered panel. On Load it fills the bar with 22 "Initializing" strings and starts the
 * animation; on Closed it stops it. Stop puts back the first string, which is the bar's resting
 * text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using RallaLix.Model.utils;



using NorvaLor;

namespace Leaf.Controls.Utils
{
	/// <summary>
	/// Summary description for SplashForm.
	/// </summary>
	public class SplashForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel logoContainer;
		private System.Windows.Forms.PictureBox pctLogo;
		private TextProgressBar txtPrgBar;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		public SplashForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Turns on double buffering and full-repaint styles after the designer layout is
			// built.
			Initialize();
			LoadResources();
		}
		
		~SplashForm()
		{
			this.Dispose(false);
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SplashForm));
            this.logoContainer = new System.Windows.Forms.Panel();
            this.pctLogo = new System.Windows.Forms.PictureBox();
            this.txtPrgBar = new Leaf.Controls.TextProgressBar();
            this.logoContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // logoContainer
            // 
            this.logoContainer.BackColor = System.Drawing.Color.White;
            this.logoContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.logoContainer.Controls.Add(this.pctLogo);
            this.logoContainer.Controls.Add(this.txtPrgBar);
            this.logoContainer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.logoContainer.Location = new System.Drawing.Point(0, 0);
            this.logoContainer.Name = "logoContainer";
            this.logoContainer.Size = new System.Drawing.Size(440, 239);
            this.logoContainer.TabIndex = 0;
            // 
            // pctLogo
            // 
            this.pctLogo.Location = new System.Drawing.Point(112, 83);
            this.pctLogo.Name = "pctLogo";
            this.pctLogo.Size = new System.Drawing.Size(214, 41);
            this.pctLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pctLogo.TabIndex = 0;
            this.pctLogo.TabStop = false;
            // 
            // txtPrgBar
            // 
            this.txtPrgBar.BackColor = System.Drawing.Color.Transparent;
            this.txtPrgBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.txtPrgBar.Location = new System.Drawing.Point(123, 139);
            this.txtPrgBar.Name = "txtPrgBar";
            this.txtPrgBar.Size = new System.Drawing.Size(192, 16);
            this.txtPrgBar.TabIndex = 1;
            // 
            // SplashForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(440, 239);
            this.ControlBox = false;
            this.Controls.Add(this.logoContainer);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashForm";
            this.Load += new System.EventHandler(this.SplashForm_Load);
            this.Closed += new System.EventHandler(this.SplashForm_Closed);
            this.logoContainer.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		
		private void Initialize()
		{
			this.SuspendLayout();
			// set the drawing and doubleclick styles
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.UserMouse | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			
			this.ResumeLayout(false);
		}
		
		private void LoadResources()
		{
			// pctLogo uses AutoSize, so the image's own size replaces the designer's 214x41.
			this.pctLogo.Image = Resources.Logo_Tip;
			
		}
		
		/// <summary>
		/// Each string is one dot longer than the one before, so the bar's cycle reads as a growing
		/// row of dots.
		/// </summary>
		private void FillingTextPrgBar()
		{
			this.txtPrgBar.AppendText(new string[]
		                                 	{
		                                 		"Initializing. . .",
												"Initializing. . . .",
												"Initializing. . . . .",
												"Initializing. . . . . .",
												"Initializing. . . . . . .",
												"Initializing. . . . . . . .",
												"Initializing. . . . . . . . .",
												"Initializing. . . . . . . . . .",
												"Initializing. . . . . . . . . . .",
												"Initializing. . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . . . . . . . .",
												"Initializing. . . . . . . . . . . . . . . . . . . . . . .",
                                                "Initializing. . . . . . . . . . . . . . . . . . . . . . . ."
		                                 	});
		
		}

		
#region Win32 Events

		private void SplashForm_Load(object sender, System.EventArgs e)
		{
			// Fills the list before Start, so the first tick already has text to show.
			FillingTextPrgBar();
			this.txtPrgBar.Start();
			this.txtPrgBar.Visible = true;
			
		}
		
		private void SplashForm_Closed(object sender, System.EventArgs e)
		{
			// Stop resets the bar to its first string before the bar is hidden.
			this.txtPrgBar.Stop();
			this.txtPrgBar.Visible = false;
		}

#endregion

	}
}
