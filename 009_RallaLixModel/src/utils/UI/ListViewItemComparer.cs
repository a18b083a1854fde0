using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace RallaLix.Model.utils.UI
{
    /// <summary>
    /// Реализация сортировщика значениий на текущей колонке типа String
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        protected int ColumnToSort;
        protected SortOrder OrderOfSort;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ListViewItemComparer()
        {
            // Column 0 is the item's own text. With order None, results are ascending.
            ColumnToSort = 0;
            OrderOfSort = SortOrder.None;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="column">Колонка</param>
        public ListViewItemComparer(int column)
            : this()
        {
            ColumnToSort = column;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="column">Колонка</param>
        /// <param name="sortOrder">Прямой или обратный порядок сортировки</param>
        public ListViewItemComparer(int column, SortOrder sortOrder)
            : this(column)
        {
            OrderOfSort = sortOrder;
        }

        /// <summary>
        /// Реализация сравнения 2х значений String 
        /// </summary>
        /// <param name="x">Первое значение</param>
        /// <param name="y">Второе значение</param>
        /// <returns>Результат сравнения</returns>
        public virtual Int32 Compare(Object x, Object y)
        {
            Int32 result; 
            var item1 = (ListViewItem)x;
            var item2 = (ListViewItem)y;
            // String.Compare is case- and culture-sensitive. An item with fewer sub-items than
            // ColumnToSort throws ArgumentOutOfRangeException.
            result = String.Compare(item1.SubItems[ColumnToSort].Text, item2.SubItems[ColumnToSort].Text);
            if (OrderOfSort == SortOrder.Ascending)
                return result;
            if (OrderOfSort == SortOrder.Descending)
                return (-result);
            // Any order other than Descending sorts ascending.
            return result;
        }

        /// <summary>
        /// Свойство, позволяя установить текущую сортируемую колонку
        /// </summary>
        public int SortColumn
        {
            // Changing the column or order does not re-sort by itself; ListView.Sort must run
            // again.
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        /// <summary>
        /// Позволяет установить порядок сортировки
        /// </summary>
        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
    }

    /// <summary>
    /// Сортировщик по типам файлов
    /// </summary>
    public class ListViewItemComparerForFileName : ListViewItemComparer
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ListViewItemComparerForFileName() : base() {  }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="column">Колонка</param>
        public ListViewItemComparerForFileName(int column) : base(column) { }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="column">Колонка</param>
        /// <param name="sortOrder">Прямой или обратный порядок сортировки</param>
        public ListViewItemComparerForFileName(int column, SortOrder sortOrder) : base(column, sortOrder) { }

        /// <summary>
        /// Переопределение сравнение значений колонки
        /// </summary>
        /// <param name="x">Первый элемент</param>
        /// <param name="y">Второй элемент</param>
        /// <returns>Результат сравнения</returns>
        public override Int32 Compare(Object x, Object y)
        {
            var item1 = (ListViewItem)x;
            var item2 = (ListViewItem)y;
            // A name without an extension gives "" and sorts first when ascending. FileInfo throws
            // on empty text or invalid path characters.
            Int32 result = String.Compare(new FileInfo (((ListViewItem)x).SubItems[ColumnToSort].Text).Extension, new FileInfo (((ListViewItem)y).SubItems[ColumnToSort].Text).Extension);
            if (OrderOfSort == SortOrder.Ascending)
                return result;
            if (OrderOfSort == SortOrder.Descending)
                return (-result);
            return result;
        }
    }
}
