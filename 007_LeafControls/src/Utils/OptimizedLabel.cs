/*
 * A label that turns on double buffering and full repaint on resize so its text redraws without
 * flicker. The constructor runs the designer setup first, creating the components container that
 * Dispose releases, then Initialize sets the paint styles.
 */
using NorvaLor.Properties;
using System.Windows.Forms;

namespace Leaf.Controls.Utils
{
	public class OptimizedLabel : Label
	{
		private System.ComponentModel.IContainer components;

		public OptimizedLabel()
		{			
			InitializeComponent();
			this.Initialize();
		}

		#region override methods

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}
		#endregion

		#region private methods
		protected void Initialize()
		{ 				 
			this.SuspendLayout();				
			// AllPaintingInWmPaint together with OptimizedDoubleBuffer draws background and text
			// into one off-screen buffer; ResizeRedraw repaints the whole control whenever its
			// size changes.
			this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw |
				System.Windows.Forms.ControlStyles.StandardClick |
				System.Windows.Forms.ControlStyles.UserMouse |
				System.Windows.Forms.ControlStyles.StandardDoubleClick |
				System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
				System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);									
			this.ResumeLayout(false);				
		}
		#endregion

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if(disposing)
				if (components != null)
					components.Dispose();			
			
			// The container is created in InitializeComponent and disposed only on the disposing
			// path.
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion		
	}
}
