namespace Leaf.Controls.NotifyFrame
{
    partial class NotifyItem
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox notifyborder;
        private AutoEllipsisLabel notifyText;
        private System.Windows.Forms.ContextMenuStrip notifyCtxMenu;
        private System.Windows.Forms.ToolStripMenuItem copyToClipbordToolStripMenuItem;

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
            this.components = new System.ComponentModel.Container();
            this.notifyborder = new System.Windows.Forms.GroupBox();
            this.notifyText = new AutoEllipsisLabel();
            this.notifyCtxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToClipbordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyborder.SuspendLayout();
            this.notifyCtxMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyborder
            // 
            this.notifyborder.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.notifyborder.BackColor = System.Drawing.SystemColors.Control;
            this.notifyborder.Controls.Add(this.notifyText);
            this.notifyborder.Location = new System.Drawing.Point(0, -5);
            this.notifyborder.Margin = new System.Windows.Forms.Padding(0);
            this.notifyborder.Name = "notifyborder";
            this.notifyborder.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.notifyborder.Size = new System.Drawing.Size(174, 52);
            this.notifyborder.TabIndex = 0;
            this.notifyborder.TabStop = false;
            // 
            // notifyText
            // 
            this.notifyText.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.notifyText.AutoEllipsis = true;
            this.notifyText.BackColor = System.Drawing.SystemColors.Control;
            this.notifyText.ContextMenuStrip = this.notifyCtxMenu;
            this.notifyText.Cursor = System.Windows.Forms.Cursors.Default;
            this.notifyText.Location = new System.Drawing.Point(2, 8);
            this.notifyText.Name = "notifyText";
            this.notifyText.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.notifyText.Size = new System.Drawing.Size(170, 41);
            this.notifyText.TabIndex = 0;
            this.notifyText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // notifyCtxMenu
            // 
            this.notifyCtxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToClipbordToolStripMenuItem});
            this.notifyCtxMenu.Name = "notifyCtxMenu";
            this.notifyCtxMenu.Size = new System.Drawing.Size(100, 26);
            // 
            // copyToClipbordToolStripMenuItem
            // 
            this.copyToClipbordToolStripMenuItem.Name = "copyToClipbordToolStripMenuItem";
            this.copyToClipbordToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.copyToClipbordToolStripMenuItem.Text = "Copy";
            this.copyToClipbordToolStripMenuItem.Click += new System.EventHandler(this.copyToClipbordToolStripMenuItem_Click);
            // 
            // NotifyItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.notifyborder);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "NotifyItem";
            this.Size = new System.Drawing.Size(174, 47);
            this.notifyborder.ResumeLayout(false);
            this.notifyCtxMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
