// Stand-in for the DG data-access library: DG.DB.Utils (Basic helpers; Core: the registry and the
// counters kept in the company database) and DG.Exceptions.
using System;
using System.Data.SqlTypes;
using System.Globalization;

namespace DG.DB.Utils
{
    public static class Basic
    {
        public const int IDNull = 0;
        public static readonly DateTime DateNull = DateTime.MinValue;

        /// <summary>True for DateNull and for SQL Server's smallest date (1753-01-01) and anything before it.</summary>
        public static bool IsDateNull(DateTime value) => value <= SqlDateTime.MinValue.Value;

        public static string SQLQuotedString(string value) => SqlValue.Literal(value ?? "");

        public static string GetSQLDateString(DateTime value) => value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The registry (CoRegKeys: KeyID, ParentID, SubKey; CoRegValues: KeyID, Name, Type, Value) and the
    /// table counters (CoCounters: TableName, ColumnName, NextValue) of the current company database.
    /// A key path is a chain of SubKeys joined by '\' below the top (ParentID 0).
    /// </summary>
    public static class Core
    {
        public enum REG_SUBKEY_ENUM { SHELL, SC_CONFIG, RemoteTech, ROUTETECH_SUBKEY }
        public enum REG_ROOT_ENUM { CLASSES_ROOT }

        static string Path(REG_SUBKEY_ENUM subKey)
        {
            switch (subKey)
            {
                case REG_SUBKEY_ENUM.SHELL: return "Shell";
                case REG_SUBKEY_ENUM.SC_CONFIG: return @"Config\S/C";
                default: return "RemoteTech";
            }
        }

        /// <summary>The KeyID of a key path below the root key, or -1 when a part is missing.</summary>
        static int KeyID(int root, string path)
        {
            int key = root;
            var sql = new SQLString("SELECT KeyID FROM CoRegKeys WHERE ParentID = [@ParentID] AND SubKey = [@SubKey]");
            foreach (string part in path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                sql.addInt("@ParentID", key);
                sql.addString("@SubKey", part);
                DB.Results rs;
                bool found = Connection.ExecuteSQLStringWithRs(sql, out rs);
                key = found ? rs.FieldValueInt("KeyID") : -1;
                Connection.CloseResults(rs);
                if (!found) return -1;
            }
            return key;
        }

        static DB.Results Value(int root, string path, string name, out bool found)
        {
            var sql = new SQLString("SELECT Type, Value FROM CoRegValues WHERE KeyID = [@KeyID] AND Name = [@Name]");
            sql.addInt("@KeyID", KeyID(root, path));
            sql.addString("@Name", name);
            found = Connection.ExecuteSQLStringWithRs(sql, out DB.Results rs);
            return rs;
        }

        /// <summary>The value: an int for the numeric types ('I', 'D'), otherwise the text; null when missing.</summary>
        public static object GetRegValue(REG_ROOT_ENUM root, string subKey, string name)
        {
            DB.Results rs = Value(0, subKey, name, out bool found);
            object value = null;
            if (found && !rs.FieldValueIsNull("Value"))
            {
                string type = rs.NZFieldValueString("Type").Trim().ToUpperInvariant();
                value = type == "I" || type == "D" ? (object)rs.FieldValueInt("Value") : rs.FieldValueString("Value");
            }
            Connection.CloseResults(rs);
            return value;
        }

        /// <summary>The value as an int; 0 when missing.</summary>
        public static int GetRegValueEZInt(REG_SUBKEY_ENUM subKey, string name)
        {
            DB.Results rs = Value(0, Path(subKey), name, out bool found);
            int value = found ? rs.NZFieldValueInt("Value") : 0;
            Connection.CloseResults(rs);
            return value;
        }

        /// <summary>The value as a bool ("1" or "true"); false when missing.</summary>
        public static bool GetRegValueEZBool(REG_SUBKEY_ENUM subKey, string name)
        {
            DB.Results rs = Value(0, Path(subKey), name, out bool found);
            bool value = found && rs.NZFieldValueBool("Value");
            Connection.CloseResults(rs);
            return value;
        }

        /// <summary>The counter's value, which then advances by one; a missing counter is created at 1.</summary>
        public static string GetRegCounter(int root, string subKey, string name)
        {
            int key = KeyID(root, subKey);
            if (key < 0) throw new ApplicationException("The registry key " + subKey + " does not exist.");
            var sql = new SQLString("SELECT Value FROM CoRegValues WHERE KeyID = [@KeyID] AND Name = [@Name]");
            sql.addInt("@KeyID", key);
            sql.addString("@Name", name);
            var st = new SQLStatement("CoRegValues");
            int value;
            string current = Connection.GetSingleDBValueNZString(sql.getSQLString());
            if (current == "")
            {
                value = 1;
                st.addInt("KeyID", key);
                st.addString("Name", name);
                st.addString("Type", "I");
                st.addString("Value", "2");
                Connection.ExecuteStatement(st, SQLStatement.StatementType.Insert);
            }
            else
            {
                value = int.Parse(current, CultureInfo.InvariantCulture);
                st.addString("Value", (value + 1).ToString(CultureInfo.InvariantCulture));
                st.Where.Append("KeyID = [@KeyID] AND Name = [@Name]");
                st.Where.addInt("@KeyID", key);
                st.Where.addString("@Name", name);
                Connection.ExecuteStatement(st, SQLStatement.StatementType.Update);
            }
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A counter of its own for each user (value name + "_" + user).</summary>
        public static string GetRegCounter(int root, string subKey, string name, string user) => GetRegCounter(root, subKey, name + "_" + user);

        public static string GetRegCounterEZ(REG_SUBKEY_ENUM subKey, string name) => GetRegCounter(0, Path(subKey), name);

        /// <summary>The next ID of table.column; a missing counter starts after the column's highest value.</summary>
        public static int GetCounter(string table, string idColumn)
        {
            var sql = new SQLString("SELECT NextValue FROM CoCounters WHERE TableName = [@TableName] AND ColumnName = [@ColumnName]");
            sql.addString("@TableName", table);
            sql.addString("@ColumnName", idColumn);
            // the update locks the row until the caller's transaction ends
            var st = new SQLStatement("CoCounters");
            st.addPreparedString("NextValue", "NextValue + 1");
            st.Where.Append("TableName = [@TableName] AND ColumnName = [@ColumnName]");
            st.Where.addString("@TableName", table);
            st.Where.addString("@ColumnName", idColumn);
            if (Connection.ExecuteStatement(st, SQLStatement.StatementType.Update, false) > 0)
                return Connection.GetSingleDBValueInt(sql.getSQLString()) - 1;

            int next = Connection.GetSingleDBValueNZInt("SELECT MAX([" + idColumn + "]) FROM [" + table + "]") + 1;
            st.Reset("CoCounters");
            st.addString("TableName", table);
            st.addString("ColumnName", idColumn);
            st.addInt("NextValue", next + 1);
            Connection.ExecuteStatement(st, SQLStatement.StatementType.Insert);
            return next;
        }
    }
}

namespace DG.Exceptions
{
    /// <summary>A message meant for the user.</summary>
    public class InformationalException : Exception { public InformationalException(string message) : base(message) { } }

    /// <summary>The password is right but has to be changed (required or expired).</summary>
    public class UserPasswordChangeRequiredException : Exception { public UserPasswordChangeRequiredException(string message) : base(message) { } }
}
