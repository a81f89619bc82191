// Stand-in for the DG data-access library (DG.DB, DG.DB.Utils, DG.Exceptions, DG.Common.Utils.Encryption), which cannot be had here.
// Only the members that RemoteTech calls. DG.DB works over MySqlConnector against MariaDB; the T-SQL the
// callers write goes through TSql.ToMariaDB on its way to the server.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using MySqlConnector;

namespace DG.DB
{
    /// <summary>
    /// The current connection. One connection and one stack of named transactions per request
    /// (HttpContext.Items) or, outside a request, per thread.
    /// </summary>
    public static class Connection
    {
        sealed class State
        {
            public MySqlConnection Db;
            public string Server, Database, User, Password, AppName;
            public MySqlTransaction Transaction;
            public readonly List<string> Transactions = new List<string>();
        }

        [ThreadStatic] static State threadState;
        const string ItemKey = "DG.DB.Connection";

        static State Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null) return threadState ?? (threadState = new State());
                var state = context.Items[ItemKey] as State;
                if (state == null) context.Items[ItemKey] = state = new State();
                return state;
            }
        }

        public static void OpenConnection(string server, string database, string user, string password, string appName)
        {
            State s = Current;
            Close(s);
            s.Server = server;
            s.Database = database;
            s.User = user;
            s.Password = password;
            s.AppName = appName;
            Open(s);
        }

        static MySqlConnection Open(State s)
        {
            if (s.Server == null) throw new InvalidOperationException("No database connection has been opened.");
            string[] hostPort = s.Server.Split(',');
            var builder = new MySqlConnectionStringBuilder
            {
                Server = hostPort[0].Trim(),
                UserID = s.User,
                Password = s.Password,
                Database = s.Database ?? "",
                ApplicationName = s.AppName,
                AllowUserVariables = true,
                IgnoreCommandTransaction = true,
                ConvertZeroDateTime = true,
                DefaultCommandTimeout = 120,
            };
            if (hostPort.Length > 1) builder.Port = uint.Parse(hostPort[1].Trim(), CultureInfo.InvariantCulture);
            var db = new MySqlConnection(builder.ConnectionString);
            db.Open();
            // T-SQL string literals know no backslash escapes
            using (var cmd = new MySqlCommand("SET SESSION sql_mode = CONCAT(@@sql_mode, ',NO_BACKSLASH_ESCAPES')", db)) cmd.ExecuteNonQuery();
            s.Db = db;
            return db;
        }

        // A statement run after CloseConnection reopens the connection with the same settings.
        static MySqlConnection Db(State s) => s.Db != null && s.Db.State == ConnectionState.Open ? s.Db : Open(s);

        static void Close(State s)
        {
            s.Transactions.Clear();
            try { s.Transaction?.Dispose(); } catch (Exception) { }
            s.Transaction = null;
            s.Db?.Dispose();
            s.Db = null;
        }

        public static void CloseConnection() => Close(Current);

        public static bool IsOpen()
        {
            State s = Current;
            return s.Db != null && s.Db.State == ConnectionState.Open;
        }

        /// <summary>Switches the current connection to another database and returns the previous one.</summary>
        public static string ChangeDatabase(string database)
        {
            State s = Current;
            string previous = s.Database;
            Db(s).ChangeDatabase(database);
            s.Database = database;
            return previous;
        }

        /// <summary>Named transactions nest: only the outermost commit commits; a rollback rolls back all.</summary>
        public static void BeginTrans(string name)
        {
            State s = Current;
            if (s.Transaction == null) s.Transaction = Db(s).BeginTransaction();
            s.Transactions.Add(name);
        }

        public static void CommitTrans(string name)
        {
            State s = Current;
            if (s.Transaction == null) return;
            int i = s.Transactions.LastIndexOf(name);
            s.Transactions.RemoveAt(i < 0 ? s.Transactions.Count - 1 : i);
            if (s.Transactions.Count > 0) return;
            MySqlTransaction t = s.Transaction;
            s.Transaction = null;
            t.Commit();
            t.Dispose();
        }

        public static void RollbackTrans(string name)
        {
            State s = Current;
            s.Transactions.Clear();
            MySqlTransaction t = s.Transaction;
            if (t == null) return;
            s.Transaction = null;
            try { t.Rollback(); } finally { t.Dispose(); }
        }

        #region running SQL
        internal static string ToMariaDB(string sql) => TSql.ToMariaDB(sql, ProcedureParameters);

        /// <summary>Parameter names of a procedure of the current database, in order (null when there is none).</summary>
        internal static IList<string> ProcedureParameters(string procedure) => ProcedureParameterModes(procedure)?.Select(p => p.Key).ToList();

        // A procedure's parameters do not change while the program runs, so each is read once per
        // database (a procedure not found, or without parameters, is looked up again).
        static readonly ConcurrentDictionary<string, IList<KeyValuePair<string, string>>> procedureParameters =
            new ConcurrentDictionary<string, IList<KeyValuePair<string, string>>>(StringComparer.OrdinalIgnoreCase);

        internal static IList<KeyValuePair<string, string>> ProcedureParameterModes(string procedure)
        {
            State s = Current;
            MySqlConnection db = Db(s);
            string key = s.Database + "." + procedure;
            if (procedureParameters.TryGetValue(key, out IList<KeyValuePair<string, string>> known)) return known;
            var list = new List<KeyValuePair<string, string>>();
            using (var cmd = new MySqlCommand("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @p AND ROUTINE_TYPE = 'PROCEDURE' AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION", db))
            {
                cmd.Parameters.AddWithValue("@p", procedure);
                using (MySqlDataReader r = cmd.ExecuteReader())
                    while (r.Read()) list.Add(new KeyValuePair<string, string>(r.GetString(0), r.GetString(1)));
            }
            if (list.Count > 0) procedureParameters[key] = list;
            return list;
        }

        internal static DataSet Query(string tsql)
        {
            using (var cmd = new MySqlCommand(ToMariaDB(tsql), Db(Current)))
            using (MySqlDataReader r = cmd.ExecuteReader())
                return Fill(r);
        }

        static int NonQuery(string tsql, out long lastInsertId)
        {
            using (var cmd = new MySqlCommand(ToMariaDB(tsql), Db(Current)))
            {
                int rows = cmd.ExecuteNonQuery();
                lastInsertId = cmd.LastInsertedId;
                return rows;
            }
        }

        // Every result set becomes a DataTable with the CLR types SQL Server's client gives:
        // Int32 for integers and counts, bool for bit/TINYINT(1), double for floating point.
        static DataSet Fill(MySqlDataReader r)
        {
            var ds = new DataSet();
            do
            {
                if (r.FieldCount == 0) continue;
                int n = r.FieldCount;
                var rows = new List<object[]>();
                while (r.Read())
                {
                    var row = new object[n];
                    r.GetValues(row);
                    rows.Add(row);
                }
                var table = new DataTable(ds.Tables.Count == 0 ? "Table" : "Table" + ds.Tables.Count);
                var schema = r.GetColumnSchema();
                for (int i = 0; i < n; i++)
                {
                    Type type = r.GetFieldType(i);
                    // SUM and the like of integers are DECIMAL(n,0) in MariaDB but int in SQL Server
                    bool wholeDecimal = type == typeof(decimal) && schema[i].NumericScale == 0;
                    string dbType = r.GetDataTypeName(i).ToUpperInvariant();
                    Func<object, object> convert = null;
                    if (dbType == "BIT") { type = typeof(bool); convert = v => Convert.ToUInt64(v) != 0; }
                    else if (type == typeof(float)) { type = typeof(double); convert = v => Convert.ToDouble(v); }
                    else if (type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong) || wholeDecimal)
                    {
                        int col = i;
                        bool fits = rows.All(row => row[col] is DBNull || (Convert.ToDecimal(row[col]) >= int.MinValue && Convert.ToDecimal(row[col]) <= int.MaxValue));
                        type = fits ? typeof(int) : typeof(long);
                        convert = fits ? (Func<object, object>)(v => Convert.ToInt32(v)) : v => Convert.ToInt64(v);
                    }
                    string name = r.GetName(i);
                    if (name.Length == 0) name = "Column" + (i + 1);
                    string unique = name;
                    for (int k = 1; table.Columns.Contains(unique); k++) unique = name + k;
                    table.Columns.Add(unique, type);
                    if (convert != null) foreach (object[] row in rows) if (!(row[i] is DBNull)) row[i] = convert(row[i]);
                }
                table.BeginLoadData();
                foreach (object[] row in rows) table.LoadDataRow(row, true);
                table.EndLoadData();
                ds.Tables.Add(table);
            } while (r.NextResult());
            return ds;
        }

        static Results Results(DataSet ds, out bool hasRows)
        {
            var rs = new Results(ds);
            hasRows = rs.HasMoreRecords();
            return rs;
        }
        #endregion

        public static void Execute(string sql) => NonQuery(sql, out _);

        public static void ExecuteSQLString(SQLString sql) => NonQuery(sql.getSQLString(), out _);

        /// <summary>True when the first result set has a row; rs is on that row.</summary>
        public static bool ExecuteSQLStringWithRs(SQLString sql, out Results rs) => GetResults(sql.getSQLString(), out rs);

        public static bool GetResults(string sql, out Results rs)
        {
            rs = Results(Query(sql), out bool hasRows);
            return hasRows;
        }

        /// <summary>Adds the result sets of another query to rs.</summary>
        public static void AppendResults(string sql, ref Results rs)
        {
            DataSet more = Query(sql);
            if (rs == null || rs._InternalRs == null) { rs = new Results(more); return; }
            foreach (DataTable t in more.Tables.Cast<DataTable>().ToList())
            {
                more.Tables.Remove(t);
                t.TableName = "Table" + rs._InternalRs.Tables.Count;
                rs._InternalRs.Tables.Add(t);
            }
        }

        public static void CloseResults(Results rs)
        {
            if (rs == null) return;
            rs.Close();
        }

        /// <summary>INSERT returns the new identity, UPDATE and DELETE the rows affected. A statement that
        /// affects no row throws only when told to: the callers clear rows "that might exist" with a DELETE,
        /// and update rows that may not be there (a call's materials when it is closed).</summary>
        public static int ExecuteStatement(SQLStatement st, SQLStatement.StatementType type, bool throwExceptionIfNoRecords = false)
        {
            int rows = NonQuery(st.ToSql(type), out long id);
            if (rows == 0 && throwExceptionIfNoRecords)
                throw new ApplicationException(string.Format("No record was affected by the {0} of {1}.", type.ToString().ToLowerInvariant(), st.Table));
            return type == SQLStatement.StatementType.Insert ? (int)id : rows;
        }

        public static void ExecuteCommand(Command cmd) => ExecuteCommandWithRs(cmd, out _);

        /// <summary>Calls the procedure by parameter name; true when its first result set has a row.</summary>
        public static bool ExecuteCommandWithRs(Command cmd, out Results rs)
        {
            IList<KeyValuePair<string, string>> formal = ProcedureParameterModes(cmd.Procedure);
            var sql = new StringBuilder();
            var args = new List<string>();
            var outputs = new List<KeyValuePair<Command.Parameter, string>>();
            foreach (KeyValuePair<string, string> f in formal)
            {
                Command.Parameter p = cmd.Find(f.Key);
                if (f.Value == "IN") { args.Add(p == null ? "NULL" : SqlValue.Literal(p.Value)); continue; }
                // OUT and INOUT arguments must be variables, also for parameters the caller left out
                string variable = "@rt_" + f.Key;
                sql.Append("SET ").Append(variable).Append(" = ").Append(f.Value == "INOUT" && p != null ? SqlValue.Literal(p.Value) : "NULL").Append(";\n");
                args.Add(variable);
                if (p != null) outputs.Add(new KeyValuePair<Command.Parameter, string>(p, variable));
            }
            sql.Append("CALL ").Append(cmd.Procedure).Append("(").Append(string.Join(", ", args)).Append(")");
            if (outputs.Count > 0) sql.Append(";\nSELECT ").Append(string.Join(", ", outputs.Select(o => o.Value)));
            DataSet ds;
            using (var command = new MySqlCommand(sql.ToString(), Db(Current)))
            using (MySqlDataReader r = command.ExecuteReader())
                ds = Fill(r);
            if (outputs.Count > 0)
            {
                DataTable last = ds.Tables[ds.Tables.Count - 1];
                for (int i = 0; i < outputs.Count; i++) outputs[i].Key.Value = last.Rows[0][i];
                ds.Tables.Remove(last);
            }
            rs = Results(ds, out bool hasRows);
            return hasRows;
        }

        #region single values
        static object Single(string sql, out bool hasRow)
        {
            DataSet ds = Query(sql);
            hasRow = ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
            return hasRow ? ds.Tables[0].Rows[0][0] : DBNull.Value;
        }

        static object Required(string sql)
        {
            object v = Single(sql, out bool hasRow);
            if (!hasRow) throw new ApplicationException("The query returned no row.");
            return v;
        }

        static object Optional(string sql) => Single(sql, out _);

        static string Select(string column, string table, string where) => "SELECT " + column + " FROM " + table + (string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where);

        public static bool GetSingleDBValueBool(string sql) => SqlValue.ToBool(Required(sql));
        public static DateTime GetSingleDBValueDateTime(string sql) => Convert.ToDateTime(Required(sql), CultureInfo.InvariantCulture);
        public static double GetSingleDBValueDouble(string sql) => Convert.ToDouble(Required(sql), CultureInfo.InvariantCulture);
        public static int GetSingleDBValueInt(string sql) => Convert.ToInt32(Required(sql), CultureInfo.InvariantCulture);
        public static string GetSingleDBValueString(string sql) => SqlValue.ToText(Required(sql));
        public static string GetSingleDBValueString(string column, string table, string where) => GetSingleDBValueString(Select(column, table, where));
        public static bool GetSingleDBValueIsNull(string sql) => Optional(sql) is DBNull;
        public static bool GetSingleDBValueNZBool(string sql) { object v = Optional(sql); return !(v is DBNull) && SqlValue.ToBool(v); }
        public static DateTime GetSingleDBValueNZDateTime(string sql) { object v = Optional(sql); return v is DBNull ? Utils.Basic.DateNull : Convert.ToDateTime(v, CultureInfo.InvariantCulture); }
        public static DateTime GetSingleDBValueNZDateTime(string column, string table, string where) => GetSingleDBValueNZDateTime(Select(column, table, where));
        public static double GetSingleDBValueNZDouble(string sql) { object v = Optional(sql); return v is DBNull ? 0 : Convert.ToDouble(v, CultureInfo.InvariantCulture); }
        public static int GetSingleDBValueNZInt(string sql) { object v = Optional(sql); return v is DBNull ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture); }
        public static string GetSingleDBValueNZString(string sql) => SqlValue.ToText(Optional(sql));
        #endregion
    }
}
