/*
 * Paints a PictureBox with a linear gradient from StartColor to EndColor in the direction set by
 * LinearGradientMode. Colors left empty are filled from system colors on the first paint, and
 * OnPaint draws the gradient after the base PictureBox painting.
 */
using RallaLix.Model.utils;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Leaf.Controls.NotifyFrame
{
    /// <summary>
    /// Класс определяет фрейм с заданным градиентом
    /// </summary>
    public partial class NotifyHeaderBackground : PictureBox
    {
        #region === CONSTANTS === //
        /// <summary>
        /// Index passed to Win32API.GetSysColor to get the default start color.
        /// </summary>
        protected const int COLOR_GRADIENTINACTIVECAPTION = 28;
        #endregion

        #region === VARIABLES === //
        /// <summary>
        /// Color.Empty means not set: DrawBackground replaces it with a system color on the next
        /// paint and keeps that value afterwards.
        /// </summary>
        protected Color startColor = Color.Empty;
        protected Color endColor = Color.Empty;
        /// <summary>
        /// If never set, this stays Horizontal, the enum's zero value.
        /// </summary>
        protected LinearGradientMode linearGradientMode;
        #endregion

        #region === PROPERTIES === //
        /// <summary>
        /// Определяет начальное значение цвета градиента
        /// </summary>
        public Color StartColor
        {
            get { return startColor; }
            set { startColor = value; }
        }
        /// <summary>
        /// Определяет конечное значение цвета градиента
        /// </summary>
        public Color EndColor
        {
            get { return endColor; }
            set { endColor = value; }
        }
        /// <summary>
        /// Определяет перспективу градиента
        /// </summary>
        public LinearGradientMode LinearGradientMode
        {
            get { return linearGradientMode; }
            set { linearGradientMode = value; }
        }
        #endregion

        /// <summary>
        /// Конструктор инициализации формы
        /// </summary>
        public NotifyHeaderBackground()
        {
            InitializeComponent();
            // Инициализируем компонент
            Initialize();
        }
        /// <summary>
        /// Инициализация компонента фрейма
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
        /// <summary>
        /// Отрисовка фона
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Base painting runs first, so the gradient fill covers the image and anything the
            // Paint handlers drew.
            base.OnPaint(pe);
            // Рисуем заливку фона
            DrawBackground(pe);
        }
        /// <summary>
        /// Отрисовка фона
        /// </summary>
        public void DrawBackground(PaintEventArgs pe)
        {
            if (startColor == Color.Empty)
            {
                int cr = Win32API.GetSysColor(COLOR_GRADIENTINACTIVECAPTION);
                // Bytes are read as red, green and blue from the lowest byte up; for example, cr =
                // 0x00C08040 gives R=0x40, G=0x80, B=0xC0.
                startColor = Color.FromArgb(cr & 0xFF, cr >> 8 & 0xFF, cr >> 16 & 0xFF);
            }
            if (endColor == Color.Empty) endColor = Color.FromKnownColor(KnownColor.InactiveCaption);

            Rectangle clientRect = ClientRectangle;
            // The gradient rectangle starts one pixel left of the client area and keeps the same
            // width.
            Rectangle rect = new Rectangle(clientRect.X - 1, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);
            // Создаем заливку фона
            if (rect.Width > 0 && rect.Height > 0)
            {
                // Only positive sizes reach here, because LinearGradientBrush rejects an empty
                // rectangle. The brush spans the whole control but only ClipRectangle is filled,
                // so partial repaints stay aligned with the full gradient.
                using (LinearGradientBrush brush = new LinearGradientBrush(rect, startColor, endColor, linearGradientMode))
                    pe.Graphics.FillRectangle(brush, pe.ClipRectangle);
            }
        }
    }
}
