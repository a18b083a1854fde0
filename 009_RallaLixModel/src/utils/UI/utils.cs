using System;
using System.Windows;
using System.Windows.Forms;

using RallaLix.Model.Properties;

namespace RallaLix.Model.utils.UI
{
	#region Комбобокс
	/// <summary>
	/// ComboBoxMember
	/// </summary>
	public class ComboBoxMember : IDisposable
	{
		private String Name_;
		private Object Value_;
		private Object Tag_;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="displayMember">Строка, отображаемая в комбо</param>
		/// <param name="valueMember">Строка-параметр, выбранной характеристики</param>
		public ComboBoxMember(string displayMember, object valueMember)
		{
			// Tag stays null with this constructor.
			Name_ = displayMember;
			Value_ = valueMember;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="displayMember">Строка, отображаемая в комбо</param>
		/// <param name="valueMember">Строка-параметр, выбранной характеристики</param>
		/// <param name="tag">Параметр, связанный с выбором</param>
		public ComboBoxMember(string displayMember, object valueMember, object tag)
		{
			Name_ = displayMember;
			Value_ = valueMember;
			Tag_ = tag;
		}

		/// <summary>
		/// Строка, отображаемая в комбо
		/// </summary>
		public string Name
		{
			get
			{
				return Name_;
			}
		}

		/// <summary>
		/// Строка-параметр, выбранной характеристики
		/// </summary>
		public object Value
		{
			get
			{
				return Value_;
			}
		}

		/// <summary>
		/// Параметр, связанный с выбором
		/// </summary>
		public object Tag
		{
			get
			{
				return Tag_;
			}
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// Only the references are reset; the value and tag objects are not disposed.
			Name_ = string.Empty;
			Value_ = null;
			Tag_ = null;
		}
	}
	#endregion

    #region TabControlExt
    public class TabControlExt : TabControl
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+Tab, and Ctrl+Shift+Tab since Control is still set, is swallowed so the
            // keyboard cannot switch pages.
            if (e.Control && e.KeyCode == Keys.Tab)
                return;
            base.OnKeyDown(e);   
        }
    }
    #endregion
}
