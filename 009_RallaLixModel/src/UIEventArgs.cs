/*
 * Base event arguments that hold a numeric message id and a Hashtable of extra values. Because the
 * class derives from MarshalByRefObject, instances cross remoting boundaries by reference.
 */
#region Using directives

using System;
using System.Collections;

#endregion

namespace RallaLix.Model
{
	public class UIEventArgs : MarshalByRefObject 
	{
		public int MsgId;

		public Hashtable hash = new Hashtable();

		public UIEventArgs()
		{
		}

		public UIEventArgs(int msgID)
		{
			MsgId = msgID;
		}

		public UIEventArgs(int msgID, string message)
		{
			MsgId = msgID;
			hash["NTFY_STR"] = message;
		}
	}
}
