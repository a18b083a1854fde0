/*
 * A fixed-size table of icon slots indexed from 0 to capacity-1. AddIcon fills only an empty slot.
 * The indexer stores the last id read in CurrentId, which starts at -1. Dispose drops the
 * references without disposing the icons.
 */
using System;
using System.Drawing;

namespace RallaLix.Model.utils
{
	public class SysTrayIconContainer : IDisposable
	{
		protected Icon[] Icons;
		public int CurrentId;

		public SysTrayIconContainer(int capacity)
		{
			Icons = new Icon[capacity];
			CurrentId = -1;
		}

		public	void AddIcon(Icon icon, int Id)
		{
			if(Icons[Id] == null)
				Icons[Id] = icon;
		}

		public	void Remove(int Id)
		{
			Icons[Id] = null;
		}

		public Icon this[int id]
		{
			get
			{
				CurrentId = id;
				return Icons[CurrentId];
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (Icons != null)
			{
				for (int i = 0; i < Icons.Length; i++)
				{
					if (Icons[i] != null)
					{
						Icons[i] =  null;
					}
				}
			}
			Icons = null;
		}

		#endregion
	}
}
