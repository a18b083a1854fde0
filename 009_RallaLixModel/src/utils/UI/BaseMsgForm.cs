/*
 * Serves as the base for message-style forms that size themselves to their text. ResizeTextControl
 * measures each newline-separated line in the control's font and chooses a width between the
 * control's current width and 650 pixels. It then counts the rows the text needs after wrapping
 * and passes the resulting size to the derived form's NewSize. Derived forms supply Show, which
 * builds the returned IDialogResultExt.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using RallaLix.Model.Properties;

namespace RallaLix.Model.utils.UI
{
	public abstract class BaseMsgForm: Form, IBaseWindow
	{
		protected const Int32 maxWidthWindow = 650;
		protected DialogResultExt<Object> dResult;

		protected abstract void NewSize(Size newSize);
		public abstract IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params Object[] Data);

		/// <summary>
		/// Определяет в зависимости от текста , какие должны быть размеры у контрола
		/// </summary>
		/// <param name="text"></param>
		/// <param name="lblMessage"></param>
		protected virtual void ResizeTextControl(string text, Control lblMessage)
		{
			string[] Text = GetSubString(text);

			Graphics GraphicSystemObject = lblMessage.CreateGraphics();
			Size NewMessageFieldSize = new Size(0, 0);
			Int32 CountRow = Text.Length;
			Int32 width, lineWidth;
			foreach (String line in Text)
			{
				SizeF dimens = GraphicSystemObject.MeasureString(line, lblMessage.Font);
				width = Convert.ToInt32(dimens.Width);
				if (NewMessageFieldSize.Width < width)
					NewMessageFieldSize.Width = width;
			}
			// Row height comes from measuring a single character, so every line is assumed to have
			// the same height.
			SizeF dimens1 = GraphicSystemObject.MeasureString("a", lblMessage.Font);
			
			NewMessageFieldSize.Height = Convert.ToInt32(dimens1.Height);
			// The width never drops below the control's own width and is capped at maxWidthWindow;
			// lines wider than the cap are counted as wrapped below.
			if (NewMessageFieldSize.Width <= lblMessage.Width)
				NewMessageFieldSize.Width = lblMessage.Width;
			else
				if (NewMessageFieldSize.Width > maxWidthWindow)
					NewMessageFieldSize.Width = maxWidthWindow;

			Int32 wrappedRows = 0;
			Int32 longRows = 0;
			foreach (String line in Text)
			{
				lineWidth = Convert.ToInt32((GraphicSystemObject.MeasureString(line, lblMessage.Font)).Width);
				if (lineWidth > NewMessageFieldSize.Width)
				{
					longRows++;
					// An over-wide line counts as the ceiling of lineWidth / width rows. For
					// example, 1300 px at a 650 px width gives a ratio of 2.0 and 2 rows, and 1400
					// px gives 2.15 and 3 rows.
					Double ratio = Convert.ToDouble(lineWidth) / Convert.ToDouble(NewMessageFieldSize.Width);
					if (ratio > Convert.ToInt32(ratio))
						wrappedRows += (Convert.ToInt32(ratio) + 1);
					else
						wrappedRows += Convert.ToInt32(ratio);
				}
			}
			
			// Each over-wide line is replaced by its wrapped row count. For example, 4 lines where
			// one needs 3 rows gives 4 - 1 + 3 = 6 rows.
			CountRow = CountRow - longRows + wrappedRows;
			NewMessageFieldSize.Height = CountRow * NewMessageFieldSize.Height;
			if (NewMessageFieldSize.Height <= lblMessage.Height)
				NewMessageFieldSize.Height = lblMessage.Height;
			GraphicSystemObject.Dispose();
			ArrayClear(Text);

			NewSize(NewMessageFieldSize);
		}

		/// <summary>
		/// Разделить строку на несколько частей
		/// </summary>
		/// <param name="text">Основная строка</param>
		protected virtual String[] GetSubString(string text)
		{
			// Only '\n' splits the text, so with CRLF input each part keeps a trailing '\r', which
			// is measured along with the line.
			Char[] ch = "\n".ToCharArray();
			String[] Text = text.Split(ch);
			return Text;
		}

		/// <summary>
		/// Очистить массив
		/// </summary>
		/// <param name="Text">Массив</param>
		protected virtual void ArrayClear(String[] Text)
		{
			for (Int32 i = 0; Text.Length > i; i++)
				Text[i] = null;
			Text = null;
		}

		#region IBaseWIndow Members

		private EventHandler safetyWindowEvent;
		public virtual event EventHandler SafetyWindowEvent
		{
			add { safetyWindowEvent += value; }
			remove { safetyWindowEvent -= value; }
		}

		#endregion
	}
}
