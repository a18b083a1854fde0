/*
 * Keeps one open OLE DB connection to a Jet database file as a process-wide single instance:
 * Initialize creates it, and Instance returns it afterwards. Each public method builds its own SQL
 * command on that shared connection. It then fills a DataTable or runs a non-query, and turns
 * failures into a default return value or a console log line instead of throwing. The stored data
 * covers per-user message history, users with packed passwords, a per-partner history flag, a game
 * entry per user, an error log and a startup-mode setting. The constructor creates FBGames when it
 * is missing. The static showMsg state spaces out the size warning that IsBigDBSize reports.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

using RallaLix.Model.utils;

using NorvaLor;

namespace ObdaRa.Utils
{
	/// <summary>
	/// DBConnection - обеспечивает связь с базой данных	
	/// </summary>
	public class DBConnection: IDisposable
	{   static private DBConnection dbConn = null;
	    /// <summary>
	    /// Three-state flag shared by every caller of IsBigDBSize. None means no warning has been
	    /// given for the current excess, and Yes means one was just requested. No means the
	    /// follow-up call has happened, so further warnings are held back until the row count falls
	    /// back under the limit.
	    /// </summary>
	    static private ShowMsg showMsg = ShowMsg.None;
        /// <summary>
        /// Column definitions read by CreateNewTB. Indexing by table name yields entries whose [0]
        /// is a column name and whose [1] is that column's SQL type text.
        /// </summary>
        static private NewTBList tbList = new NewTBList();
        /// <summary>
        /// Opened once in the constructor and used by every command below; nothing reopens it after
        /// Dispose closes it.
        /// </summary>
        OleDbConnection oledbconn;

        /// <summary>
        /// Private, so only Initialize can create the instance. If Open throws, the exception
        /// leaves Initialize and dbConn stays null.
        /// </summary>
        private DBConnection(string path)
        {
            // Share Deny None lets other processes open the same file while this connection is
            // held.
            string sConn = "Data Source=" + path
                + ";Mode=Share Deny None"
                + ";Provider=Microsoft.Jet.OLEDB.4.0" 
                + ";Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER" 
                + ";Jet OLEDB:Engine Type=5;";
            oledbconn = new OleDbConnection(sConn);
            oledbconn.Open();
            // Runs after Open because the table check reads the schema through the live
            // connection.
            CreateNewTB();
        }

        /// <summary>
        /// Closes the connection when the instance is collected without an explicit Dispose;
        /// Dispose swallows any error from Close.
        /// </summary>
        ~DBConnection()
        {
            this.Dispose();
        }

        /// <summary>
        /// Only the first call opens the database. Later calls ignore path and keep the existing
        /// connection, and Instance returns null until a call has succeeded.
        /// </summary>
        public static void Initialize(string path)
        {
            if(dbConn == null)
            {
                dbConn = new DBConnection(path);
            }
        }

        static public DBConnection Instance
        {
            get
            {
                return dbConn;
            }
        }

        /// <summary>
        /// Returns true whenever the user's message count exceeds DB_SIZE_RESTRICTION, and uses
        /// showMsg to tell the caller through showWnd whether to open a warning window. Example
        /// with a limit of 1000 and 1500 rows: the first call moves None to Yes and sets showWnd
        /// true. The second moves Yes to No and sets it false, and later calls leave showWnd as the
        /// caller passed it. A count of 1000 or less resets the state to None, so the next excess
        /// warns again.
        /// </summary>
        public bool IsBigDBSize(ref bool showWnd, string username)
        {
            try
            {
                decimal count = this.GetCountRows(username);
                if(count > NorvaLor.Properties.Settings.Default.DB_SIZE_RESTRICTION)
                {
                    if(ShowMsg.None == DBConnection.showMsg)
                    {
                        DBConnection.showMsg = ShowMsg.Yes;
                        showWnd = true;
                    }
                    else if(ShowMsg.Yes == DBConnection.showMsg) 
                    {
                        DBConnection.showMsg = ShowMsg.No;
                        showWnd = false;
                    }
                    return true;
                }
                else
                {
                    DBConnection.showMsg = ShowMsg.None;
                    showWnd = false;
                    return false;
                }
            }
            catch(Exception)
            {
                // GetCountRows already maps query errors to 0, so reaching here reports not big
                // with no window.
                showWnd = false;
                return false;
            }
        }

        /// <summary>
        /// Counts by loading every matching Messages row into a table and reading Rows.Count, so
        /// the cost grows with the user's history. On any error it logs and returns 0, which
        /// IsBigDBSize treats as under the limit.
        /// </summary>
        private decimal GetCountRows(string username)
        {
            try
            {
                string query = "SELECT * FROM Messages WHERE Messages.User_ID = @username;";

                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                // OLE DB binds parameters by position, not by name, so in every command here the
                // order of the Add calls must match the order of the placeholders in the SQL text.
                cmd.Parameters.AddWithValue("@username", username);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;
                DataTable dt = this.CreateDataTable();
                da.Fill(dt);
                return (decimal)dt.Rows.Count;
            }
            catch(Exception ex) 
            {
                LeafBaseConfiguration.Instance.ToConsole(
                    "GetCountRows threw exception: {0}", ex.Message);
                return 0;
            }
        }
        
        /// <summary>
        /// Creates FBGames only when the schema lacks it. Errors, including those from the schema
        /// read, are only logged, so a failed creation surfaces later as failures inside the
        /// FBGames methods' own catches.
        /// </summary>
        private void CreateNewTB()
        {
            try
            {
                if(!(this.IsValidTbl("FBGames")))
                {
                    string query = "CREATE TABLE FBGames (";
                    // With two entries (User_ID, TEXT) and (Game_Name, TEXT), the loop yields
                    // CREATE TABLE FBGames (User_ID TEXT, Game_Name TEXT ); a comma follows every
                    // column except the last.
                    for(int i=0; i<tbList["FBGames"].Lenght; i++)
                    {
                        query += "" + tbList["FBGames"][i][0] + " " + tbList["FBGames"][i][1] 
                            + (((i+1) < tbList["FBGames"].Lenght) ? ", " : " ");
                    }
                    query += ");";

                    OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                    cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex) 
            {
                LeafBaseConfiguration.Instance.ToConsole(
                    "OleDbCommand exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string equality, so the name must match the stored table
        /// name exactly, letter case included.
        /// </summary>
        private bool IsValidTbl(string tblName) 
        {
            DataTable dt = this.GetTables();
            foreach(DataRow r in dt.Rows)
            {
                if((string)r["TABLE_NAME"] == tblName)
                {
                    return true;
                }
            }
            return false;
        }

        private DataTable GetTables() 
        {
            DataTable dt;
            // The fourth restriction filters TABLE_TYPE to TABLE, which keeps user tables and
            // leaves out views and system tables.
            dt = oledbconn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables
                , new object[] {null, null, null, "TABLE"});
            return dt;
        }

        /// <summary>
        /// Returns the conversation between owner and partner in both directions, or null on any
        /// error, so callers must check for null. The inner join drops messages whose User_ID has
        /// no row in Users; AddMessage writes that Users row before each message.
        /// </summary>
        public DataTable GetAllMessages(string ownerId, string partnerId)
        {
            try
            {
                string query = "SELECT Messages.User_ID, Messages.Partner_ID"
                        + ", Messages.Messages"
                        + ", Messages.Date"
                        + ", Messages.IsIncomming"
                        + " FROM Messages INNER JOIN Users ON Messages.User_ID = Users.User_ID"
                        + " WHERE (((Messages.User_ID)=@ownerId) AND ((Messages.Partner_ID)=@partnerId));";

                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@ownerId", ownerId);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;
                DataTable dt = this.CreateDataTable();
                da.Fill(dt);
                return dt;
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>
        /// Same query as GetAllMessages restricted to IsIncomming true; null on error.
        /// </summary>
        public DataTable GetInMessages(string ownerId, string partnerId)
        {
            try
            {
                string query = "SELECT Messages.User_ID, Messages.Partner_ID, Messages.Messages, Messages.Date, Messages.IsIncomming FROM Messages INNER JOIN Users ON Messages.User_ID = Users.User_ID"
                        + " WHERE (((Messages.User_ID)=@ownerId) AND ((Messages.Partner_ID)=@partnerId"
                        + ") AND ((Messages.IsIncomming)=True));";
                
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@ownerId", ownerId);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;
                DataTable dt = this.CreateDataTable();
                da.Fill(dt);
                return dt;
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>
        /// Counterpart of GetInMessages for IsIncomming false; null on error.
        /// </summary>
        public DataTable GetOutMessages(string ownerId, string partnerId)
        {
            try
            {
                string query = "SELECT Messages.User_ID, Messages.Partner_ID, Messages.Messages, Messages.Date, Messages.IsIncomming FROM Messages INNER JOIN Users ON Messages.User_ID = Users.User_ID"
                        + " WHERE (((Messages.User_ID)=@ownerId) AND ((Messages.Partner_ID)=@partnerId"
                        + ") AND ((Messages.IsIncomming)=False));";

                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@ownerId", ownerId);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;
                DataTable dt = this.CreateDataTable();
                da.Fill(dt);
                return dt;
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>
        /// Writes in two independent steps: first a Users row for ownerId, which the joined reads
        /// need, then the message itself. A failure in the first step is only logged, and the
        /// second step still runs.
        /// </summary>
        public void AddMessage(string ownerId, string partnerId, string message, DateTime date, bool IsIncomming)
        {
            try
            {
                string query = "INSERT INTO Users ( User_ID ) VALUES (@ownerId);";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@ownerId", ownerId);
                cmd.ExecuteNonQuery();
            }
            catch(Exception ex) 
            {
                LeafBaseConfiguration.Instance.ToConsole(
                    "AddMessage threw exception: {0}", ex.Message);
            }

            try
            {   
                string squery = "INSERT INTO Messages ( User_ID, Partner_ID, Messages, [Date], IsIncomming ) VALUES "
                        + "(@ownerId, @partnerId, @message, @date, @IsIncomming);";
                OleDbCommand scmd = new OleDbCommand(squery, oledbconn);
                scmd.Parameters.Add("@ownerId", ownerId);
                scmd.Parameters.Add("@partnerId", partnerId);
                scmd.Parameters.Add("@message", message);
                // Sent as the text from DateTime.ToString(), whose format follows the current
                // culture. RemoveMessage later matches on a date string, so callers must pass text
                // that compares equal to what was stored.
                scmd.Parameters.Add("@date", date.ToString());
                // DbType is set explicitly so the flag is sent as a Boolean.
                scmd.Parameters.Add("@IsIncomming", IsIncomming).DbType = DbType.Boolean;
                                
                // The single Added row only triggers one run of InsertCommand. Its parameters were
                // given their values directly above, not through source columns.
                OleDbDataAdapter da = new OleDbDataAdapter();
                DataTable dtTbl = new DataTable("Messages");
                dtTbl.Columns.Add("User_ID", typeof(String));
                dtTbl.Columns.Add("Partner_ID", typeof(String));
                dtTbl.Columns.Add("Messages", typeof(String));
                dtTbl.Columns.Add("Date", typeof(String));
                dtTbl.Columns.Add("IsIncomming", typeof(bool));
                
                DataRow dtRow = dtTbl.NewRow();
                dtRow["User_ID"] = ownerId;
                dtRow["Partner_ID"] = partnerId;
                dtRow["Messages"] = message;
                dtRow["Date"] = date.ToString();
                dtRow["IsIncomming"] = IsIncomming;
                
                dtTbl.Rows.Add(dtRow);
                da.InsertCommand = scmd;
                da.Update(dtTbl);
            }
            catch(Exception ex) 
            {
                LeafBaseConfiguration.Instance.ToConsole(
                    "AddMessage threw exception: {0}", ex.Message);
            }
        }
        
        /// <summary>
        /// Deletes every Messages row for this pair whose Date equals the given string. In this
        /// DELETE form the listed fields do not narrow anything; whole rows are removed. Errors are
        /// swallowed, so to the caller a failure looks the same as nothing matching.
        /// </summary>
        public void RemoveMessage(string ownerId, string partnerId, string date)
        {
            try
            {
                string query = "DELETE Messages.User_ID, Messages.Partner_ID, Messages.Date FROM Messages "
                    + " WHERE (((Messages.User_ID)=@ownerId) AND ((Messages.Partner_ID)=@partnerId"
                    + ") AND ((Messages.Date)=@date));";

                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@ownerId", ownerId);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                cmd.Parameters.AddWithValue("@date", date);
                cmd.ExecuteNonQuery();

            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the pair's whole conversation in both directions; errors are ignored.
        /// </summary>
        public void RemoveAllMessages(string ownerId, string partnerId)
        {
            try
            {
                string query = "DELETE Messages.User_ID, Messages.Partner_ID FROM Messages "
                    + " WHERE (((Messages.User_ID)=@ownerId) AND ((Messages.Partner_ID)=@partnerId));";

                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@ownerId", ownerId);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears only one direction of the pair's conversation, chosen by IsIncomming; errors are
        /// ignored.
        /// </summary>
        public void RemoveAllMessages(string ownerId, string partnerId, bool IsIncomming)
        {
            try
            {
                string query = "DELETE Messages.User_ID, Messages.Partner_ID, Messages.IsIncomming FROM Messages "
                    + " WHERE (((Messages.User_ID)=@ownerId) AND ((Messages.Partner_ID)=@partnerId"
                    + ") AND ((Messages.IsIncomming)=@IsIncomming));";

                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@ownerId", ownerId);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                cmd.Parameters.AddWithValue("@IsIncomming", IsIncomming);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works as insert-then-update. The insert tries to create a History row for the partner
        /// and its failure is ignored; the update then writes the flag on the matching rows. An
        /// empty partnerId returns before touching the database.
        /// </summary>
        public void SetHistoryFlag(string partnerId, bool IsHistory)
        {
            if(StringUtils.IsEmpty(partnerId))
            {
                return;
            }
            
            try
            {
                string query = "INSERT INTO History ( Partner_ID ) VALUES (@partnerId);";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }

            try
            {
                string query = "UPDATE History SET History.IsHistory = @IsHistory"
                    + " WHERE (((History.Partner_ID)=@partnerId));";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                // Added in the placeholder order of the UPDATE text, @IsHistory then @partnerId,
                // because binding is positional.
                cmd.Parameters.AddWithValue("@IsHistory", IsHistory);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the flag from the first matching row. No row makes Rows[0] throw, and that case, a
        /// null flag or any other error all return false.
        /// </summary>
        public bool GetHistoryFlag(string partnerId)
        {
            try
            {
                string query = "SELECT History.Partner_ID, History.IsHistory FROM History"
                    + " WHERE (((History.Partner_ID)=@partnerId));";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@partnerId", partnerId);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;

                DataTable dtTbl = new DataTable("History");
                dtTbl.Columns.Add("Partner_ID", typeof(String));
                dtTbl.Columns.Add("IsHistory", typeof(bool));

                da.Fill(dtTbl);

                return (bool)dtTbl.Rows[0]["IsHistory"];
            }
            catch(Exception ) 
            {
                return false;
            }
        }
        
        /// <summary>
        /// Returns the stored password wrapped in PackPswd. A default PackPswd is returned when
        /// there is no row, when the value is null, or when the query fails.
        /// </summary>
        public PackPswd GetPassword(string userId)
        {
            try
            {
                string query = "SELECT Users.User_ID, Users.Password FROM Users"
                    + " WHERE (((Users.User_ID)=@userId));";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@userId", userId);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;

                DataTable dtTbl = new DataTable("Users");
                dtTbl.Columns.Add("User_ID", typeof(String));
                dtTbl.Columns.Add("Password", typeof(String));

                da.Fill(dtTbl);

                return new PackPswd((string)dtTbl.Rows[0]["Password"]);
            }
            catch(Exception ) 
            {
                return new PackPswd();
            }
        }

        /// <summary>
        /// Builds a map from User_ID to PackPswd. An exception, such as Hashtable.Add meeting a
        /// duplicate key, ends the loop, and the entries added so far are returned.
        /// </summary>
        public Hashtable GetUsers()
        {
            Hashtable hstbl = new Hashtable();
            try
            {
                string query = "SELECT Users.User_ID, Users.Password FROM Users;";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;

                DataTable dtTbl = new DataTable("Users");
                dtTbl.Columns.Add("User_ID", typeof(String));
                dtTbl.Columns.Add("Password", typeof(String));

                da.Fill(dtTbl);

                foreach(DataRow r in dtTbl.Rows)
                {
                    hstbl.Add(r["User_ID"].ToString(), new PackPswd(r["Password"].ToString()));
                }

                return hstbl;
            }
            catch(Exception ) 
            {
                return hstbl;
            }
        }

        /// <summary>
        /// Inserts the user with the packed password. If that insert fails for any reason, it
        /// updates the password on the existing row instead. An empty userId is ignored, and a
        /// failed update is silent.
        /// </summary>
        public void SetUser(string userId, PackPswd pData)
        {
            if(StringUtils.IsEmpty(userId))
            {
                return;
            }
            try
            {
                string query = "INSERT INTO Users ( User_ID, [Password] ) VALUES (@userId, @password);";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@userId", userId);
                cmd.Parameters.AddWithValue("@password", pData.Pswd);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                try
                {
                    string query = "UPDATE Users SET Users.[Password] = @password"
                        + " WHERE (((Users.User_ID)=@userId));";
                    OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                    cmd.Parameters.AddWithValue("@password", pData.Pswd);
                    cmd.Parameters.AddWithValue("@userId", userId);
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                }
            }
        }

        public void RemoveUser(string userId)
        {
            if(StringUtils.IsEmpty(userId))
            {
                return;
            }
            try
            {
                string query = "DELETE Messages.User_ID FROM Messages"
                    + " WHERE (((Messages.User_ID)=@userId));";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@userId", userId);
                cmd.ExecuteNonQuery();

                query = "DELETE Users.User_ID FROM Users"
                    + " WHERE (((Users.User_ID)=@userId));";
                cmd.CommandText = query;
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns an empty array when the user has no game, and the trimmed name and description
        /// of the first matching row otherwise. Any error gives an array of two nulls. A null field
        /// makes the string cast in the log call throw, so that case also ends in the two-null
        /// result.
        /// </summary>
        public string[] GetGameInfo(string userId)
        {
            try
            {
                LeafBaseConfiguration.Instance.ToConsole("GetGameInfo( {0} )", userId);

                string query = "SELECT FBGames.User_ID, FBGames.Game_Name, FBGames.Description FROM FBGames"
                    + " WHERE (((FBGames.User_ID)=@userId));";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@userId", userId);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;

                DataTable dtTbl = new DataTable("FBGames");
                dtTbl.Columns.Add("Game_Name", typeof(String));
                dtTbl.Columns.Add("Description", typeof(String));

                da.Fill(dtTbl);

                if(dtTbl.Rows.Count == 0)
                {
                    return new string[]{};
                }

                LeafBaseConfiguration.Instance.ToConsole("GetGameInfo( {0} ) = '{1}, {2}'"
                    , userId
                    , ((string)dtTbl.Rows[0]["Game_Name"]).Trim()
                    , ((string)dtTbl.Rows[0]["Description"]).Trim());

                return new string[]{
                    dtTbl.Rows[0]["Game_Name"] == null ? string.Empty : ((string)dtTbl.Rows[0]["Game_Name"]).Trim()
                ,   dtTbl.Rows[0]["Description"] == null ? string.Empty : ((string)dtTbl.Rows[0]["Description"]).Trim()};
            }
            catch(Exception )
            {
                return new string[2];
            }
        }

        /// <summary>
        /// Upserts through one adapter. It loads the user's rows, then either adds a new row and
        /// sets InsertCommand or edits the first row and sets UpdateCommand. Update then runs
        /// whichever command the row state calls for.
        /// </summary>
        public void SetGameInfo(string userId, string gameName, string Description)
        {
            try
            {
                string sQuery = "SELECT FBGames.User_ID, FBGames.Game_Name, FBGames.Description FROM FBGames"
                    + " WHERE (((FBGames.User_ID)=@userId));";
                OleDbCommand sCmd = new OleDbCommand(sQuery, oledbconn);
                sCmd.Parameters.AddWithValue("@userId", userId);
                
                string iQuery = "INSERT INTO FBGames ( User_ID, Game_Name, Description ) VALUES "
                    + "(@userId, @GameName, @Description);";
                OleDbCommand iCmd = new OleDbCommand(iQuery, oledbconn);
                iCmd.Parameters.Add("@userId", userId);
                iCmd.Parameters.Add("@GameName", gameName);
                iCmd.Parameters.Add("@Description", Description);

                string uQuery = "UPDATE FBGames SET Game_Name = @GameName, Description = @Description WHERE User_ID = @userId;";
                OleDbCommand uCmd = new OleDbCommand(uQuery, oledbconn);
                // Unlike iCmd, these parameters take their values from the row's columns through
                // the source-column argument, so the edited row supplies them at Update time. A
                // null gameName, Description or userId throws here on Length and lands in the
                // logging catch.
                uCmd.Parameters.Add("@GameName", OleDbType.BSTR, gameName.Length, "Game_Name");
                uCmd.Parameters.Add("@Description", OleDbType.BSTR, Description.Length, "Description");
                uCmd.Parameters.Add("@userId", OleDbType.BSTR, userId.Length, "User_ID");
                
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = sCmd;
                DataTable dtTbl = new DataTable("FBGames");
                dtTbl.Columns.Add("User_ID", typeof(String));
                dtTbl.Columns.Add("Game_Name", typeof(String));
                dtTbl.Columns.Add("Description", typeof(String));

                da.Fill(dtTbl);

                if(dtTbl.Rows.Count == 0)
                {
                    DataRow dtRow = dtTbl.NewRow();
                    dtRow["User_ID"] = userId;
                    dtRow["Game_Name"] = gameName;
                    dtRow["Description"] = Description;

                    dtTbl.Rows.Add(dtRow);

                    da.InsertCommand = iCmd;
                }
                else
                {
                    dtTbl.Rows[0]["User_ID"] = userId;
                    dtTbl.Rows[0]["Game_Name"] = gameName;
                    dtTbl.Rows[0]["Description"] = Description;

                    // The UPDATE's WHERE matches on User_ID, so every FBGames row for this user is
                    // rewritten, not only the first one loaded.
                    da.UpdateCommand = uCmd;
                }

                da.Update(dtTbl);

            }
            catch(Exception ex) 
            {
                LeafBaseConfiguration.Instance.ToConsole(
                    "SetGameInfo threw exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Deletes the user's FBGames rows; errors are ignored.
        /// </summary>
        public void RemoveGame(string userId)
        {
            try
            {
                string query = "DELETE FBGames.User_ID FROM FBGames"
                    + " WHERE (((FBGames.User_ID)=@userId));";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@userId", userId);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends an error record; failures are ignored, so this call never throws to its caller.
        /// </summary>
        public void SetError(string errortype, string message)
        {
            try
            {
                string query = "INSERT INTO Errors ( errortype, message ) VALUES (@errortype, @message);";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@errortype", errortype);
                cmd.Parameters.AddWithValue("@message", message);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the stored errors as ErrorContayner items in read order. If reading fails
        /// partway, it returns those collected before the failure.
        /// </summary>
        public ArrayList GetErrors()
        {
            ArrayList aList = new ArrayList();
            try
            {
                string query = "SELECT Errors.errortype, Errors.message FROM Errors;";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;

                DataTable dtTbl = new DataTable("Users");
                dtTbl.Columns.Add("errortype", typeof(String));
                dtTbl.Columns.Add("message", typeof(String));

                da.Fill(dtTbl);

                foreach(DataRow r in dtTbl.Rows)
                {
                    aList.Add(new ErrorContayner(r["errortype"].ToString()
                        , r["message"].ToString()));
                }

                return aList;
            }
            catch(Exception )
            {
                return aList;
            }
        }

        /// <summary>
        /// Empties the Errors table with no filter; errors are ignored.
        /// </summary>
        public void RemoveErrors()
        {
            try
            {
                string query = "DELETE Errors.errortype, Errors.message FROM Errors;";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unpacks StartupMode from the first Settings row. An empty table, a null value or any
        /// failure gives a default PackData.
        /// </summary>
        public PackData GetStartupMode()
        {
            try
            {
                string query = "SELECT Settings.StartupMode FROM Settings ;";

                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = cmd;

                DataTable dtTbl = new DataTable("Settings");
                dtTbl.Columns.Add("StartupMode", typeof(String));

                da.Fill(dtTbl);

                return PackData.UnpackData((string)dtTbl.Rows[0]["StartupMode"]);
            }
            catch(Exception ) 
            {
                return new PackData();
            }
        }

        /// <summary>
        /// Tries an insert first and falls back to an UPDATE on failure. That UPDATE has no WHERE,
        /// so it rewrites StartupMode in every Settings row.
        /// </summary>
        public void SetStartupMode(PackData pData)
        {
            try
            {
                string query = "INSERT INTO Settings ( StartupMode ) VALUES (@StartupMode);";
                OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                cmd.Parameters.AddWithValue("@StartupMode", pData.packData());
                cmd.ExecuteNonQuery();
            }
            catch
            {
                try
                {
                    string query = "UPDATE Settings SET Settings.[StartupMode] = @StartupMode;";  
                    OleDbCommand cmd = new OleDbCommand(query, oledbconn);
                    cmd.Parameters.AddWithValue("@StartupMode", pData.packData());
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shared schema for the Messages reads. Fill matches result columns to these by name, and
        /// IsIncomming arrives typed as bool.
        /// </summary>
        private DataTable CreateDataTable()
        {
            DataTable dt = new DataTable("Messages");
            dt.Columns.Add("User_ID", typeof(String));
            dt.Columns.Add("Partner_ID", typeof(String));
            dt.Columns.Add("Messages", typeof(String));
            dt.Columns.Add("Date", typeof(String));
            dt.Columns.Add("IsIncomming", typeof(bool));

            return dt;
        }
        
        /// <summary>
        /// Closes the shared connection and swallows any error. dbConn still refers to this
        /// instance, so Instance keeps returning it in its closed state, and Initialize will not
        /// open a new one.
        /// </summary>
        public void Dispose()
        {
            try
            {
                oledbconn.Close();
            }
            catch
            {
            }
        }
	}
}
