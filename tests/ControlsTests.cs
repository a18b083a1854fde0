using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Leaf.Controls;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using Xunit;

public class ControlsTests
{
    class OwnerForm : Form, IComponents
    {
        readonly IContainer container = new Container();
        public IContainer Components { get { return container; } }
    }

    public ControlsTests()
    {
        TestEnvironment.Configure();
    }

    [Fact]
    public void MessageDialogsAreBuiltWithTheirResources()
    {
        new MessageForm().Dispose();
        new QuestionForm().Dispose();
        new ConnectionErrorForm().Dispose();
    }

    [Fact]
    public void ConnectionErrorShownThroughTheShowerReturnsOkForTheOptions()
    {
        string caption = null;
        bool detailShown = false;
        var timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            ConnectionErrorForm form = Application.OpenForms.OfType<ConnectionErrorForm>().FirstOrDefault();
            if (form == null)
                return;
            timer.Stop();
            caption = form.Text;
            detailShown = form.Controls["txtDetail"].Visible;
            ((IButtonControl)form.AcceptButton).PerformClick();
        };
        timer.Start();

        IDialogResultExt result = new SafetyWindowShower<ConnectionErrorForm>().Show(null, TypeIcon.Critical,
            "Connection error", "Leaf has encountered an error connecting to: bob", "bob: timed out");
        timer.Dispose();

        Assert.Equal(DialogResult.OK, result.DialogResult);
        Assert.Equal("Connection error", caption);
        Assert.True(detailShown);
    }

    [Fact]
    public void NotificationsOpenTheToastCountAndEmptyingHidesIt()
    {
        using (var owner = new OwnerForm())
        {
            var manager = new SystemTrayNotificationManager(owner, 60000);
            try
            {
                manager.AddNotification("bob", "bob is online");
                manager.AddNotification("ann", "ann is online");
                // A marker already listed is refused.
                manager.AddNotification("bob", "bob is online again");
                ToastForm toast = Application.OpenForms.OfType<ToastForm>().Single();
                Assert.True(toast.IsOpened);
                Assert.EndsWith("(2\\2) Notification", toast.Text);

                manager.RemoveNotification("bob");
                Assert.EndsWith("(1\\1) Notification", toast.Text);

                manager.ClearNotifications();
                Assert.False(toast.IsOpened);
            }
            finally
            {
                manager.Dispose();
            }
        }
    }

    /// <summary>
    /// The splash's text bar: started before any text, then disposed while running.
    /// </summary>
    [Fact]
    public void TextBarTicksWithNoTextAndStopsWithItsDisposal()
    {
        var bar = new TextProgressBar();
        Control label = bar.Controls[0];
        bar.Start();
        Pump(400);
        bar.AppendText(new[] { "a", "b", "c" });
        bar.Dispose();
        Pump(1000);
        Assert.Equal("a", label.Text);
    }

    static void Pump(int milliseconds)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }
}
