using System;
using System.Windows.Forms;

namespace Leaf.Controls
{
    /// <summary>
    /// Animates a form each time it is shown. Blend fades it in: its opacity rises from 0 to 1
    /// over the duration. The last constructor argument turns the animation on.
    /// </summary>
    public class FormAnimator
    {
        public enum AnimationMethod
        {
            Blend
        }

        /// <summary>
        /// The edge the form moves away from. Flags, so a combination differs from each single
        /// value. Blend fades in place and does not use it.
        /// </summary>
        [Flags]
        public enum AnimationDirection
        {
            Right = 0x1,
            Left = 0x2,
            Down = 0x4,
            Up = 0x8
        }

        private const int STEP_INTERVAL = 15;

        private readonly Form form;
        private readonly AnimationMethod method;
        private readonly int duration;
        private readonly bool enabled;
        private readonly Timer timer;
        private DateTime started;

        public FormAnimator(Form form, AnimationMethod method, int duration, bool enabled)
        {
            this.form = form;
            this.method = method;
            this.duration = duration;
            this.enabled = enabled;
            this.timer = new Timer();
            this.timer.Interval = STEP_INTERVAL;
            this.timer.Tick += new EventHandler(timer_Tick);
            this.form.VisibleChanged += new EventHandler(form_VisibleChanged);
            this.form.Disposed += new EventHandler(form_Disposed);
        }

        public AnimationDirection Direction { get; set; }

        private void form_VisibleChanged(object sender, EventArgs e)
        {
            if (!enabled || method != AnimationMethod.Blend)
                return;
            if (form.Visible && duration > 0)
            {
                form.Opacity = 0;
                started = DateTime.Now;
                timer.Start();
            }
            else
            {
                timer.Stop();
                form.Opacity = 1;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            double done = (DateTime.Now - started).TotalMilliseconds / duration;
            if (done >= 1)
            {
                timer.Stop();
                form.Opacity = 1;
            }
            else
                form.Opacity = done;
        }

        private void form_Disposed(object sender, EventArgs e)
        {
            timer.Dispose();
        }
    }
}
