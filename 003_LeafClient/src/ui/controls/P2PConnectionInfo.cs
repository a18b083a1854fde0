/*
 * Keeps a process-wide registry of per-user peer connection records in one static list, and every
 * lookup scans it by user id. VirtualP2PConn objects find their user's record here to move its
 * trying and virtual counters, and MemberNode reads IsProxy from it, so a user's record must exist
 * before those calls. SetNewP2PConnState drives each record's IsReallyP2PConn flag. Each change of
 * that flag turns the instant-messaging window for that user on or off, and a change to false also
 * clears the stored IP.
 */
namespace LeafClient.ui.controls
{
	using System.Collections.Generic;

	using RallaLix.Model;
	using RallaLix.Model.plugin.IM;
	using RallaLix.Model.utils;

	using utils.plugins;
	using Utils;

	public abstract class ReallyP2PConnMap // data structure definition
	{
		static List<ReallyP2PConn> map = new List<ReallyP2PConn>();

		/// <summary>
		/// Duplicate ids are ignored, so the first record for a user is kept.
		/// </summary>
		public static void AddUser(string userId, string FName, string LName)
		{
			bool contains = false;
			foreach (var item in map)
			{
				if (item.UserId == userId)
				{
					contains = true;
				}
			}
			if (!contains)
			{
				map.Add(new ReallyP2PConn(userId, FName, LName));
			}
		}

		/// <summary>
		/// If no record matches, null is passed to Remove and the list is left as it is.
		/// </summary>
		public static void RemoveUser(string userId)
		{
			ReallyP2PConn foundItem = null;
			foreach (var item in map)
			{
				if (item.UserId == userId)
				{
					foundItem = item;
				}
			}
			map.Remove(foundItem);
		}

		public static void Clear()
		{
			// The old list is emptied before it is replaced, so a list obtained earlier from
			// GetConns is emptied too.
			map.Clear();
			map = new List<ReallyP2PConn>();
		}

		/// <summary>
		/// Returns ReallyP2PConn struct by user id
		/// </summary>
		public static ReallyP2PConn GetConn(string userId)
		{
			var finded = map.Find(
				delegate(ReallyP2PConn temp)
				{
					return temp.UserId == userId;
				} );

			// Returns null when the user was never added. Callers that dereference the result need
			// the user registered first.
			return finded == null ? null : finded;
		}

		/// <summary>
		/// Returns user id by hostname
		/// </summary>
		public static string GetUserIdByIp(string hostname)
		{
			// Matches the stored IP text exactly, and an unknown address gives an empty string.
			var finded = map.Find(
				delegate(ReallyP2PConn temp)
				{
					return temp.IP == hostname;
				} );

			return finded != null ? finded.UserId : string.Empty;
		}

		/// <summary>
		/// Returns hostname by user id
		/// </summary>
		public static string GetIpByUserId(string userId)
		{
			var finded = map.Find(
				delegate(ReallyP2PConn temp)
				{
					return temp.UserId == userId;
				});

			return finded != null ? finded.IP : string.Empty;
		}

		/// <summary>
		///  Returns all entries for struct ReallyP2PConn
		/// </summary>
		public static List<ReallyP2PConn> GetConns()
		{
			// Returns the live list rather than a copy, so changes made by callers alter the
			// registry.
			return map;
		}

		public static int GetReallyConnCount()
		{
			var count = 0;
			map.ForEach(delegate(ReallyP2PConn obj) { if (obj.IsReallyP2PConn) count++; });
			return count;
		}



		/// <summary>
		/// Set new P2P connection state
		/// </summary>
		public static void SetNewP2PConnState(string userId, P2PCONN_STATE p2pConnSate)
		{
			// Connected and Disconnected also flip IsReallyP2PConn, which enables or disables the
			// IM window. Other states only record CurrentConnection.
			map.ForEach(delegate(ReallyP2PConn obj)
			{
				if (obj.UserId == userId)
				{
					obj.CurrentConnection = p2pConnSate;

					if (p2pConnSate == P2PCONN_STATE.Connected)
					{
						obj.IsReallyP2PConn = true;
					}
					else if (p2pConnSate == P2PCONN_STATE.Disconnected)
					{
						obj.IsReallyP2PConn = false;
					}
				}
			});
		}

		/// <summary>
		/// Get P2P connection state
		/// </summary>
		public static P2PCONN_STATE GetP2PConnState(string userId)
		{
			foreach (var obj in map)
			{
				if (obj.UserId == userId)
				{
					return obj.CurrentConnection;
				}
			}

			// Users not in the registry report Disconnected.
			return P2PCONN_STATE.Disconnected;
		}

		/// <summary>
		/// get users by pp2 connection state
		/// </summary>
		public static List<string> GetUsers(P2PCONN_STATE p2pConnSate)
		{
			var accList = new List<string>();
			foreach (var item in map)
			{
				if (item.CurrentConnection == p2pConnSate)
				{
					accList.Add(item.UserId);
				}
			}

			return accList;
		}

		public static List<ReallyP2PConn> LimitedConnectedUsers()
		{
			var accList = new List<ReallyP2PConn>();
			foreach (var item in GetConns())
			{
				// Keeps only proxy records shared by more than one virtual connection.
				if (item.IsProxy && item.CountVirtualP2PConn > 1)
				{
					accList.Add(item);
				}
			}

			return accList;
		}
	}

	public class ReallyP2PConn
	{
		private bool isReallyP2PConn;
		private int _CountTryingP2PConn;

		public int CountTryingP2PConn
		{
			get
			{
				return _CountTryingP2PConn;
			}

			set
			{
				// Every assignment, increments and decrements alike, logs the new count with the
				// user id.
				_CountTryingP2PConn = value;
				((Configuration)Utils.Utils.LeafConfiguration.Instance).ToConsole("Current count of the connection trying is {0} for user - {1}", new string[] { _CountTryingP2PConn.ToString(), UserId });
			}
		}
		public string UserId = string.Empty;
		public string FullName = string.Empty;
		public int CountVirtualP2PConn = 0;
		public P2PCONN_STATE CurrentConnection = P2PCONN_STATE.Disconnected;

		public string IP = string.Empty;
		public bool IsProxy = false;
		/// <summary>
		/// Acts only on a real change. When the IM plugin is not loaded the window step is skipped,
		/// but the IP is still cleared on the change to false.
		/// </summary>
		public bool IsReallyP2PConn
		{
			get { return isReallyP2PConn; }
			set
			{
				if (isReallyP2PConn != value)
				{
					isReallyP2PConn = value;

					if (isReallyP2PConn == false)
					{
						IP = string.Empty;
						var plugin = (IIMManager)PluginManager.Instance.GetPlugin(ObdaRa.Utils.PLUGINID.IM);
						if (plugin != null)
						{
							plugin.IMWindow.Enable(UserId, false);
						}
					}
					else
					{
						var plugin = (IIMManager)PluginManager.Instance.GetPlugin(ObdaRa.Utils.PLUGINID.IM);
						if (plugin != null)
						{
							plugin.IMWindow.Enable(UserId, true);
						}
					}
				}
			}
		}

		public ReallyP2PConn(string userId, string FName, string LName)
		{
			UserId = userId;
			FullName = string.Format("{0} {1}", FName, LName);
		}
	}
}
