using System.Windows.Forms;

namespace Utils.controls
{
	/// <summary>
	/// The font dialog, shown over the form that opens it.
	/// </summary>
	public class FontForm : FontDialog
	{
		private Form owner;

		public FontForm(Form owner)
		{
			this.owner = owner;
		}

		public new DialogResult ShowDialog()
		{
			return ShowDialog(owner);
		}
	}
}
