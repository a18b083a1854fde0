using System.Windows.Forms;

namespace Utils.controls
{
	/// <summary>
	/// The colour dialog, shown over the form that opens it.
	/// </summary>
	public class ColorForm : ColorDialog
	{
		private Form owner;

		public ColorForm(Form owner)
		{
			this.owner = owner;
		}

		public new DialogResult ShowDialog()
		{
			return ShowDialog(owner);
		}
	}
}
