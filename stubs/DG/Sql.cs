// Stand-in for the DG data-access library: SQL text builders (SQLString, SQLStatement, SQLSearcher).
// Values are written into the text as T-SQL literals; the rewrite step makes the text MariaDB's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DG.DB
{
    /// <summary>Literals as SQL Server reads them, and conversions of the values that come back.</summary>
    internal static class SqlValue
    {
        internal sealed class Prepared { public string Text; public Prepared(string text) { Text = text; } }

        public static string Literal(object value)
        {
            switch (value)
            {
                case null: return "NULL";
                case DBNull _: return "NULL";
                case Prepared p: return p.Text;
                case string s: return "'" + s.Replace("'", "''") + "'";
                case bool b: return b ? "1" : "0";
                case DateTime d: return "'" + d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
                case double f: return f.ToString("R", CultureInfo.InvariantCulture);
                case IFormattable n: return n.ToString(null, CultureInfo.InvariantCulture);
            }
            return Literal(value.ToString());
        }

        public static object Date(DateTime d) => d.Date;
        public static object ZN(int v) => v == 0 ? (object)DBNull.Value : v;
        public static object ZN(double v) => v == 0 ? (object)DBNull.Value : v;
        public static object ZN(string v) => string.IsNullOrEmpty(v) ? (object)DBNull.Value : v;
        public static object ZN(DateTime v) => Utils.Basic.IsDateNull(v) ? (object)DBNull.Value : v;

        public static string ToText(object v) => v is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(v is DBNull ? null : v, CultureInfo.InvariantCulture) ?? "";

        public static bool ToBool(object v)
        {
            if (v is string s) return s.Trim() == "1" || s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            return Convert.ToBoolean(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>SQL text with [@Name] placeholders; values may be added before or after the text that uses them.</summary>
    public class SQLString
    {
        readonly StringBuilder text = new StringBuilder();
        readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        static readonly Regex placeholder = new Regex(@"\[(@[A-Za-z0-9_]+)\]");

        public SQLString() { }
        public SQLString(string sql) { text.Append(sql); }

        /// <summary>Appends text; two fragments that would touch ("UNION" + "SELECT") are kept apart by a space.</summary>
        public void Append(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return;
            if (text.Length > 0 && !char.IsWhiteSpace(text[text.Length - 1]) && !char.IsWhiteSpace(sql[0])) text.Append(' ');
            text.Append(sql);
        }
        public void Reset() { text.Clear(); values.Clear(); }
        public void ResetParams() => values.Clear();
        internal bool IsEmpty => text.Length == 0;

        /// <summary>The text with every bound placeholder replaced by its literal, padded with spaces.</summary>
        public string getSQLString() =>
            placeholder.Replace(text.ToString(), m => values.TryGetValue(m.Groups[1].Value, out object v) ? " " + SqlValue.Literal(v) + " " : m.Value);

        void Set(string name, object value) => values[name.StartsWith("@") ? name : "@" + name] = value;

        public void addInt(string name, int value) => Set(name, value);
        public void addID(string name, int value) => Set(name, value);
        public void addDouble(string name, double value) => Set(name, value);
        public void addBool(string name, bool value) => Set(name, value);
        public void addDate(string name, DateTime value) => Set(name, SqlValue.Date(value));
        public void addDateTime(string name, DateTime value) => Set(name, value);
        public void addString(string name, string value) => Set(name, value);
        public void addPreparedString(string name, string sqlText) => Set(name, new SqlValue.Prepared(sqlText));
        public void addZNInt(string name, int value) => Set(name, SqlValue.ZN(value));
        public void addZNDate(string name, DateTime value) => Set(name, SqlValue.ZN(value.Date));
    }

    /// <summary>A one-table INSERT, UPDATE or DELETE: column values and a WHERE clause.</summary>
    public class SQLStatement
    {
        public enum StatementType
        {
            Insert, Update, Delete,
            INSERT = Insert, UPDATE = Update, DELETE = Delete,
            insert = Insert, update = Update, delete = Delete,
            ST_INSERT = Insert, st_insert = Insert, st_update = Update, st_delete = Delete
        }

        readonly List<KeyValuePair<string, object>> columns = new List<KeyValuePair<string, object>>();
        internal string Table { get; private set; }

        public SQLStatement() : this(null) { }
        public SQLStatement(string table) { Table = table; Where = new SQLString(); }

        public SQLString Where { get; private set; }

        public void Reset(string table)
        {
            Table = table;
            columns.Clear();
            Where = new SQLString();
        }

        void Set(string column, object value)
        {
            columns.RemoveAll(c => string.Equals(c.Key, column, StringComparison.OrdinalIgnoreCase));
            columns.Add(new KeyValuePair<string, object>(column, value));
        }

        public void add(string column, int value) => Set(column, value);
        public void addInt(string column, int value) => Set(column, value);
        public void addDouble(string column, double value) => Set(column, value);
        public void addBool(string column, bool value) => Set(column, value);
        public void addDate(string column, DateTime value) => Set(column, SqlValue.Date(value));
        public void addDateTime(string column, DateTime value) => Set(column, value);
        public void addString(string column, string value) => Set(column, value);
        public void addString(string column, string value, int maxLength) => Set(column, value != null && value.Length > maxLength ? value.Substring(0, maxLength) : value);
        public void addPreparedString(string column, string sqlText) => Set(column, new SqlValue.Prepared(sqlText));
        public void addZNInt(string column, int value) => Set(column, SqlValue.ZN(value));
        public void addZNDouble(string column, double value) => Set(column, SqlValue.ZN(value));
        public void addZNDate(string column, DateTime value) => Set(column, SqlValue.ZN(value.Date));
        public void addZNDateTime(string column, DateTime value) => Set(column, SqlValue.ZN(value));
        public void addZNString(string column, string value) => Set(column, SqlValue.ZN(value));

        internal string ToSql(StatementType type)
        {
            string where = Where.IsEmpty ? "" : " WHERE " + Where.getSQLString();
            switch (type)
            {
                case StatementType.Insert:
                    return "INSERT INTO " + Table + " (" + string.Join(", ", columns.Select(c => "[" + c.Key + "]")) + ") VALUES (" + string.Join(", ", columns.Select(c => SqlValue.Literal(c.Value))) + ")";
                case StatementType.Update:
                    return "UPDATE " + Table + " SET " + string.Join(", ", columns.Select(c => "[" + c.Key + "] = " + SqlValue.Literal(c.Value))) + where;
                default:
                    return "DELETE FROM " + Table + where;
            }
        }
    }

    /// <summary>A search-box query: the SELECT text, columns matched against the search text, fixed conditions and the order.</summary>
    public class SQLSearcher
    {
        public enum enPatternMatchType { Contains, contain = Contains, MatchContains = Contains, INVARIANT_PHRASE }

        readonly SQLString query = new SQLString();
        readonly List<string> searchColumns = new List<string>();

        public SQLString BaseWhere { get; } = new SQLString();
        public SQLString OrderBy { get; } = new SQLString();

        public void Append(string text) => query.Append(text);
        public void addInt(string name, int value) => query.addInt(name, value);
        public void AddSearchColumnString(string column) => searchColumns.Add(column);

        /// <summary>The query: rows where any search column contains the search text, and the fixed conditions hold.</summary>
        public string getSearchQuery(string searchText, enPatternMatchType match)
        {
            var sql = new StringBuilder(query.getSQLString());
            string pattern = SqlValue.Literal("%" + (searchText ?? "").Trim() + "%");
            string search = string.IsNullOrWhiteSpace(searchText) || searchColumns.Count == 0
                ? "1 = 1"
                : string.Join(" OR ", searchColumns.Select(c => c + " LIKE " + pattern));
            sql.Append(" WHERE (").Append(search).Append(")");
            string baseWhere = BaseWhere.getSQLString().Trim();
            if (baseWhere.Length > 0)
                sql.Append(Regex.IsMatch(baseWhere, @"^(AND|OR)\b", RegexOptions.IgnoreCase) ? " " : " AND ").Append(baseWhere);
            string orderBy = OrderBy.getSQLString().Trim();
            if (orderBy.Length > 0) sql.Append(" ORDER BY ").Append(orderBy);
            return sql.ToString();
        }
    }
}
