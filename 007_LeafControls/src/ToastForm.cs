using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Leaf.Controls.NotifyFrame;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using Settings = Leaf.Controls.Properties.Settings;

namespace Leaf.Controls
{
    /// <summary>
    ///  Всплывающее окно уведомлений (тостер)
    /// </summary>
    public class ToastForm : Form, IBaseWindow
    {
        #region factory
        /// <summary>
        /// Конструктор класса по умолчанию
        /// </summary>
      public ToastForm()
      {
        // InitializeComponent must run first, because it creates lifeTimer and notifyFrameControl,
        // which the lines below and Initialize use.
        InitializeComponent();
        // The interval is in milliseconds, and Timer.Interval rejects values of zero or less, so
        // TOAST_TIMEOUT must be positive.
        lifeTimer.Interval = (int)Settings.Default.TOAST_TIMEOUT;
        animator =
            new FormAnimator(this,
                             FormAnimator.AnimationMethod.Blend,
                             Settings.Default.TOAST_DURATION,
                             true);
        // Initialize attaches the list event handlers; without it the caption and the
        // hide-on-empty behaviour never update.
        Initialize();
      }

      /// <summary>
      /// Конструктор класса с указанием формы родителя
      /// </summary>
      /// <param name="oWner">Родиельская для тостера форма</param>
      public ToastForm(Form oWner) : this()
      {
        // Owner also selects the control whose thread the public methods marshal to; with no owner
        // the toast itself is used.
        this.Owner = oWner;
      }

      /// <summary>
      /// Конструктор класса с указанием времени жизни тостера
      /// </summary>
      /// <param name="lifetime">Жизнь тостера в миллисекундах</param>
      public ToastForm(int lifetime) : this()
      {
        // This runs after the default constructor, so it overrides the TOAST_TIMEOUT value set
        // there.
        lifeTimer.Interval = lifetime;
      }

      /// <summary>
      /// Конструктор класса с указанием формы родителя и времени жизни тостера
      /// </summary>
      /// <param name="oWner">Родительская форма для текущего тостера</param>
      /// <param name="lifetime">Жизнь тостера в миллисекундах</param>
      public ToastForm(Form oWner, int lifetime) : this(lifetime)
      {
        // this(lifetime) chains through the default constructor first, so the owner is set last.
        this.Owner = oWner;
      }

      /// <summary>
      /// Дформирует конечный тост
      /// </summary>
      ~ToastForm()
      {
        this.Dispose(false);
      }

      #endregion factory

      /// <summary>
      /// Показ тостера, если нотификации включены и список нотификаций не пуст
      /// </summary>
      public void Show()
      {
        // When notifications are disabled nothing happens, not even recording the foreground
        // window.
        if (this.enableNotification)
          InvokeHelper.Invoke(this.Owner != null ? this.Owner : this, () =>
                                                              {
                                                                // Recorded before showing, so VisibleChanged can
                                                                // give focus back to the window that had it.
                                                                currentForegroundWindow =
                                                                    Win32API.GetForegroundWindow();
                                                                // The start position and direction are re-read on
                                                                // every show, not once at construction.
                                                                SetLocation();
                                                                // An empty list keeps the form hidden, although its
                                                                // location has still been updated.
                                                                if (notifyFrameControl.ItemsCount > 0)
                                                                  base.Show();
                                                                return null;
                                                              });
      }

      /// <summary>
      /// Скрытие всплывающего окна
      /// </summary>
      public void Hide()
      {
        // With an owner set, hiding runs on the owner's UI thread, like every other public list
        // operation here.
        InvokeHelper.Invoke(this.Owner != null ? this.Owner : this, () =>
                                                            {
                                                              base.Hide();
                                                              return null;
                                                            });
      }

      /// <summary>
      /// Добавление нотификации к списку
      /// </summary>
      /// <param name="marker">маркер нотификации</param>
      /// <param name="notification">текст нотификации</param>
      public bool AddNotification(string marker, string notification)
      {
        bool result = false;
        // result is set inside the delegate, so the value returned is only meaningful if Invoke
        // has run the delegate before returning; otherwise false is returned.
        InvokeHelper.Invoke(this.Owner != null ? this.Owner : this, () =>
                                                            result = notifyFrameControl.AddNotification(
                                                              marker, notification));
        return result;
      }

      /// <summary>
      /// Удаление нотификации из списка
      /// </summary>
      /// <param name="marker">маркер нотификации</param>
      public void RemoveNotification(string marker)
      {
        // Marshalled like the other list operations, so notifyFrameControl is only touched through
        // the helper.
        InvokeHelper.Invoke(this.Owner != null ? this.Owner : this, () =>
                                                            {
                                                              notifyFrameControl.
                                                                  RemodeNotification(
                                                                  marker);
                                                              return null;
                                                            });
      }

      /// <summary>
      /// Очистка списка нотификаций
      /// </summary>
      public void ClearNotifications()
      {
        InvokeHelper.Invoke(this.Owner != null ? this.Owner : this, () =>
                                                            {
                                                              notifyFrameControl.
                                                                  ClearNotifications();
                                                              return null;
                                                            });
      }

      #region UI
      #region Private fields
        private FormAnimator animator;
        private IntPtr currentForegroundWindow;
        /// <summary>
        /// Refreshed by UpdateLocation on every Show; Load and FormClosed read its direction to
        /// shift the other open toasts.
        /// </summary>
        private Utils.MonitorResolution.Resolution startupLocation;
        private IContainer components;
        private Timer lifeTimer;
        private NotifyFrameControl notifyFrameControl;
                    #endregion

      #region Form's events handlers
      /// <summary>
      /// NotifyForm's Load event.
      /// </summary>
      /// <param name="sender">Form's instance.</param>
      /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
      protected void ToastForm_Load(object sender, EventArgs e)
      {
        // Every toast already open moves one slot away from the corner (Height + 5 px gap) so the
        // new one takes the corner. At the fixed 220x120 size each step is 125 px.
        foreach (var f in ToastForm.openForms) {
          if (startupLocation.AnimationDirection == FormAnimator.AnimationDirection.Down)
            f.Top += this.Height + 5;
          else
            f.Top -= this.Height + 5;
        }
        // Added after the shift, so the new toast does not move itself.
        ToastForm.openForms.Add(this);
      }

      /// <summary>
      /// NotifyForm's Closed event.
      /// </summary>
      /// <param name="sender">Form's instance.</param>
      /// <param name="e">A <see cref="FormClosedEventArgs"/> that contains the event data.</param>
      protected void ToastForm_FormClosed(object sender, FormClosedEventArgs e)
      {
        // Only toasts opened before this one move back one slot. The loop stops at this form, so
        // toasts opened later keep their places.
        foreach (var f in openForms) {
          if (f == this) break;
          if (startupLocation.AnimationDirection == FormAnimator.AnimationDirection.Down)
            f.Top -= this.Height + 5;
          else
            f.Top += this.Height + 5;
        }
        // Removed after the loop, so the loop above can still find this form and stop at it.
        ToastForm.openForms.Remove(this);
      }

      /// <summary>
      /// Событие истечения времени жизни тостера
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected void lifeTimer_Tick(object sender, EventArgs e)
      {
        // A hide can be skipped once; see HideWindow.
        HideWindow();
      }

      /// <summary>
      /// Событие изменения видимости окна
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected void ToastForm_VisibleChanged(object sender, EventArgs e)
      {
        // The countdown restarts on every show and stops while hidden, so a toast shown again gets
        // the full interval.
        if (this.Visible) {
          lifeTimer.Start();
          // Gives focus back to the window active before Show, so showing the toast does not take
          // keyboard focus.
          Win32API.SetForegroundWindow(currentForegroundWindow);
        } else
          lifeTimer.Stop();
      }

      /// <summary>
      /// Событие изменения коллекциии тостера
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected void notifyFrameControl_NotifyListChanged(object sender, RallaLix.Model.Collection.LeafQueueChangedEventArgs e)
      {
        this.Text =
            string.Format("{0}   ({1}\\{2}) Notification",
                          NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION,
                          e.ItemsCount,
                          e.ItemsCount);
        // An emptied list hides the toast at once, overriding any hold set by scrolling or
        // activation.
        if (e.ItemsCount == 0) {
          this.IsHideAllowed = true;
          this.HideWindow();
        }
      }

      /// <summary>
      /// Событие скроллинга тостера
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected void notifyFrameControl_Scroll(object sender, ScrollEventArgs e)
      {
        // Scrolling skips the next timed hide.
        this.IsHideAllowed = false;
      }

      /// <summary>
      /// Событие активации одной из нотификаций тостера
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected void notifyFrameControl_NotifyItemActivated(object sender, MouseEventArgs e)
      {
        // Activation takes focus on purpose and keeps the toast open past the next tick.
        Activate();
        this.IsHideAllowed = false;
      }

      /// <summary>
      /// Событие процесса скроллинга тостера
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected void notifyFrameControl_Scrolled(object sender, NotifyListScrolledArgs e)
      {
        this.Text =
            string.Format("{0}   ({1}\\{2}) Notification",
                          NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION,
                          e.CurrentItem,
                          e.ItemsCount);
      }
                    #endregion

      #region Protected methods
      /// <summary>
      /// UI initialization.
      /// </summary>
      protected void Initialize()
      {
        this.SuspendLayout();
        // Double buffering together with AllPaintingInWmPaint reduces flicker on repaint.
        SetStyle(ControlStyles.ResizeRedraw | 
                 ControlStyles.StandardClick |
                 ControlStyles.UserMouse |
                 ControlStyles.StandardDoubleClick
                 | ControlStyles.AllPaintingInWmPaint
                 | ControlStyles.OptimizedDoubleBuffer
                 , true);

        Icon = NorvaLor.Resources.logged;
        Text = NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION;

        notifyFrameControl.LogoImage = NorvaLor.Resources.Dialog_Box_Picture_Dialog;

        // Handlers are attached here rather than in InitializeComponent; calling Initialize a
        // second time would attach them twice.
        notifyFrameControl.NotifyListChanged += notifyFrameControl_NotifyListChanged;
        notifyFrameControl.Scroll += notifyFrameControl_Scroll;
        notifyFrameControl.NotifyItemActivated += notifyFrameControl_NotifyItemActivated;
        notifyFrameControl.Scrolled += notifyFrameControl_Scrolled;
        this.ResumeLayout(false);
      }

      /// <summary>
      /// Сокрытие всплывающего окна при выполнении условий
      /// </summary>
      protected void HideWindow()
      {
        // One-shot skip: a false flag cancels exactly one hide and is then reset, so the next
        // timer tick hides the toast.
        if (this.IsHideAllowed)
          Hide();
        this.IsHideAllowed = true;
      }

      /// <summary>
      /// Commit location's settings update  into UI-elements
      /// </summary>
      protected void UpdateLocation()
      {
        // A new MonitorResolution is created on each call and disposed right after the start
        // coordinate is read.
        using (var res = new Utils.MonitorResolution())
        {
          startupLocation = res.GetStartUpCoordinate();
          // The animator is null only if this runs before the constructor has assigned it.
          if (this.animator != null)
            this.animator.Direction = this.startupLocation.AnimationDirection;
        }
      }

      /// <summary>
      /// Размещает тостер согласно стартовой позиции
      /// </summary>
      protected void SetLocation()
      {
        // The start coordinate and direction must be refreshed first, because the switch below
        // depends on them.
        UpdateLocation();
        this.SuspendLayout();
        // Where the toast must end before the start point, its own width or height is subtracted,
        // and a 5 px gap is kept from the point.
        switch (startupLocation.AnimationDirection)
        {
          case FormAnimator.AnimationDirection.Up:
            this.Location = new System.Drawing.Point(startupLocation.Location.Y - this.Width - 5,
                                                     startupLocation.Location.X - this.Height -
                                                     5);
            break;
          case FormAnimator.AnimationDirection.Down:
            this.Location = new System.Drawing.Point(startupLocation.Location.Y - this.Width - 5,
                                                     startupLocation.Location.X + 5);
            break;
          case FormAnimator.AnimationDirection.Left:
            this.Location = new System.Drawing.Point(startupLocation.Location.Y - this.Width - 5,
                                                     startupLocation.Location.X - this.Height -
                                                     5);
            break;
          // The combined Right|Left value leaves the current location unchanged.
          case FormAnimator.AnimationDirection.Right | FormAnimator.AnimationDirection.Left:
            break;
          case FormAnimator.AnimationDirection.Right:
            this.Location = new System.Drawing.Point(startupLocation.Location.Y + 5,
                                                     startupLocation.Location.X - this.Height -
                                                     5);
            break;
        }
        this.ResumeLayout(false);
      }
      #endregion

      #region Overrided methods
      /// <summary>
      /// Occurs on each message to the form.
      /// Hides the form on close command, blocks moving and keeps the form from being activated.
      /// </summary>
      /// <param name="m">Messade being processed</param>
      protected override void WndProc(ref Message m)
      {
        const int WM_SYSCOMMAND = 0x0112;
        const int WM_STYLECHANGING = 0x007C;
        const int SC_CLOSE = 0xF060;
        const int SC_MOVE = 0xF010;
        const int WS_EX_NOACTIVATE = 0x08000000;
        const int WS_EX_TOPMOST = 0x00000008;
        const int GWL_EXSTYLE = -20;

          // The system uses the low four bits of wParam, so the command is masked with 0xFFF0
          // before comparing. SC_CLOSE, from the close button or Alt+F4, hides the form instead of
          // closing it, so the form and its list survive.
          if (m.Msg == WM_SYSCOMMAND && (m.WParam.ToInt32() & 0xFFF0) == SC_CLOSE)
          {
            Hide();
            return;
          }
          else if (m.Msg == WM_SYSCOMMAND && (m.WParam.ToInt32() & 0xFFF0) == SC_MOVE)
          {
            // Dropping SC_MOVE keeps the toast at its computed corner; dragging the caption does
            // nothing.
            return /* stop the procession */;
          } else if (m.Msg == WM_STYLECHANGING && m.WParam.ToInt32() == GWL_EXSTYLE)
          {
            // lParam points to a STYLESTRUCT. NOACTIVATE and TOPMOST are forced into both the old
            // and new extended styles, so any extended-style change keeps the toast non-activating
            // and on top.
            STYLESTRUCT style = (STYLESTRUCT) Marshal.PtrToStructure(m.LParam, typeof (STYLESTRUCT));
            style.styleOld |= WS_EX_NOACTIVATE | WS_EX_TOPMOST;
            style.styleNew |= WS_EX_NOACTIVATE | WS_EX_TOPMOST;

            // The structure is written back before default handling, so the system sees the edited
            // styles. It holds no references, so nothing needs to be freed first.
            Marshal.StructureToPtr(style, m.LParam, false);
          }
          base.WndProc(ref m);
      }

      /// <summary>
      /// Handling KeyPress. Hide form on 'Escape' hot key pressed.
      /// </summary>
      /// <param name="e"></param>
      protected override void OnKeyPress(KeyPressEventArgs e)
      {
        // Character 27 is Escape. It hides rather than closes, and KeyPreview lets it work while a
        // child control has focus.
        if (e.KeyChar == 27)
          this.Hide();
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
        // components owns lifeTimer, so disposing components also releases the timer.
        if (disposing && (components != null)) {
          components.Dispose();
        }
        base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support.
      /// </summary>
      private void InitializeComponent()
      {
        this.components = new Container();
        this.lifeTimer = new Timer(this.components);
        this.notifyFrameControl = new NotifyFrameControl();
        this.SuspendLayout();
        //
        // lifeTimer
        //
        this.lifeTimer.Tick += new EventHandler(this.lifeTimer_Tick);
        //
        // notifyFrameControl
        //
        this.notifyFrameControl.Dock = DockStyle.Fill;
        this.notifyFrameControl.Location = new System.Drawing.Point(0, 0);
        this.notifyFrameControl.LogoImage = null;
        this.notifyFrameControl.Name = "notifyFrameControl";
        this.notifyFrameControl.Size = new System.Drawing.Size(214, 96);
        this.notifyFrameControl.TabIndex = 1;
        //
        // ToastForm
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(214, 96);
        this.Controls.Add(this.notifyFrameControl);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MaximumSize = new System.Drawing.Size(220, 120);
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(220, 120);
        this.Name = "ToastForm";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.Text = "DalvaVia Remote";
        this.TopMost = true;
        this.Load += new EventHandler(this.ToastForm_Load);
        this.VisibleChanged += new EventHandler(this.ToastForm_VisibleChanged);
        this.FormClosed += new FormClosedEventHandler(this.ToastForm_FormClosed);
        this.ResumeLayout(false);
      }

                    #endregion
                    #endregion

                    #region IBaseWindow Members

      /// <summary>
      /// Показ тостера с указанием владельца, иконки и данных
      /// </summary>
      /// <param name="oWner">Окно-владелец</param>
      /// <param name="iCon">Тип иконки</param>
      /// <param name="Data">Данные</param>
      /// <returns>Результат диалога</returns>
      public IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params object[] Data)
      {
        // Owner, icon and data are ignored; the toast shows its current list. A default result is
        // returned because a toast has no dialog answer.
        if (enableNotification)
          Show();
        return new DialogResultExt<object>();
      }

      /// <summary>
      /// Событие, возникающее при клике по нотификации
      /// </summary>
      /// <remarks>Используйте это событие для выполнения действий по щелчку (клику) на одном из элементов тостера 
      /// (напримр, двойной клик по нотификации для открытия полной версии  электронной почты</remarks>
      public event MouseEventHandler NotifyItemClicked {
        // Subscriptions are stored on notifyFrameControl, not on this form.
        add { notifyFrameControl.NotifyItemClicked += value; }
        remove { notifyFrameControl.NotifyItemClicked -= value; }
      }

      /// <summary>
      /// Событие, возикающее перед активацией элементов списка нотификаций
      /// </summary>
      public event MouseEventHandler NotifyItemActivated {
        add { notifyFrameControl.NotifyItemActivated += value; }
        remove { notifyFrameControl.NotifyItemActivated -= value; }
      }

      /// <summary>
      /// Событие, возникающее перед деактивацией (потерей фокуса) тостера
      /// </summary>
      /// <remarks>Используйте это событие для вывода комментариев или предупреждений</remarks>
      public event EventHandler NotifyItemDeactivated {
        add { notifyFrameControl.NotifyItemDeactivated += value; }
        remove { notifyFrameControl.NotifyItemDeactivated -= value; }
      }

      /// <summary>
      /// Событие, возникающее перед активацией тостера
      /// </summary>
      /// <remarks>Используйте это событие для вывода комментариев или предупреждений</remarks>
      public event EventHandler<NotifyItemActivatingEventArgs> NotifyItemActivating {
        add { notifyFrameControl.NotifyItemActivating += value; }
        remove { notifyFrameControl.NotifyItemActivating -= value; }
      }

      /// <summary>
      /// Событие, возникающее перед деактивацией (потерей фокуса) тостера
      /// </summary>
      /// <remarks>Используйте это событие для вывода комментариев или предупреждений</remarks>
      public event EventHandler<NotifyItemDeactivatingEventArgs> NotifyItemDeactivating
      {
        add { notifyFrameControl.NotifyItemDeactivating += value; }
        remove { notifyFrameControl.NotifyItemDeactivating -= value; }
      }

      /// <summary>
      /// Событие окна безопасности
      /// </summary>
      public event EventHandler SafetyWindowEvent;

      /// <summary>
      /// Возвращает ИСТИНУ, если тостер отображается
      /// </summary>
      public bool IsOpened { get { return this.Visible; } }
      /// <summary>
      /// включить/выключить нотификацию
      /// </summary>
      public bool EnableNotification { get { return enableNotification; } set { enableNotification = value; } }

      /// <summary>
      /// Начальный цвет градиента фонового заголовка тостера
      /// </summary>
      public System.Drawing.Color HeaderStartColor {
        get {
            return notifyFrameControl.HeaderStartColor;
          }
        set {
            notifyFrameControl.HeaderStartColor = value;
          }
      }
      
      /// <summary>
      /// Конечный цвет градиента фонового заголовка тостера
      /// </summary>
      public System.Drawing.Color HeaderEndColor
      {
          get
          {
            return notifyFrameControl.HeaderEndColor;
          }
        set {
            notifyFrameControl.HeaderEndColor = value;
          }
    }
      
    /// <summary>
    /// Список открытых тостеров
    /// </summary>
    static List<ToastForm> openForms = new List<ToastForm>();
    #endregion
    
    /// <summary>
    /// Scrolling or activation clears this to skip one timed hide; HideWindow sets it back.
    /// </summary>
    private bool IsHideAllowed = true;
    /// <summary>
    /// Checked by both Show overloads; when false, nothing is shown.
    /// </summary>
    private bool enableNotification = true;
  }
}
