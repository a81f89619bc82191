// Stand-in for the DG data-access library: Command (a stored-procedure call) and Results (the rows that come back).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace DG.DB
{
    /// <summary>
    /// A stored-procedure call with parameters by name ("@CallID" or "CallID"). The procedure is
    /// called with NULL for every parameter not added; parameters stay attached until ClearParameters.
    /// </summary>
    public class Command
    {
        public enum ParameterDirection { Input, Output, InputOutput, OUTPUT = Output }

        internal sealed class Parameter
        {
            public string Name;
            public object Value;
            public ParameterDirection Direction;
        }

        readonly List<Parameter> parameters = new List<Parameter>();
        internal string Procedure { get; private set; }

        public void SetProcedure(string name, int paramCount = -1)
        {
            string[] parts = name.Replace("[", "").Replace("]", "").Split('.');
            Procedure = parts[parts.Length - 1];
        }

        public void ClearParameters() => parameters.Clear();

        internal Parameter Find(string name)
        {
            string bare = name.TrimStart('@');
            return parameters.Find(p => string.Equals(p.Name, bare, StringComparison.OrdinalIgnoreCase));
        }

        void Add(string name, object value, ParameterDirection direction)
        {
            Parameter p = Find(name);
            if (p == null) parameters.Add(p = new Parameter { Name = name.TrimStart('@') });
            p.Value = value;
            p.Direction = direction;
        }

        public void AddInt(string name, int value, ParameterDirection direction = ParameterDirection.Input) => Add(name, value, direction);
        public void AddID(string name, int value, ParameterDirection direction = ParameterDirection.Input) => Add(name, value, direction);
        public void AddDouble(string name, double value, ParameterDirection direction = ParameterDirection.Input) => Add(name, value, direction);
        public void AddBool(string name, bool value, ParameterDirection direction = ParameterDirection.Input) => Add(name, value, direction);
        public void AddDate(string name, DateTime value, ParameterDirection direction = ParameterDirection.Input) => Add(name, SqlValue.Date(value), direction);
        public void AddDateTime(string name, DateTime value, ParameterDirection direction = ParameterDirection.Input) => Add(name, value, direction);
        public void AddString(string name, string value) => Add(name, value, ParameterDirection.Input);
        public void AddString(string name, string value, int size, ParameterDirection direction = ParameterDirection.Input) =>
            Add(name, value != null && value.Length > size ? value.Substring(0, size) : value, direction);
        public void AddZNInt(string name, int value) => Add(name, SqlValue.ZN(value), ParameterDirection.Input);
        public void AddZNID(string name, int value) => Add(name, SqlValue.ZN(value), ParameterDirection.Input);
        public void AddZNDouble(string name, double value) => Add(name, SqlValue.ZN(value), ParameterDirection.Input);
        public void AddZNDate(string name, DateTime value) => Add(name, SqlValue.ZN(value.Date), ParameterDirection.Input);
        public void AddZNString(string name, string value) => Add(name, SqlValue.ZN(value), ParameterDirection.Input);

        // After the call, output parameters hold what the procedure set; NULL reads as 0, "" or false.
        object Value(string name)
        {
            Parameter p = Find(name) ?? throw new ArgumentException("No parameter " + name + " was added.", nameof(name));
            return p.Value is DBNull ? null : p.Value;
        }

        public int ParameterInt(string name) => Convert.ToInt32(Value(name), CultureInfo.InvariantCulture);
        public int ParameterID(string name) => Convert.ToInt32(Value(name), CultureInfo.InvariantCulture);
        public double ParameterDouble(string name) => Convert.ToDouble(Value(name), CultureInfo.InvariantCulture);
        public bool ParameterBool(string name) { object v = Value(name); return v != null && SqlValue.ToBool(v); }
        public DateTime ParameterDateTime(string name) { object v = Value(name); return v == null ? Utils.Basic.DateNull : Convert.ToDateTime(v, CultureInfo.InvariantCulture); }
        public string ParameterString(string name) => SqlValue.ToText(Value(name));
        public string NZParameterString(string name) => SqlValue.ToText(Value(name));
    }

    /// <summary>
    /// A cursor over one or more result sets, kept in a DataSet (one DataTable per result set, in order).
    /// Plain reads convert like System.Convert (NULL fails except for strings); NZ reads turn NULL into 0, "", false or DateNull.
    /// </summary>
    public class Results
    {
        public DataSet _InternalRs;
        int table, row;

        public Results() : this(new DataSet()) { }
        internal Results(DataSet ds) { _InternalRs = ds; }
        internal void Close() { table = row = 0; }

        DataTable Table => _InternalRs != null && table < _InternalRs.Tables.Count ? _InternalRs.Tables[table] : null;

        public bool HasMoreRecords() => Table != null && row < Table.Rows.Count;
        public void MoveNext() => row++;
        public bool HasMoreResults() => _InternalRs != null && table + 1 < _InternalRs.Tables.Count;
        // Past the last result set the cursor stays where it is.
        public void NextResults() { if (HasMoreResults()) { table++; row = 0; } }
        public int RecordCount() => Table?.Rows.Count ?? 0;
        public int ColumnCount() => Table?.Columns.Count ?? 0;

        DataRow Row => HasMoreRecords() ? Table.Rows[row] : throw new InvalidOperationException("There is no current record.");

        public object FieldValue(string column) => Row[column];
        public object FieldValue(int index) => Row[index];
        public string FieldValueString(string column) => SqlValue.ToText(FieldValue(column));
        public string FieldValueString(int index) => SqlValue.ToText(FieldValue(index));
        public int FieldValueInt(string column) => Convert.ToInt32(FieldValue(column), CultureInfo.InvariantCulture);
        public int FieldValueInt(int index) => Convert.ToInt32(FieldValue(index), CultureInfo.InvariantCulture);
        public int FieldValueID(string column) => FieldValueInt(column);
        public bool FieldValueBool(string column) => SqlValue.ToBool(FieldValue(column));
        public bool FieldValueBool(int index) => SqlValue.ToBool(FieldValue(index));
        public double FieldValueDouble(string column) => Convert.ToDouble(FieldValue(column), CultureInfo.InvariantCulture);
        public DateTime FieldValueDateTime(string column) => Convert.ToDateTime(FieldValue(column), CultureInfo.InvariantCulture);
        public bool FieldValueIsNull(string column) => FieldValue(column) is DBNull;

        public object NZFieldValue(string column) { object v = FieldValue(column); return v is DBNull ? "" : v; }
        public string NZFieldValueString(string column) => SqlValue.ToText(FieldValue(column));
        public int NZFieldValueInt(string column) => FieldValueIsNull(column) ? 0 : FieldValueInt(column);
        public int NZFieldValueID(string column) => NZFieldValueInt(column);
        public bool NZFieldValueBool(string column) => !FieldValueIsNull(column) && FieldValueBool(column);
        public double NZFieldValueDouble(string column) => FieldValueIsNull(column) ? 0 : FieldValueDouble(column);
        public DateTime NZFieldValueDateTime(string column) => FieldValueIsNull(column) ? Utils.Basic.DateNull : FieldValueDateTime(column);
    }
}
