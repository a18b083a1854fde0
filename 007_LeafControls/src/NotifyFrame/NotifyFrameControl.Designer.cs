namespace Leaf.Controls.NotifyFrame
{
    partial class NotifyFrameControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pFrame;
        private System.Windows.Forms.PictureBox pctLogo;
        private NotifyListFrame notifyListFrame;
        private NotifyListHeader notifyListHeader;

        /// <summary>
        /// Освобождение используемых ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pFrame = new System.Windows.Forms.Panel();
            this.notifyListFrame = new NotifyListFrame();
            this.notifyListHeader = new NotifyListHeader();
            this.pctLogo = new System.Windows.Forms.PictureBox();
            this.pFrame.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pFrame
            // 
            this.pFrame.Controls.Add(this.notifyListFrame);
            this.pFrame.Controls.Add(this.notifyListHeader);
            this.pFrame.Controls.Add(this.pctLogo);
            this.pFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pFrame.Location = new System.Drawing.Point(0, 0);
            this.pFrame.Name = "pFrame";
            this.pFrame.Size = new System.Drawing.Size(224, 110);
            this.pFrame.TabIndex = 0;
            // 
            // notifyListFrame
            // 
            this.notifyListFrame.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.notifyListFrame.Location = new System.Drawing.Point(32, 13);
            this.notifyListFrame.Margin = new System.Windows.Forms.Padding(0);
            this.notifyListFrame.Name = "notifyListFrame";
            this.notifyListFrame.Size = new System.Drawing.Size(192, 98);
            this.notifyListFrame.TabIndex = 2;
            // 
            // notifyListHeader
            // 
            this.notifyListHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.notifyListHeader.EndColor = System.Drawing.SystemColors.InactiveCaption;
            this.notifyListHeader.ItemsCount = 0;
            this.notifyListHeader.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.notifyListHeader.Location = new System.Drawing.Point(32, 0);
            this.notifyListHeader.Margin = new System.Windows.Forms.Padding(0);
            this.notifyListHeader.Name = "notifyListHeader";
            this.notifyListHeader.Size = new System.Drawing.Size(192, 14);
            this.notifyListHeader.StartColor = System.Drawing.Color.FromArgb(212, 214, 186);
            this.notifyListHeader.TabIndex = 1;
            this.notifyListHeader.Scroll += new System.Windows.Forms.ScrollEventHandler(this.notifyListHeader_Scroll);
            // 
            // pctLogo
            // 
            this.pctLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.pctLogo.Location = new System.Drawing.Point(0, 0);
            this.pctLogo.Name = "pctLogo";
            this.pctLogo.Size = new System.Drawing.Size(32, 110);
            this.pctLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pctLogo.TabIndex = 0;
            this.pctLogo.TabStop = false;
            // 
            // NotifyFrameControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pFrame);
            this.Name = "NotifyFrameControl";
            this.Size = new System.Drawing.Size(224, 110);
            this.pFrame.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
