using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using RallaLix.Model.utils.UI;

namespace LeafComService
{
    /// <summary>
    /// Small window that runs one step of the service while it shows the step's caption and
    /// text. Show data: caption, text, the TaskDelegate and the data handed to it. The task runs
    /// on a pool thread once the window is shown; its return value closes the window with OK
    /// and becomes the ExtendedResult of the DialogResultExt&lt;object&gt; returned. Cancel
    /// (or Escape) closes it at once with Abort and leaves the task's result unused.
    /// </summary>
    public class ProgressForm : Form, IBaseWindow
    {
        private delegate void ResultDelegate(object result);

        private Label lblMessage;
        private ProgressBar progressBar;
        private Button btnCancel;

        private TaskDelegate task;
        private object taskData;
        private DialogResultExt<object> dResult = new DialogResultExt<object>();

        public ProgressForm()
        {
            lblMessage = new Label();
            progressBar = new ProgressBar();
            btnCancel = new Button();
            SuspendLayout();

            lblMessage.Location = new Point(12, 12);
            lblMessage.Size = new Size(296, 32);

            progressBar.Location = new Point(12, 48);
            progressBar.Size = new Size(296, 16);
            progressBar.Style = ProgressBarStyle.Marquee;

            btnCancel.DialogResult = DialogResult.Abort;
            btnCancel.FlatStyle = FlatStyle.System;
            btnCancel.Location = new Point(233, 72);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Text = "Cancel";

            CancelButton = btnCancel;
            ClientSize = new Size(320, 104);
            ControlBox = false;
            Controls.Add(lblMessage);
            Controls.Add(progressBar);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION;
            ResumeLayout(false);
        }

        public IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params object[] data)
        {
            if (data.Length > 0 && data[0] != null)
                Text = (string)data[0];
            if (data.Length > 1 && data[1] != null)
                lblMessage.Text = (string)data[1];
            task = (TaskDelegate)data[2];
            taskData = data.Length > 3 ? data[3] : null;

            using (this)
                dResult.DialogResult = ShowDialog(oWner);
            return dResult;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ThreadPool.QueueUserWorkItem(new WaitCallback(Run));
        }

        /// <summary>
        /// Calls the task on a pool thread. It is called directly rather than through
        /// BeginInvoke/EndInvoke: the tasks are methods of RallaLixService, a ContextBoundObject,
        /// and Mono's EndInvoke of such a method fails (NullReferenceException).
        /// </summary>
        private void Run(object state)
        {
            object result = null;
            try
            {
                result = task(taskData);
            }
            catch
            {
            }

            try
            {
                Invoke(new ResultDelegate(ShowResult), result);
            }
            catch
            {
                // Cancelled: the window is already closed.
            }
        }

        private void ShowResult(object result)
        {
            dResult.ExtendedResult = result;
            DialogResult = DialogResult.OK;
        }

        public event EventHandler SafetyWindowEvent;
    }
}
