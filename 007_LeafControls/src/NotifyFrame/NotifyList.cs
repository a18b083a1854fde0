using System.Windows.Forms;

namespace Leaf.Controls.NotifyFrame
{
    /// <summary>
    /// Класс определяет фрейм со списком сообщений
    /// </summary>
    public partial class NotifyList : TableLayoutPanel
    {
        /// <summary>
        /// Конструктор инициализации
        /// </summary>
        public NotifyList()
        {
            // Creates the component container before Initialize sets the styles.
            InitializeComponent();
            // Инициализируем компонент
            Initialize();
        }

        /// <summary>
        /// Отрисовка компонента
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // No drawing of its own; the override only passes to TableLayoutPanel, with the
            // double-buffer styles set in Initialize.
            base.OnPaint(pe);
        }
        /// <summary>
        /// Инициализация родительского окна сообщений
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
            // Восстанавливаем состояние компонента
            ResumeLayout(false);
        }
    }
}
