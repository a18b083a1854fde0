// Stand-in for System.Data.OleDb with the Jet provider (Microsoft.Jet.OLEDB.4.0), which Mono lacks
// ("OleDb is not implemented"): only the members ObdaRa.Utils.DBConnection calls. The SQL is handed on
// to SQLite (libsqlite3 through Mono's Mono.Data.Sqlite) after the rewrites Jet's dialect needs there:
//   - "@name" placeholders become "?"; parameters bind by position, in the order they were added, as
//     OLE DB binds them;
//   - "DELETE t.col, ... FROM t" becomes "DELETE FROM t" (Jet deletes whole rows);
//   - "UPDATE t SET t.col = ..." loses the table name before the set columns.
// True/False and [bracketed] names SQLite reads as they are. Of the connection string only the Data
// Source (the database file) is used: libsqlite3 has no encryption for the Jet database password.
// Where Jet opens the empty database the installer put down, this opens a missing or empty file and
// creates in it the schema of the script beside the program named after it (hstorage.lfn:
// hstorage.sql, shipped by 004_ObdaRa).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Leaf.Stubs.OleDb
{
    public sealed class OleDbConnection
    {
        private readonly string dataSource;
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
            jet.ConnectionString = connectionString;
            dataSource = (string)jet["Data Source"];
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = dataSource;
            Sqlite = new SqliteConnection(sqlite.ToString());
        }

        public void Open()
        {
            FileInfo file = new FileInfo(dataSource);
            bool create = !file.Exists || file.Length == 0;
            Sqlite.Open();
            if (create)
            {
                string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    Path.GetFileNameWithoutExtension(dataSource) + ".sql");
                using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(script), Sqlite))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void Close()
        {
            Sqlite.Close();
        }

        /// <summary>
        /// The Tables rowset: TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE ("TABLE", "VIEW" or
        /// "SYSTEM TABLE"), filtered by the restrictions given in that column order.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            if (schema != OleDbSchemaGuid.Tables)
            {
                throw new NotSupportedException(schema.ToString());
            }
            DataTable dt = new DataTable("Tables");
            dt.Columns.Add("TABLE_CATALOG", typeof(string));
            dt.Columns.Add("TABLE_SCHEMA", typeof(string));
            dt.Columns.Add("TABLE_NAME", typeof(string));
            dt.Columns.Add("TABLE_TYPE", typeof(string));
            string query = "SELECT name, CASE WHEN name LIKE 'sqlite\\_%' ESCAPE '\\' THEN 'SYSTEM TABLE'"
                + " ELSE upper(type) END FROM sqlite_master WHERE type IN ('table', 'view');";
            using (SqliteCommand cmd = new SqliteCommand(query, Sqlite))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    object[] row = { null, null, r.GetString(0), r.GetString(1) };
                    bool match = true;
                    for (int i = 0; restrictions != null && i < restrictions.Length; i++)
                    {
                        match &= restrictions[i] == null || restrictions[i].Equals(row[i]);
                    }
                    if (match)
                    {
                        dt.Rows.Add(row);
                    }
                }
            }
            return dt;
        }
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public enum OleDbType
    {
        BSTR = 8
    }

    public sealed class OleDbParameter
    {
        internal object Value;
        internal string SourceColumn;
        internal DbType? Type;

        internal OleDbParameter(object value, string sourceColumn)
        {
            Value = value;
            SourceColumn = sourceColumn;
        }

        public DbType DbType
        {
            get { return Type ?? DbType.Object; }
            set { Type = value; }
        }
    }

    /// <summary>
    /// Names are not kept: OLE DB binds by position.
    /// </summary>
    public sealed class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> List = new List<OleDbParameter>();

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            return Add(parameterName, value);
        }

        public OleDbParameter Add(string parameterName, object value)
        {
            OleDbParameter p = new OleDbParameter(value, null);
            List.Add(p);
            return p;
        }

        public OleDbParameter Add(string parameterName, OleDbType oleDbType, int size, string sourceColumn)
        {
            OleDbParameter p = new OleDbParameter(null, sourceColumn);
            p.DbType = DbType.String;
            List.Add(p);
            return p;
        }
    }

    public sealed class OleDbCommand
    {
        private static readonly Regex deleteColumns = new Regex(@"^\s*DELETE\s+(?!FROM\s).*?\s+FROM\s",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex updateSet = new Regex(@"^(\s*UPDATE\s+\S+\s+SET\s)(.*?)(\sWHERE\s.*|;?\s*)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex qualifier = new Regex(@"(\[[^\]]+\]|[A-Za-z_]\w*)\.(?=[\[A-Za-z_])");
        private static readonly Regex namedParameter = new Regex(@"@\w+");

        private readonly OleDbConnection connection;
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = ToSqlite())
            {
                return cmd.ExecuteNonQuery();
            }
        }

        internal SqliteCommand ToSqlite()
        {
            string sql = deleteColumns.Replace(CommandText, "DELETE FROM ");
            Match m = updateSet.Match(sql);
            if (m.Success)
            {
                sql = m.Groups[1].Value + qualifier.Replace(m.Groups[2].Value, "") + m.Groups[3].Value;
            }
            sql = namedParameter.Replace(sql, "?");

            SqliteCommand cmd = new SqliteCommand(sql, connection.Sqlite);
            foreach (OleDbParameter p in parameters.List)
            {
                SqliteParameter sp = new SqliteParameter();
                sp.Value = p.Value;
                if (p.Type.HasValue)
                {
                    sp.DbType = p.Type.Value;
                }
                if (p.SourceColumn != null)
                {
                    sp.SourceColumn = p.SourceColumn;
                }
                cmd.Parameters.Add(sp);
            }
            return cmd;
        }
    }

    public sealed class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand { get; set; }
        public OleDbCommand InsertCommand { get; set; }
        public OleDbCommand UpdateCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            using (SqliteDataAdapter da = new SqliteDataAdapter(SelectCommand.ToSqlite()))
            {
                return da.Fill(dataTable);
            }
        }

        /// <summary>
        /// Added rows go through InsertCommand, modified rows through UpdateCommand; a parameter with a
        /// source column takes the row's value of that column.
        /// </summary>
        public int Update(DataTable dataTable)
        {
            using (SqliteDataAdapter da = new SqliteDataAdapter())
            {
                da.InsertCommand = InsertCommand == null ? null : InsertCommand.ToSqlite();
                da.UpdateCommand = UpdateCommand == null ? null : UpdateCommand.ToSqlite();
                return da.Update(dataTable);
            }
        }
    }
}
