namespace Leaf.Controls.NotifyFrame
{
    partial class NotifyList
    {
        private System.ComponentModel.IContainer components;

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
            components = new System.ComponentModel.Container();
        }
    }
}
