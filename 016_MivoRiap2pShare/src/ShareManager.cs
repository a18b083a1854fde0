/*
 * Keeps the local share list in memory and mirrors it to XML files under DefaultPath\shares\list.
 * It also speaks a line-based text protocol with peers: requests are separated by CRLF, fields by
 * '|', and fields read as key=value. Response parses each incoming request and returns the reply
 * text. Along the way it stores the peer's shares per user in remShares and game info in games,
 * and raises events through the stored callback with a Hashtable whose "typeCallback" entry names
 * the event. Outgoing requests go through UserConnection and carry Username as userId. Networks
 * registered with AddNetwork decide whether an incoming CONNECT is accepted.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Sockets;
using MivoRia.p2p.Share;
using RallaLix.Model;
using RallaLix.Model.utils;
using RallaLix.Model.Collection;
using System.Threading;

#region Class ShareManager
namespace MivoRia.p2p.Share
{
    public class ShareManager
    {
        #region Constructor
        /// <summary>
        /// data must hold string values under "LocalSettings", "ApplicationData" and "Username"; a
        /// missing key leaves that value null. DefaultPath is set before LoadShareTypes and
        /// LoadShares run, because both build their paths from it.
        /// </summary>
        public ShareManager(Hashtable data, Delegate callback)
        {
            this.DefaultPath = (String)data["LocalSettings"];
            this.appData = (String)data["ApplicationData"];
            this.Username = (String)data["Username"];
            this.callback = callback;
            LoadShareTypes();
            LoadShares();
            m_StoppedThread = new ManualResetEvent(false);
            m_StopThread = new ManualResetEvent(false);
            // Runs last, when both lists are loaded and both events exist.
            UserConnection.Initilize(this);
		}

		#endregion

        #region Private Methods
        /// <summary>
        /// Reads every file in DefaultPath\shares\config\types as XML and keys each parsed
        /// ShareType by type.Type.ToString(). The try wraps the whole loop, so the first unreadable
        /// file or duplicate key (Hashtable.Add throws on duplicates) ends loading. Types read
        /// before that point stay loaded, and the message goes to the console.
        /// </summary>
        private void LoadShareTypes()
        {
            try
            {
                string[] files = Directory.GetFiles(String.Format("{0}\\{1}",
                    DefaultPath, "shares\\config\\types"));
                for (int i = 0; i < files.Length; i++)
                {
                    ShareType type = new ShareType();
                    XmlDocument doc = new XmlDocument();
                    doc.Load(files[i]);
                    type = new ShareType();
                    type.fromXml(doc.OuterXml);
                    hashShareTypes.Add(type.Type.ToString(), type);
                }
            }
            catch (Exception err)
            {
                Configuration.Instance.ToConsole("******* When initializing ShareManager there occured exception (Method - LoadShareTypes(...): {0} ********", err.Message);
            }
        }

		/// <summary>
		/// Expects the layout shares\list\&lt;type folder&gt;\&lt;share folder&gt;\&lt;files&gt;.
		/// The type folder's name must be the decimal value of a Configuration.ShareType member,
		/// and that value picks the Share subclass. Every file in a share folder is loaded, but
		/// only those whose root element is "Share" become shares. Any exception ends the whole
		/// walk, and shares added so far are kept.
		/// </summary>
		public void LoadShares()
        {
            try
            {
                Share share = null;
                string[] directories = Directory.GetDirectories(String.Format("{0}\\{1}",
                    DefaultPath, "shares\\list"));
                for (int i = 0; i < directories.Length; i++)
                {
                    string[] subDirectories = Directory.GetDirectories(directories[i]);
                    for (int j = 0; j < subDirectories.Length; j++)
                    {
                        string[] files = Directory.GetFiles(subDirectories[j]);
                        for (int k = 0; k < files.Length; k++)
                        {
                            // GetNameFolder gives the last path segment; for example
                            // "C:\cfg\shares\list\2" gives "2", which is compared with each enum
                            // value turned into a string.
                            if (((int)Configuration.ShareType.FILE_SHARE).ToString() == GetNameFolder(directories[i]))
                            {
                                share = new FileShare();
                            }
                            else if (((int)Configuration.ShareType.XBOX_SHARE).ToString() == GetNameFolder(directories[i]))
                            {
                                share = new XboxShare();
                            }
                            else if (((int)Configuration.ShareType.WINDOWS_MEDIA_SHARE).ToString() == GetNameFolder(directories[i]))
                            {
                                share = new WindowsMediaShare();
                            }
                            else if (((int)Configuration.ShareType.RDC_SHARE).ToString() == GetNameFolder(directories[i]))
                            {
                                share = new RDCShare();
                            }
                            XmlDocument doc = new XmlDocument();
                            doc.Load(files[k]);
                            if (!(doc.OuterXml.Equals("")) && doc.DocumentElement.Name == "Share")
                            {
                                share.fromXml(doc.OuterXml);
                                // The access list sits next to the share file and is named by the
                                // share's NetId plus "access.xml". For example, NetId "n1" gives
                                // "<share folder>\n1access.xml".
                                string allowFile = String.Format("{0}\\{1}{2}",
                                        subDirectories[j], share.NetId, "access.xml");
                                if (File.Exists(allowFile))
                                {
                                    // Reuses the same XmlDocument; Load replaces its previous
                                    // content.
                                    doc.Load(allowFile);
                                    share.Alist.fromXml(doc.OuterXml);
                                }
                                shares.Add(share);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Configuration.Instance.ToConsole("******* When initializing ShareManager there occured exception (Method - LoadShares(...): {0} ********", err.Message);
            }
        }

		#endregion

        #region Properties
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string DefaultPath
        {
			get { return defaultPath; }
			set { defaultPath = value; }
        }

        /// <summary>
        /// Returns the live collection, not a copy.
        /// </summary>
        internal ShareCollection Shares
        {
            get { return this.shares; }
        }

		/// <summary>
		/// Keys are type.Type.ToString(), as set in LoadShareTypes.
		/// </summary>
		public Hashtable HashShareTypes
		{
            get { return hashShareTypes; }
		}

		#endregion

        /// <summary>
        /// Both events are reset first so a stop signal from an earlier StopServer does not reach
        /// the new thread. The ServerThread gets this method's callback, not the one stored by the
        /// constructor.
        /// </summary>
        public void StartServer(Delegate callback)
        {
            m_StopThread.Reset();
            m_StoppedThread.Reset();
            this.server = new ServerThread(this.m_StopThread, this.m_StoppedThread, callback);
        }

        /// <summary>
        /// Closes all user connections first, then signals the stop event only when a server thread
        /// exists and is alive. It does not wait on m_StoppedThread. Remote shares, networks and
        /// game info are cleared, but local shares stay.
        /// </summary>
        public void StopServer()
        {
            UserConnection.CloseAll();
            if (server != null && server.IsAlive)
            {
                m_StopThread.Set();
            }

            remShares.Clear();
            networks.Clear();
            games.Clear();
        }

        /// <summary>
        /// Gives back a new collection holding only userId's remote shares for netId. A user never
        /// seen gives an empty collection, not null.
        /// </summary>
        public ShareCollection GetRemoteShares(string userId, string netId)
        {
            ShareCollection shares = new ShareCollection(false);
            if (remShares[userId] == null)
            {
                return shares;
            }
            foreach (IShareBase share in (ShareCollection)remShares[userId])
            {
                if (share.NetId == netId)
                {
                    shares.Add(share);
                }
            }
            return shares;
        }


        #region Operations with shares
        /// <summary>
        /// Adds to memory first, then writes the files. AddShareToXml swallows every exception, so
        /// the in-memory add stands even when nothing reaches disk.
        /// </summary>
        public void AddShare(Share share)
        {
			this.shares.Add(share);
			this.AddShareToXml(share);
		}

        public void RemoveShare(Share share)
        {
            this.shares.Remove(share);
            RemoveShareFromXml(share);
        }

        /// <summary>
        /// Empties the list and deletes every share folder under every type folder; the type
        /// folders themselves remain.
        /// </summary>
        public void RemoveAllShares()
        {
            this.shares.Clear();
            ClearShareXml();
        }


        /// <summary>
        /// Returns the live collection. The overloads below build a new collection from it,
        /// filtered by network, type or access.
        /// </summary>
        public ShareCollection GetShares()
        {
            return this.shares;
        }

        public ShareCollection GetShares(string netId)
        {
            ShareCollection shares = new ShareCollection(false);
            foreach (Share share in this.Shares)
            {
                if (share.NetId == netId)
                {
                    shares.Add(share);
                }
            }
            return shares;
        }

        public ShareCollection GetShares(string netId, int type)
        {
            ShareCollection shares = new ShareCollection(false);
            foreach (Share share in this.Shares)
            {
                if (share.NetId == netId &&
                    share.Type == type)
                {
                    shares.Add(share);
                }
            }
            return shares;
        }

        public ShareCollection GetShares(int type)
        {
            ShareCollection shares = new ShareCollection(false);
            foreach (Share share in this.Shares)
            {
                if (share.Type == type)
                {
                    shares.Add(share);
                }
            }
            return shares;
        }

        /// <summary>
        /// Picks shares whose access list contains user_name. CreateResponseString uses it to
        /// choose which shares a requesting peer may see.
        /// </summary>
        public ShareCollection GetSharesByUserName(string user_name)
        {
            ShareCollection shares = new ShareCollection(false);
            foreach (Share share in this.Shares)
            {
                if (share.Alist.Contains(user_name))
                {
                    shares.Add(share);
                }
            }
            return shares;
        }

        #endregion


        #region Operations with AllowShare

        public ICollection GetAllowShare(Share share)
        {
            return share.Alist.Accesses;
        }

        /// <summary>
        /// Writes to DefaultPath\shares\list\&lt;Type&gt;\&lt;Name&gt;\&lt;NetId&gt;access.xml; for
        /// example Type 2, Name "Music", NetId "n1" gives "...\list\2\Music\n1access.xml". It
        /// returns false only when the share folder is missing or the old file can't be deleted. An
        /// undefined type or a null Name skips all work and still returns true.
        /// </summary>
        public bool AllowShare(Share share, string user_name)
        {
            String rootPath = String.Format("{0}\\{1}\\{2}",
                DefaultPath, "shares\\list", share.Type);
            if (share != null &&
                share.Type != (int)Configuration.ShareType.UNDEFINDED &&
                share.Name != null)
            {
                string subPath = String.Format("{0}\\{1}",
                    rootPath, share.Name);
                string fileName = String.Format("{0}\\{1}{2}",
                    subPath, share.NetId, "access.xml");
                // VerifyFile deletes the current access file, so the whole list is written again
                // from memory rather than patched.
                if (VerifyFile(subPath, fileName))
                {
                    share.Alist.Add(user_name);
                    CreateXml(fileName, share.Alist.toXml());
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same path and return rules as AllowShare. The user is removed from the in-memory list
        /// and the list is rewritten in full.
        /// </summary>
        public bool DisallowShare(Share share, string user_name)
        {
            String rootPath = String.Format("{0}\\{1}\\{2}",
                DefaultPath, "shares\\list", share.Type);
            if (share != null &&
                share.Type != (int)Configuration.ShareType.UNDEFINDED &&
                share.Name != null)
            {
                string subPath = String.Format("{0}\\{1}",
                    rootPath, share.Name);
                string fileName = String.Format("{0}\\{1}{2}",
                    subPath, share.NetId, "access.xml");
                if (VerifyFile(subPath, fileName))
                {
                    share.Alist.Remove(user_name);
                    CreateXml(fileName, share.Alist.toXml());
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same path and return rules as AllowShare. The list is emptied and saved as an empty
        /// list.
        /// </summary>
        public bool DisallowAllShare(Share share)
        {
            String rootPath = String.Format("{0}\\{1}\\{2}",
                DefaultPath, "shares\\list", share.Type);
            if (share != null &&
                share.Type != (int)Configuration.ShareType.UNDEFINDED &&
                share.Name != null)
            {
                string subPath = String.Format("{0}\\{1}",
                    rootPath, share.Name);
                string fileName = String.Format("{0}\\{1}{2}",
                    subPath, share.NetId, "access.xml");
                if (VerifyFile(subPath, fileName))
                {
                    share.Alist.Clear();
                    CreateXml(fileName, share.Alist.toXml());
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
        #region Verify XmlFile

        /// <summary>
        /// Returns false when the folder is missing or any IO call throws. Otherwise it deletes
        /// nameFile if present and returns true. Callers use it both to clear the way for a rewrite
        /// and, in RemoveShareFromXml, only to delete.
        /// </summary>
        private bool VerifyFile(string rootPath, string nameFile)
        {
            try
            {
                if (!Directory.Exists(rootPath))
                {
                    return (false);
                }
                if (File.Exists(nameFile))
                {
                    File.Delete(nameFile);
                }
                return (true);
            }
            catch
            {
                return (false);
            }
        }

        #endregion

        #region Operations with XmlShareFile
        /// <summary>
        /// Writes only into an existing type folder whose name equals s.Type.ToString(); type
        /// folders are never created here, so a share with no matching folder is kept in memory
        /// only. The share folder is created if needed, then "&lt;NetId&gt;share.xml" and
        /// "&lt;NetId&gt;access.xml" are rewritten.
        /// </summary>
        private void AddShareToXml(Share s)
        {
			try
            {
			
				string[] directories = Directory.GetDirectories(String.Format("{0}\\{1}",
					DefaultPath, "shares\\list"));
				for (int i = 0; i < directories.Length; i++)
				{
					if (s.Type.ToString() == GetNameFolder(directories[i]))
					{
						string subDirectoryName = String.Format("{0}\\{1}",
							directories[i], s.Name);
						if (!Directory.Exists(subDirectoryName))
						{
							Directory.CreateDirectory(subDirectoryName);
						}
						string shareFileName = String.Format("{0}\\{1}{2}",
							subDirectoryName, s.NetId, "share.xml");
						string accessFileName = String.Format("{0}\\{1}{2}",
							subDirectoryName, s.NetId, "access.xml");
						if (VerifyFile(subDirectoryName, shareFileName))
						{
							CreateXml(shareFileName, s.toXml());
						}
						if (VerifyFile(subDirectoryName, accessFileName))
						{
							CreateXml(accessFileName, s.Alist.toXml());
						}
					}
				}
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the share's two files for this NetId. It removes the share folder only when it
        /// is then empty, because files of the same share name for other networks can live in the
        /// same folder. Errors are swallowed.
        /// </summary>
        private void RemoveShareFromXml(Share s)
        {
            try
            {

                string[] directories = Directory.GetDirectories(String.Format("{0}\\{1}",
                    DefaultPath, "shares\\list"));
                for (int i = 0; i < directories.Length; i++)
                {
                    if (s.Type.ToString() == GetNameFolder(directories[i]))
                    {
                        string subDirectoryName = String.Format("{0}\\{1}",
                                directories[i], s.Name);
                        if (Directory.Exists(subDirectoryName))
                        {
                            string shareFileName = String.Format("{0}\\{1}{2}",
                                subDirectoryName, s.NetId, "share.xml");
                            string accessFileName = String.Format("{0}\\{1}{2}",
                                subDirectoryName, s.NetId, "access.xml");
                            VerifyFile(subDirectoryName, shareFileName);
                            VerifyFile(subDirectoryName, accessFileName);
                            if (Directory.GetFiles(subDirectoryName).Length == 0)
                            {
                                Directory.Delete(subDirectoryName);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes each share folder recursively, with all NetId files for all networks. Any
        /// exception stops the walk silently.
        /// </summary>
        private void ClearShareXml()
        {
            try
            {
                string[] _directories = Directory.GetDirectories(String.Format("{0}\\{1}",
                    DefaultPath, "shares\\list"));
                foreach (string s_dir in _directories)
                {
                    string[] subDirectories = Directory.GetDirectories(s_dir);
                    for (int i = 0; i < subDirectories.Length; i++)
                    {
                        if (Directory.Exists(subDirectories[i]))
                        {
                            Directory.Delete(subDirectories[i], true);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The XML is parsed before the file is opened, so invalid XML leaves no file at all.
        /// Because callers delete the old file first, that means the file is then absent. The
        /// finally block closes the writer even when writing throws.
        /// </summary>
        private void CreateXml(string path, string innerXml)
        {
            XmlTextWriter writer = null;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(innerXml);
                writer = new XmlTextWriter(path, null);
                doc.WriteContentTo(writer);
            }
            catch
            {
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }


        #endregion


        /// <summary>
        /// Scans back from the last character to index 1 and checks one character at a time for '\'
        /// or '/'. It returns the text after the first one it finds. For example "C:\cfg\list\2"
        /// gives "2". With no separator past index 0, begin stays -1 and the whole path is
        /// returned.
        /// </summary>
        private string GetNameFolder(string path)
        {
            int begin = -1;
            for (int i = path.Length - 1; i > 0; i--)
            {
                begin = path.IndexOfAny(new char[] { '\\', '/' }, i, 1);
                if (begin != -1)
                {
                    break;
                }
            }
            return (path.Substring(begin + 1));
        }

        #region Network

        /// <summary>
        /// Changes networks under the SyncRoot monitor, the same lock VerifyUserState takes.
        /// PulseAll wakes any thread waiting on that lock object.
        /// </summary>
        public void AddNetwork(INetworkBase network)
        {
            try
            {
                Monitor.Enter(networks.SyncRoot);
                networks.Add(network);
            }
            finally
            {
                Monitor.PulseAll(networks.SyncRoot);
                Monitor.Exit(networks.SyncRoot);
            }
        }

        /// <summary>
        /// Same locking as AddNetwork.
        /// </summary>
        public void RemoveNetwork(INetworkBase network)
        {
            try
            {
                Monitor.Enter(networks.SyncRoot);
                networks.Remove(network);
            }
            finally
            {
                Monitor.PulseAll(networks.SyncRoot);
                Monitor.Exit(networks.SyncRoot);
            }
        }

        #endregion

        public void InitilizeConnection(string hostName)
        {
            UserConnection.InitilizeConnection(hostName);
		}

        public void CloseConnection(string hostName)
        {
            UserConnection.Close(hostName);
        }

        /// <summary>
        /// Sends a GET. The peer's Response answers with a RESPONSE line listing its shares, which
        /// GetSharesFromString stores here.
        /// </summary>
        public void BeginInitilizeData(string hostName, string netId)
        {
			UserConnection.SendData(hostName, netId, GetRequestGet(netId));
        }

        /// <summary>
        /// Sends CHANGED. The peer's ChangeResponse answers with a GET, asking this side for its
        /// share list.
        /// </summary>
        public void SendNotification(string hostName, string netId)
        {
			UserConnection.SendData(hostName, netId, GetRequestChanged(netId));
        }

        /// <summary>
        /// Only this send checks the result of SendData; a false result becomes an exception. The
        /// other senders ignore it.
        /// </summary>
        public void ConnectToNetwork(string hostName, string netId)
        {
            if (!UserConnection.SendData(hostName, netId, GetRequestConnect(netId)))
            {
                throw new Exception("Hostname is wrong");
            }
        }

        public void DisconnectFromNetwork(string hostName, string netId)
        {
            UserConnection.SendData(hostName, netId, GetRequestDisconnect(netId));
        }
        public void ConnectToXbox(string hostName, string netId)
        {
            UserConnection.SendData(hostName, netId, GetRequestConnectToXbox(netId));
        }
        public void DisconnectFromXbox(string hostName, string netId)
        {
            UserConnection.SendData(hostName, netId, GetRequestDisconnectFromXbox(netId));
        }
        /// <summary>
        /// isConnect picks XBOXCONNECTEDTOSERVER or XBOXDISCONNECTEDTOSERVER. userId goes in the
        /// member field, while the userId field carries this side's Username.
        /// </summary>
        public void NotifyFromXbox(string hostName, string netId, string userId, bool isConnect)
        {
            UserConnection.SendData(hostName, netId, GetRequestOnDisconnectedFromXbox(netId, userId, isConnect));
        }
        public void SendMessageToChat(string hostName, string netId, string message)
        {
            UserConnection.SendData(hostName, netId, GetRequestChat(netId, message));
        }

        /// <summary>
        /// Returns the array GetSharesFromString stored for userid, or null when none was stored.
        /// </summary>
        public string[] GetGameInfo(string userid)
        {
            return (string[])games[userid];
        }
        /// <summary>
        /// Each builder gives "COMMAND|network=&lt;id&gt;|userId=&lt;Username&gt;\r\n"; for example
        /// CONNECT for "n1" with Username "u1" is "CONNECT|network=n1|userId=u1\r\n". The closing
        /// CRLF is what SplitIncomString needs to see a complete request.
        /// </summary>
        private string GetRequestChanged(string NetId)
        {
			return "CHANGED|network=" + NetId + "|userId=" + Username + "\r\n";
		}
        private string GetRequestGet(string NetId)
        {
			// The empty "game=" still counts: IsGame on the receiving side checks only that the
			// key is present.
			return "GET|network=" + NetId + "|userId=" + Username + "|game=" + "\r\n";
		}
        private string GetRequestConnect(string NetId)
        {
			return "CONNECT|network=" + NetId + "|userId=" + Username + "\r\n";
		}
        private string GetRequestDisconnect(string NetId)
        {
			return "DISCONNECT|network=" + NetId + "|userId=" + Username + "\r\n";
		}
        private string GetRequestConnectToXbox(string NetId)
        {
			return "XBOXCONNECT|network=" + NetId + "|userId=" + Username + "\r\n";
		}

        private string GetRequestDisconnectFromXbox(string NetId)
        {
			return "XBOXDISCONNECT|network=" + NetId + "|userId=" + Username + "\r\n";
		}
        private string GetRequestOnDisconnectedFromXbox(string NetId, string userId, bool isConnect)
        {

			if (!isConnect)
			{
				return "XBOXDISCONNECTEDTOSERVER|network=" + NetId + "|userId=" + Username + "|member=" + userId + "\r\n";
			}
			else
			{
				return "XBOXCONNECTEDTOSERVER|network=" + NetId + "|userId=" + Username + "|member=" + userId + "\r\n";
			}
        }
        private string GetRequestChat(string NetId, string message)
        {
			// The receiver's GetMessageBody keeps only the text between the first and second '$'.
			// A '|' or CRLF inside message is split off earlier by Response, so those parts are
			// not delivered.
			return "MESSAGE|network=" + NetId + "|userId=" + Username + "|BODY$" + message + "\r\n";
		}

        /// <summary>
        /// DynamicInvoke passes the Hashtable as the only argument, so the callback must take one
        /// parameter that can hold a Hashtable.
        /// </summary>
        public void OnError(string hostName, string netId, int errortype)
        {
            Hashtable data = new Hashtable();
            data["typeCallback"] = "ConnectionError";
            data["hostName"] = hostName;
            data["networkId"] = netId;
            data["errortype"] = errortype;
            if (callback != null)
            {
				callback.DynamicInvoke(new object[] { data });
            }
        }

        /// <summary>
        /// Returns an empty string for blank input. Otherwise each complete request is handled in
        /// order and the replies are joined into one string. GET, CHANGED, CONNECT, DISCONNECT and
        /// XBOXCONNECT produce reply text. The other commands are answers or notices: they only
        /// update state or raise callbacks and add nothing. For example
        /// "CONNECT|network=n1|userId=u2\r\n" returns either a CONNECTED or a DISCONNECTEDONCONNECT
        /// line.
        /// </summary>
        public string Response(string incomstring)
        {
            Configuration.Instance.ToConsole("Request string: {0}", incomstring);
            string responseData = String.Empty;

            if (incomstring.Trim().Length == 0)
            {
                return responseData;
            }

            ArrayList array = new ArrayList();
            SplitIncomString(incomstring, ref array);
            foreach (string requestString in array)
            {
                // dataArray[0] is the command name; the other elements are key=value fields or a
                // BODY$ field.
                string[] dataArray = requestString.Split('|');
                switch (dataArray[0])
                {
                    case "MESSAGE":
                        OnMessage(dataArray);
                        responseData += NoneResponse();
                        break;
                    case "GET":
                        responseData += GetResponse(dataArray);
                        break;
                    case "CHANGED":
                        responseData += ChangeResponse(dataArray);
                        break;
                    case "CONNECT":
                        responseData += ConnectResponse(dataArray);
                        break;
                    case "DISCONNECT":
						// The reply is built first, so the peer's game info is removed before the
						// disconnect callback runs.
						responseData += DisconnectResponse(dataArray);
                        OnDisconnect(dataArray, true);
                        break;
                    case "RESPONSE":
                        responseData += NoneResponse();
                        // A RESPONSE is the answer to our GET and carries the peer's shares for
                        // one network.
                        GetSharesFromString(dataArray);
                        break;
                    case "CONNECTED":
						responseData += NoneResponse();
                        // The peer accepted our CONNECT; false marks the connection as outgoing.
                        OnConnect(dataArray, false);
                        break;
                    case "DISCONNECTEDONCONNECT":
						responseData += NoneResponse();
                        // The peer refused our CONNECT, for example because we are offline or
                        // denied in its contact list.
                        OnDisconnect(dataArray, false);
                        break;
                    case "DISCONNECTEDONDISCONNECT":
						responseData += NoneResponse();
                        break;
                    case "XBOXCONNECT":
                        responseData += XboxConnectResponse(dataArray);
                        break;
                    case "XBOXDISCONNECT":
                        responseData += NoneResponse();
                        this.OnXboxDisconect(dataArray);
                        break;
                    case "XBOXCONNECTED":
                        responseData += NoneResponse();
                        this.OnXboxConnectedForMe(dataArray);
                        break;
                    case "XBOXDISCONNECTEDTOSERVER":
                        responseData += NoneResponse();
                        this.OnXboxDisconnected(dataArray);
                        break;
                    case "XBOXCONNECTEDTOSERVER":
                        responseData += NoneResponse();
                        this.OnXboxConnected(dataArray);
                        break;
                    default:
                        responseData += NoneResponse();
                        break;
                }
            }
            Configuration.Instance.ToConsole("Response string: {0}", responseData);
            return responseData;
        }

        /// <summary>
        /// Looks only at the first complete request; the loop returns on its first pass. It gives
        /// false when the input holds no CRLF-terminated request.
        /// </summary>
        public bool CommandEquals(string CommandName, string incomstring)
        {
            ArrayList array = new ArrayList();
            SplitIncomString(incomstring, ref array);
            foreach (string requestString in array)
            {
                string[] dataArray = requestString.Split('|');
                return dataArray[0] == CommandName;
            }
            return false;
        }

        /// <summary>
        /// Recursive: takes the text before each CRLF, skips empty segments from back-to-back
        /// CRLFs, and calls itself again on the rest. Text after the last CRLF is dropped. For
        /// example "A\r\nB\r\nC" gives ["A","B"], and a lone "\r\n" gives nothing.
        /// </summary>
        private void SplitIncomString(string incomstring, ref ArrayList array)
        {
            int begin = incomstring.IndexOf("\r\n");
            if (begin != -1 &&
                incomstring.Length > 2)
            {
                string requestString = incomstring.Substring(0, begin);
                if (requestString.Length > 0)
                {
					array.Add(requestString);
                }
                SplitIncomString(incomstring.Substring(begin + 2), ref array);
            }
        }

        /// <summary>
        /// The command field is dropped and the rest is searched by key. For example
        /// "MESSAGE|network=n1|userId=u2|BODY$hi" raises "ChatMessage" with userId "u2" and message
        /// "hi". The network is not passed on.
        /// </summary>
        private void OnMessage(string[] dataArray)
        {
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            String userId = this.GetUser(array);
            String message = this.GetMessageBody(array);
            Hashtable data = new Hashtable();
            data["typeCallback"] = "ChatMessage";
            data["userId"] = userId;
            data["message"] = message;
            if (callback != null)
            {
				callback.DynamicInvoke(new object[] { data });
            }
        }

        /// <summary>
        /// isFrom becomes IsIncomConn. ConnectResponse passes true when a peer connected to us; the
        /// CONNECTED case passes false when our own request was accepted.
        /// </summary>
        private void OnConnect(string[] dataArray, bool isFrom)
        {
			string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            String userId = this.GetUser(array);
            string netId = this.GetNetworkId(array);
			Hashtable data = new Hashtable();
            data["typeCallback"] = "ConnectDisconnect";
			data["userId"] = userId;
			data["netId"] = netId;
            data["IsOpen"] = true;
            data["IsIncomConn"] = isFrom;
            if (callback != null)
            {
				callback.DynamicInvoke(new object[] { data });
            }
		}
        /// <summary>
        /// Same event as OnConnect with IsOpen false. DISCONNECT passes true and
        /// DISCONNECTEDONCONNECT passes false.
        /// </summary>
        private void OnDisconnect(string[] dataArray, bool isFrom)
        {
			string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            String userId = this.GetUser(array);
            String netId = this.GetNetworkId(array);
            Hashtable data = new Hashtable();
            data["typeCallback"] = "ConnectDisconnect";
            data["userId"] = userId;
            data["netId"] = netId;
            data["IsOpen"] = false;
            data["IsIncomConn"] = isFrom;
            if (callback != null)
            {
				callback.DynamicInvoke(new object[] { data });
            }
        }

        /// <summary>
        /// Handles RESPONSE. It records the peer's game field, then replaces that user's remote
        /// shares for this network only. A NOTHING field replaces them with an empty collection.
        /// Otherwise each BODY$ field becomes one share, and fields such as "network=n1" are
        /// skipped because InitRemoteShare returns null for them. Listeners then get
        /// "ChangeOfShares".
        /// </summary>
        private void GetSharesFromString(string[] dataArray)
        {
			ShareCollection shares = null;
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(array);
            string netId = this.GetNetworkId(array);
			
			// GetGameInfo splits on '+'; for example "game=a+b+c" is stored as ["a","b","c"].
			this.games[userId] = this.GetGameInfo(array);
			if (this.VrfyOnNothing(array))
			{
				ChangeRemoteSharesList(new ShareCollection(false), userId, netId, false);
			}
			else
			{
				shares = new ShareCollection(false);
				for (int i = 1; i < array.Length; i++)
				{
					Share share = InitRemoteShare(array[i], netId);
					if (share != null)
					{
						shares.Add(share);
					}
				}
				ChangeRemoteSharesList(shares, userId, netId, false);
			}
            Hashtable data = new Hashtable();
            data["typeCallback"] = "ChangeOfShares";
            data["userId"] = userId;
            data["netId"] = netId;
            if (callback != null)
            {
                callback.DynamicInvoke(new object[] { data });
            }
        }

        /// <summary>
        /// Runs under the remShares SyncRoot lock. With remove false, it keeps the user's shares
        /// for other networks and swaps out only those whose NetId matches. A user not yet present
        /// gets the given collection as is. With remove true, the user's whole entry is dropped.
        /// </summary>
        private void ChangeRemoteSharesList(ShareCollection shares, string userId, string netId, bool remove)
        {
            try
            {
                Monitor.Enter(remShares.SyncRoot);
                if (!remove)
                {
					
                    if (remShares[userId] != null)
                    {
						// Matches are gathered first and removed after the loop, so the collection
						// is not changed while it is being enumerated.
						ArrayList al = new ArrayList();
                        foreach (IShareBase shr in (ShareCollection)remShares[userId])
                        {
                            if (shr.NetId == netId)
                            {
								al.Add(shr);
                            }
                        }
                        foreach (IShareBase shr in al)
                        {	
                            ((ShareCollection)remShares[userId]).Remove(shr);
                        }
						((ShareCollection)remShares[userId]).AddRange(shares);
					}
					else
                    {
                        remShares.Add(userId, shares);
                    }
                }
                else
                {
                    remShares.Remove(userId);
                }
            }
            finally
            {
                Monitor.PulseAll(remShares.SyncRoot);
                Monitor.Exit(remShares.SyncRoot);
            }
        }

		/// <summary>
		/// Reads a field such as "BODY$type~2+sharename~Music+members~&lt;list&gt;". It splits once
		/// on '$', then on '+' into key~value parts, and the type value picks the Share subclass.
		/// Xbox shares read members with fromXmlExt, the same form CreateResponseString writes with
		/// toXmlExt. NetId comes from the message's network field, not from the body.
		/// </summary>
		private Share InitRemoteShare(string innnerString, string netId)
		{
			Share result = null;
            string[] array;
            array = innnerString.Split('$');
            if (array.Length == 0 || array[0] != "BODY")
             {
                 return null;
             }
            array = array[1].Split('+');
            string type = GetType(array);
            if (((int)Configuration.ShareType.FILE_SHARE).ToString() == type)
            {
                result = new FileShare();
            }
            else if (((int)Configuration.ShareType.XBOX_SHARE).ToString() == type)
            {
                result = new XboxShare();
            }
            else if (((int)Configuration.ShareType.WINDOWS_MEDIA_SHARE).ToString() == type)
            {
					result = new WindowsMediaShare();
            }
            else if (((int)Configuration.ShareType.RDC_SHARE).ToString() == type)
            {
				result = new RDCShare();
            }
			result.Name = GetShareName(array);
            if(result.Type != (int)Configuration.ShareType.XBOX_SHARE)
			{
				result.Alist.fromXml(GetMembers(array));
			}
            else
            {
                result.Alist.fromXmlExt(GetMembers(array));
            }
			result.NetId = netId;
            result.SetData(GetShareData(array));
			return result;
		}


        /// <summary>
        /// Handles XBOXCONNECTED, the reply to our XBOXCONNECT. Unless the reply holds NOTHING,
        /// each BODY$ field refreshes the member lists of the sender's Xbox shares in this network;
        /// then "XboxConnectedForMe" is raised.
        /// </summary>
        private void OnXboxConnectedForMe(string[] dataArray)
        {
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            String userId = this.GetUser(array);
            string netId = this.GetNetworkId(array);

			if (!VrfyOnNothing(array))
            {
                for (int i = 1; i < array.Length; i++)
                {	
					InitUserList(array[i], netId, userId);
                }
            }
			Hashtable data = new Hashtable();
            data["typeCallback"] = "XboxConnectedForMe";
            data["userId"] = userId;
            data["netId"] = netId;
            if (callback != null)
            {
                callback.DynamicInvoke(new object[] { data });
            }
		}

		/// <summary>
		/// Handles XBOXDISCONNECTEDTOSERVER. The sender (userId) reports that member left, and
		/// SetNewStateForClient updates the Xbox shares stored under member. The event name is
		/// spelled "XboxDiconectedForOther", and listeners must match that spelling exactly.
		/// </summary>
		private void OnXboxDisconnected(string[] dataArray)
        {
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(array);
            string netId = this.GetNetworkId(array);
            string member = this.GetMember(array);

			this.SetNewStateForClient( member, netId, false );	

			Hashtable data = new Hashtable();
            data["typeCallback"] = "XboxDiconectedForOther";
            data["userId"] = userId;
            data["netId"] = netId;
            data["member"] = member;
            if (callback != null)
            {
                callback.DynamicInvoke(new object[] { data });
            }
			
        }
        /// <summary>
        /// Counterpart of OnXboxDisconnected for XBOXCONNECTEDTOSERVER; it marks member as
        /// connected and raises "XboxConectedForOther", spelled as written.
        /// </summary>
        private void OnXboxConnected(string[] dataArray)
        {	
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(array);
            string netId = this.GetNetworkId(array);
            string member = this.GetMember(array);

			this.SetNewStateForClient( member, netId, true );
			Hashtable data = new Hashtable();
            data["typeCallback"] = "XboxConectedForOther";
            data["userId"] = userId;
            data["netId"] = netId;
			data["member"] = member;
            if (callback != null)
            {
                callback.DynamicInvoke(new object[] { data });
            }
        }

        /// <summary>
        /// The XBOXCONNECTED body has no type field, so the same members list is loaded into every
        /// Xbox share that userId has in this network. Each list is cleared before loading. Fields
        /// not starting with "BODY$" are ignored.
        /// </summary>
        private void InitUserList(string innnerString, string netId, string userId)
        {
            string[] array;
            array = innnerString.Split('$');
			if (array.Length == 0 || array[0] != "BODY")
            {
                return;
            }
            array = array[1].Split('+');
            if (remShares[userId] != null)
            {
                foreach (IShareBase share in (ShareCollection)remShares[userId])
                {
                    if (share.NetId == netId && share.ShareType == (int)Configuration.ShareType.XBOX_SHARE)
                    {
                        ((Share)share).Alist.Clear();
                        ((Share)share).Alist.fromXmlExt(GetMembers(array));
                    }
                }
            }
        }

        /// <summary>
        /// userId here is the key into remShares and also the key into ExtContacts. A connect
        /// stores 1 there, and a disconnect stores null.
        /// </summary>
        private void SetNewStateForClient(string userId, string netId, bool isConn)
        {
            if (remShares[userId] != null)
            {
                foreach (IShareBase share in (ShareCollection)remShares[userId])
                {
                    if (share.NetId == netId && share.ShareType == (int)Configuration.ShareType.XBOX_SHARE)
                    {
                        if (isConn)
                        {
                            share.ExtContacts[userId] = 1;
                        }
                        else
                        {
                            share.ExtContacts[userId] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a peer's XBOXCONNECT. Only the first of our Xbox shares in that network is used:
        /// the peer is marked in its access list and the list is sent back. With no such share the
        /// body is NOTHING, which OnXboxConnectedForMe treats as no members. The
        /// "ConnectedXboxClient" callback runs before the reply is returned.
        /// </summary>
        private string XboxConnectResponse(string[] dataArray)
        {
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(dataArray);
			string netId = this.GetNetworkId(dataArray);
            ShareCollection shares = this.GetShares(netId, (int)Configuration.ShareType.XBOX_SHARE);
			string response = "NOTHING";
            if (shares.Count > 0)
            {
				response = FormingOfListUsers((Share)shares[0], userId);
            }

            Hashtable data = new Hashtable();
            data["typeCallback"] = "ConnectedXboxClient";
            data["userId"] = userId;
			data["netId"] = netId;
			if (callback != null)
            {
                callback.DynamicInvoke(new object[] { data });
            }

			return string.Format("XBOXCONNECTED|userId={0}|network={1}|{2}\r\n", Username, netId, response);
        }

        /// <summary>
        /// SetValue changes the in-memory list only; unlike AllowShare, nothing is written to the
        /// access file. Returns for example "BODY$sharename~Games+members~&lt;list&gt;".
        /// </summary>
        private string FormingOfListUsers(Share share, string userId)
        {
			share.Alist.SetValue(userId, 1);
			return string.Format("BODY$sharename~{0}+members~{1}", share.Name, share.Alist.toXmlExt());
		}



        /// <summary>
        /// Handles XBOXDISCONNECT by setting the sender's entry to null in our first Xbox share for
        /// that network, then raises "DisconnectedXboxClient". No reply is sent.
        /// </summary>
        private void OnXboxDisconect(string[] dataArray)
        {
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(dataArray);
            string netId = this.GetNetworkId(dataArray);
			if (GetShares(netId, (int)Configuration.ShareType.XBOX_SHARE).Count > 0)
				((Share)GetShares(netId, (int)Configuration.ShareType.XBOX_SHARE)[0]).Alist.SetValue(userId, null);

			Hashtable data = new Hashtable();
            data["typeCallback"] = "DisconnectedXboxClient";
            data["userId"] = userId;
            data["netId"] = netId;
            if (callback != null)
            {
				callback.DynamicInvoke(new object[] { data });
            }
        }

        /// <summary>
        /// Forgets the peer's game info. The DISCONNECTEDONDISCONNECT reply is handled by the peer
        /// without a reply or callback.
        /// </summary>
        private string DisconnectResponse(string[] dataArray)
        {
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(dataArray);
            string netId = this.GetNetworkId(dataArray);
            if (games.ContainsKey(userId))
            {
                games.Remove(userId);
            }
            return string.Format("DISCONNECTEDONDISCONNECT|userId={0}|network={1}\r\n", Username, netId);
        }

        private string DisconnectedResponse(string[] dataArray)
        {
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(dataArray);
            string netId = this.GetNetworkId(dataArray);
            return string.Empty;
        }

        /// <summary>
        /// Accepts only when VerifyUserState passes. Then it replies CONNECTED and raises the
        /// connect callback as incoming. Otherwise it replies DISCONNECTEDONCONNECT and raises
        /// nothing.
        /// </summary>
        private string ConnectResponse(string[] dataArray)
        {
			string responseData = string.Empty;
            string[] array = new string[dataArray.Length - 1];
            Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(dataArray);
            string netId = this.GetNetworkId(dataArray);
			
			if(VerifyUserState(netId, userId))
            {
                responseData = string.Format("CONNECTED|userId={0}|network={1}\r\n", Username, netId);
                OnConnect(dataArray, true);
            }
            else
            {
                responseData = string.Format("DISCONNECTEDONCONNECT|userId={0}|network={1}\r\n", Username, netId);
            }
			return responseData;
		}

        /// <summary>
        /// Returns false when the network is not registered, or when the user is not one of its
        /// contacts, is OFFLINE or has a DENIED invite; any other status passes. The early returns
        /// still run the finally block, so the lock is always released.
        /// </summary>
        private bool VerifyUserState(string netId, string userId)
        {
            try
            {
				
				Monitor.Enter(this.networks.SyncRoot);
                INetworkBase network = networks.GetObjectById(netId);
                if (network == null)
                {
					return false;
                }
                IContactBase contact = network.Contacts.GetObjectById(userId);
				if (contact == null || contact.Status == (int)Configuration.ContactStatus.OFFLINE || contact.InviteStatus == (int)Configuration.InviteStatus.DENIED)
				{
					return false;
				}
            }
            finally
            {
                Monitor.PulseAll(networks.SyncRoot);
                Monitor.Exit(networks.SyncRoot);
            }
			return true;
        }

        /// <summary>
        /// Returns no reply when the network or user field is missing. Otherwise the reply is a GET
        /// request, so the notifier is asked for its list. The extra "shares" field has no '=' and
        /// is skipped by the key lookups.
        /// </summary>
        private string ChangeResponse(string[] dataArray)
        {
			string[] array = new string[dataArray.Length - 1];

			Array.Copy(dataArray, 1, array, 0, array.Length);
            string userId = this.GetUser(dataArray);
			string netId = this.GetNetworkId(dataArray);

			if (netId == string.Empty ||
                userId == string.Empty)
            {
                return string.Empty;
            }
			string _result = "GET|shares|network="+  netId + "|userId=" + Username + "|game=\r\n";
				return _result;
		}

		/// <summary>
		/// dataArray still holds the command; after it is dropped, the fields go to
		/// CreateResponseString with "RESPONSE" as the leading command.
		/// </summary>
		private string GetResponse(string[] dataArray)
		{
			string response = "RESPONSE";
			string[] array = new string[dataArray.Length - 1];
			Array.Copy(dataArray, 1, array, 0, array.Length);
			response = CreateResponseString(array, response);
			return (response);
		}

		private string NoneResponse()
		{
			return string.Empty;
		}

		/// <summary>
		/// Lists only our shares in the requested network whose access list contains the requester,
		/// one "|BODY$type~T+sharename~N+members~M" field each. With none it adds "|NOTHING", which
		/// the peer's VrfyOnNothing detects. For example:
		/// "RESPONSE|userId=u1|network=n1|BODY$type~2+sharename~Music+members~&lt;list&gt;\r\n". A
		/// request missing user or network gets no reply at all.
		/// </summary>
		private string CreateResponseString(string[] dataArray, string response)
		{
			bool result = false;
			string[] array = new string[dataArray.Length - 1];
			Array.Copy(dataArray, 1, array, 0, array.Length);
			string userId = this.GetUser(dataArray);
			string netId = this.GetNetworkId(dataArray);
			bool isGame = IsGame(dataArray);
			if (netId == string.Empty ||
				userId == string.Empty)
			{
				return string.Empty;
			}
			string context = String.Format("userId={0}|network={1}", Username, netId);

			if(isGame)
			{
				string[] gameInfo = new string[3];
				context += String.Format("|game={0}+{1}+{2}",
						gameInfo[0], gameInfo[1], gameInfo[2]);
			}
			ShareCollection shares =  this.GetSharesByUserName(userId);
			foreach (Share share in shares)
                {
					if (share.NetId == netId)
                {
                    result = true;
                    if (share.Type != (int)Configuration.ShareType.XBOX_SHARE)
                    {
							context += String.Format("|BODY$type~{0}+sharename~{1}+members~{2}",
                            share.Type.ToString(), share.Name, share.Alist.toXml());
                    }
                    else
                    {
							context += String.Format("|BODY$type~{0}+sharename~{1}+members~{2}",
                            share.Type.ToString(), share.Name, share.Alist.toXmlExt());
                    }
                }
            }
            if (result)
            {
					return string.Format("{0}|{1}\r\n", response, context);
            }
            else
            {
					return string.Format("{0}|{1}|NOTHING\r\n", response, context);
            }
        }

        /// <summary>
        /// Returns the text after the first '=' of the first field whose key is "userId", or an
        /// empty string. The key lookups below work the same way and ignore field order.
        /// </summary>
        private string GetUser(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('=');
                if (array[0] == "userId")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }

        private string GetMember(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('=');
                if (array[0] == "member")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }
		
        private string GetNetworkId(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('=');
                if (array[0] == "network")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }
		

        /// <summary>
        /// Checks only that a "game" key is present, so "game=" with no value counts.
        /// </summary>
        private bool IsGame(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('=');
                if (array[0] == "game")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Without a game field it returns a two-element array of nulls.
        /// </summary>
        private string[] GetGameInfo(string[] dataArray)
        {
			for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('=');
                if (array[0] == "game")
                {
                    return array[1].Split('+');
                }
            }
            return new string[2];
        }
			
		/// <summary>
		/// Searches the '+'-separated body parts, whose keys end at '~' rather than '='.
		/// </summary>
		private string GetType(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('~');
                if (array[0] == "type")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }

        private string GetMembers(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('~');
                if (array[0] == "members")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }

        private string GetShareName(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('~');
                if (array[0] == "sharename")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }

        private string GetShareData(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('~');
                if (array[0] == "sharedata")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the text between the first and second '$' of the first BODY field.
        /// </summary>
        private string GetMessageBody(string[] dataArray)
        {
            for (int i = 0; i < dataArray.Length; i++)
            {
                string[] array = dataArray[i].Split('$');
                if (array[0] == "BODY")
                {
                    return array[1];
                }
            }
            return string.Empty;
        }
		/// <summary>
		/// Matches only a field that is exactly "NOTHING"; a BODY field never matches.
		/// </summary>
		private bool VrfyOnNothing(string[] dataArray)
		{
			for (int i = 0; i < dataArray.Length; i++)
			{
				if (dataArray[i] == "NOTHING")
				{
					return true;
				}
			}
			return false;
		}

		#region Dispose

		#region Fields
		/// <summary>
		/// Null until StartServer runs; StopServer checks for that.
		/// </summary>
		private ServerThread server;

		/// <summary>
		/// Set by StopServer and reset by StartServer. m_StoppedThread is reset and handed to the
		/// thread, but nothing here waits on it.
		/// </summary>
		private ManualResetEvent m_StopThread;
        private ManualResetEvent m_StoppedThread;
        /// <summary>
        /// The constructor's callback. Every event raised here goes through it with a single
        /// Hashtable argument.
        /// </summary>
        private Delegate callback;
        private ShareCollection shares = new ShareCollection(false);
        private Hashtable hashShareTypes = new Hashtable();
        private string defaultPath = string.Empty;
        private string appData=string.Empty;
        private string username = string.Empty;
        /// <summary>
        /// Maps a peer's userId to a ShareCollection of that peer's shares across all networks;
        /// each share's NetId tells them apart.
        /// </summary>
        private Hashtable remShares = new Hashtable();
        private NetworkCollection networks = new NetworkCollection();
        /// <summary>
        /// Maps a peer's userId to the string[] taken from its game field.
        /// </summary>
        private Hashtable games = new Hashtable();


		#endregion

		/// <summary>
		/// Stops the server and empties the in-memory lists; the share files on disk are left in
		/// place.
		/// </summary>
		public void Dispose()
		{
			StopServer();
			shares.Clear();
			hashShareTypes.Clear();
		}

        #endregion
    }
}
#endregion
