using System;
using System.Windows.Forms;

namespace Leaf.Controls.NotifyFrame
{
    /// <summary>
    /// Класс определяет элемент в списке NotifyList
    /// </summary>
    public partial class NotifyItem : NotifyBaseItem
    {
        #region === VARIABLES === //
        public override string Notification
        {
            get { return notification; }
            // The field and the label text are set together. Copy reads the label, so the two must
            // not drift apart.
            set { notifyText.Text = notification = value; }
        }
        #endregion

        #region === HANDLERS === //
        /// <summary>
        /// Activating, Activated and Deactivating pass on the label as sender, while Clicked and
        /// Deactivated pass this item.
        /// </summary>
        public override event EventHandler<NotifyItemActivatingEventArgs> NotifyItemActivating;
        public override event MouseEventHandler NotifyItemActivated;
        public override event EventHandler<NotifyItemDeactivatingEventArgs> NotifyItemDeactivating;
        public override event EventHandler NotifyItemDeactivated;
        public override event MouseEventHandler NotifyItemClicked;
        #endregion

        /// <summary>
        /// Конструктор инициализации класса
        /// </summary>
        public NotifyItem()
        {
            // Must precede Initialize, which subscribes to events of notifyText.
            InitializeComponent();
            // Выполняем инициализацию
            Initialize();
        }

        /// <summary>
        /// Инициализация обработчиков событий
        /// </summary>
        protected void Initialize()
        {
            // Временно переопределяем компоновку
            SuspendLayout();
            // Переопределяем стили существующих элементов
            SetStyle(ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw
                | ControlStyles.UserMouse
                | ControlStyles.StandardClick
                | ControlStyles.StandardDoubleClick, true);
            // Перрехватываем собственные события
            notifyText.MouseClick += new MouseEventHandler(notifyText_MouseClick);
            // The label's capture events are re-raised by this item so the list sees them as item
            // events.
            notifyText.NotifyItemActivating += new EventHandler<NotifyItemActivatingEventArgs>(notifyText_NotifyItemActivating);
            notifyText.NotifyItemActivated += new MouseEventHandler(notifyText_NotifyItemActivated);
            notifyText.NotifyItemDeactivating += new EventHandler<NotifyItemDeactivatingEventArgs>(notifyText_NotifyItemDeactivating);
            notifyText.NotifyItemDeactivated += new EventHandler(notifyText_NotifyItemDeactivated);
            // Восстанавливаем состояние компонента
            ResumeLayout(false);
        }
        /// <summary>
        /// Копирования содержимого из сообщения в буфер обмена
        /// </summary>
        protected void copyToClipbordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText takes no null or empty text and needs an STA thread; the menu
            // click runs on the UI thread.
            Clipboard.SetText(notifyText.Text, TextDataFormat.UnicodeText);
        }
        /// <summary>
        /// Определяет вызов контекста при нажатии на надпись сообщения
        /// </summary>
        protected void notifyText_MouseClick(object sender, MouseEventArgs e)
        {
            // Вызываем контекст для отображения
            if (NotifyItemClicked != null) NotifyItemClicked(this, e);
        }
        /// <summary>
        /// Освобождена метка
        /// </summary>
        protected void notifyText_NotifyItemDeactivated(object sender, EventArgs e)
        {
            // Событие освобождения метки
            if (NotifyItemDeactivated != null) NotifyItemDeactivated(this, e);
        }
        /// <summary>
        /// Захвачена метка
        /// </summary>
        protected void notifyText_NotifyItemActivated(object sender, MouseEventArgs e)
        {
            // Событие захвата метки
            if (NotifyItemActivated != null) NotifyItemActivated(sender, e);
        }
        /// <summary>
        /// Освобождается метка
        /// </summary>
        protected void notifyText_NotifyItemDeactivating(object sender, NotifyItemDeactivatingEventArgs e)
        {
            // Событие освобождения метки
            if (NotifyItemDeactivating != null) NotifyItemDeactivating(sender, e);
        }
        /// <summary>
        /// Захвачена метка
        /// </summary>
        protected void notifyText_NotifyItemActivating(object sender, NotifyItemActivatingEventArgs e)
        {
            // Событие захвата метки
            if (NotifyItemActivating != null) NotifyItemActivating(sender, e);
        }
    }
}
