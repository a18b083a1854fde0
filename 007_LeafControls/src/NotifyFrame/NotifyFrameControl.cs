using System;
using System.Windows.Forms;
using RallaLix.Model.Collection;

namespace Leaf.Controls.NotifyFrame
{
    /// <summary>
    /// Класс определяет фрейм со списком сообщений
    /// </summary>
    public partial class NotifyFrameControl : NotifyBaseFrameControl
    {
        #region === PROPERTIES === //
        /// <summary>
        /// Определяет логотип - картинку в часте окна списка уведомлений
        /// </summary>
        public override System.Drawing.Image LogoImage
        {
            // The picture box is docked left at 32 px wide with StretchImage, so any image is
            // scaled to that strip.
            get { return pctLogo.Image; }
            set { pctLogo.Image = value; }
        }
        /// <summary>
        /// Определяет количество элементов в списке
        /// </summary>
        public override int ItemsCount
        {
            // The list frame holds the count; the header only keeps a copy.
            get { return notifyListFrame.ItemsCount; }
        }
        /// <summary>
        /// Определяет начальный цвет зоны заголовка списка
        /// </summary>
        public System.Drawing.Color HeaderStartColor
        {
            // Initialize sets this to White after the designer value, so the designer colour never
            // shows.
            get { return notifyListHeader.StartColor; }
            set { notifyListHeader.StartColor = value; }
        }
        /// <summary>
        /// Определяет конечный цвет зоны заголовка списка
        /// </summary>
        public System.Drawing.Color HeaderEndColor
        {
            get { return notifyListHeader.EndColor; }
            set { notifyListHeader.EndColor = value; }
        }
        #endregion

        #region === HANDLERS === //
        /// <summary>
        /// Событие определяет вызов при захвате полосы прокрутки
        /// </summary>
        public event ScrollEventHandler Scroll
        {
            // Subscriptions made once the header is missing or disposed are dropped without an
            // error, and so are removals.
            add { if (notifyListHeader != null && !notifyListHeader.IsDisposed) notifyListHeader.Scroll += value; }
            remove { if (notifyListHeader != null && !notifyListHeader.IsDisposed) notifyListHeader.Scroll -= value; }
        }
        /// <summary>
        /// Событие определяет момент, когда происходит переход на другую позицию списка
        /// и св-во содержит предыдущее и последующее значения
        /// </summary>
        public event EventHandler<NotifyListScrolledArgs> Scrolled
        {
            // Only disposal is checked here. The list frame is created in InitializeComponent
            // before any outside code can subscribe.
            add { if (!notifyListFrame.IsDisposed) notifyListFrame.Scrolled += value; }
            remove { if (!notifyListFrame.IsDisposed) notifyListFrame.Scrolled -= value; }
        }
        /// <summary>
        /// Событие определяет вызов при захвате элемента уведомлений
        /// </summary>
        public event MouseEventHandler NotifyItemActivated
        {
            // Handlers are attached straight to the inner list frame; this control keeps no
            // handler list of its own.
            add { notifyListFrame.NotifyItemActivated += value; }
            remove { notifyListFrame.NotifyItemActivated -= value; }
        }
        /// <summary>
        /// Событие определяет вызов при освобождении элемента уведомлений
        /// </summary>
        public event EventHandler NotifyItemDeactivated
        {
            add { notifyListFrame.NotifyItemDeactivated += value; }
            remove { notifyListFrame.NotifyItemDeactivated -= value; }
        }
        /// <summary>
        /// Событие определяет вызов непосредтственно при захвате определенного элемента уведомлений
        /// </summary>
        public event EventHandler<NotifyItemActivatingEventArgs> NotifyItemActivating
        {
            add { notifyListFrame.NotifyItemActivating += value; }
            remove { notifyListFrame.NotifyItemActivating -= value; }
        }
        /// <summary>
        /// Событие определяет момент освобождения элемента из состояния захвата 
        /// с определением их источника
        /// </summary>
        public event EventHandler<NotifyItemDeactivatingEventArgs> NotifyItemDeactivating
        {
            add { notifyListFrame.NotifyItemDeactivating += value; }
            remove { notifyListFrame.NotifyItemDeactivating -= value; }
        }
        /// <summary>
        /// Событие определяет момент появления в списке нового элемента
        /// </summary>
        public override event EventHandler<LeafQueueChangedEventArgs> NotifyListChanged
        {
            add { if (notifyListFrame != null && !notifyListFrame.IsDisposed) notifyListFrame.NotifyListChanged += value; }
            remove { if (notifyListFrame != null && !notifyListFrame.IsDisposed) notifyListFrame.NotifyListChanged -= value; }
        }
        /// <summary>
        /// Событие определяет момент нажатия мыши на элемент списка
        /// </summary>
        public event MouseEventHandler NotifyItemClicked
        {
            add { notifyListFrame.NotifyItemClicked += value; }
            remove { notifyListFrame.NotifyItemClicked -= value; }
        }
        #endregion

        #region === HANDLERS === //
        /// <summary>
        /// Изменение значение полосы прокрутки
        /// </summary>
        protected void notifyListHeader_Scroll(object sender, ScrollEventArgs e)
        {
            // Scrolling up also covers a finished scroll that stays at 0, e.g. Old=0, New=0,
            // EndScroll, so the list still gets an up request when the bar is already at the top.
            // Equal values in any other case do nothing.
            if (e.NewValue < e.OldValue || 
                (e.NewValue == e.OldValue && e.OldValue == 0 && e.Type == ScrollEventType.EndScroll))
            {
                // Если может произойти перемещение наверх
                notifyListFrame.ScrollUp();
            }
            else if (e.NewValue > e.OldValue)
            {
                // Если может произойти перемещение вниз
                notifyListFrame.ScrollDown();
            }
        }
        protected void notifyListFrame_NotifyItemClicked(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Обновление, когда в уведомлениях произошло изменение, на линии добавился новый элемент
        /// </summary>
        protected void notifyListFrame_NotifyListChanged(object sender, LeafQueueChangedEventArgs e)
        {
            // Invalidate only queues a repaint; Update paints it right away, so the new count is
            // shown before control returns to the caller.
            notifyListHeader.Invalidate();
            notifyListHeader.Update();
        }
        #endregion

        /// <summary>
        /// Конструктор инициализации контрола
        /// </summary>
        public NotifyFrameControl()
        {
            // Must run before Initialize, which uses notifyListFrame and notifyListHeader and
            // would hit null fields without it.
            InitializeComponent();
            // Инициализируем компонент
            Initialize();
        }
        /// <summary>
        /// Инициализация событий контрола
        /// </summary>
        protected void Initialize()
        {
            // Временно переопределяем
            SuspendLayout();
            // Определяем стили
            SetStyle(ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw
                | ControlStyles.UserMouse
                | ControlStyles.StandardClick
                | ControlStyles.StandardDoubleClick, true);
            // Переопределяем некоторые значения во фрейме заголовка
            notifyListHeader.StartColor = System.Drawing.Color.White;
            // Инициализируем обработчики событий
            notifyListFrame.NotifyItemClicked += new MouseEventHandler(notifyListFrame_NotifyItemClicked);
            // Every list change repaints the header through this handler. The header's count
            // itself is set only by the add, remove and clear methods below.
            notifyListFrame.NotifyListChanged += new EventHandler<LeafQueueChangedEventArgs>(notifyListFrame_NotifyListChanged);
            // Восстанавливаем состояние компонента
            ResumeLayout(false);
        }
        /// <summary>
        /// Добавление нового сообщения (объекта) к списку
        /// </summary>
        /// <param name="notification"></param>
        public override bool AddNotification(string marker, string notification)
        {
            // Добавляем элемент
            bool added = notifyListFrame.AddItem(marker, notification, NotifyItemType.FlashButton);
            // Задействуем количество элементов
            notifyListHeader.ItemsCount = notifyListFrame.ItemsCount;
            // The count is copied even when AddItem returns false. The header never reads the
            // list, so any new path that changes the list must copy ItemsCount as well.
            return added;
        }
        /// <summary>
        /// Удаление существующего сообщения
        /// </summary>
        /// <param name="marker"></param>
        public override void RemodeNotification(string marker)
        {
            // Удаляем элемент
            notifyListFrame.RemoveItem(marker);
            // Задействуем количество элементов
            notifyListHeader.ItemsCount = notifyListFrame.ItemsCount;
        }
        /// <summary>
        /// Очистка всего списка сообщений
        /// </summary>
        public override void ClearNotifications()
        {
            // Очищаем лист
            notifyListFrame.Clear();
            // Задействуем количество элементов
            notifyListHeader.ItemsCount = notifyListFrame.ItemsCount;
        }
    }
}
