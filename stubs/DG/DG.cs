// Stand-in for the DG data-access library (DG.DB, DG.DB.Utils, DG.Exceptions, DG.Common.Utils.Encryption), which cannot be had here.
// Only the members that RemoteTech calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DG.DB
{
    public static class Connection
    {
        public static void OpenConnection(string server, string database, string user, string password, string appName) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static void CloseConnection() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static bool IsOpen() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string ChangeDatabase(string database) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");          // returns previous database
        public static void BeginTrans(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");                        // named, nestable
        public static void CommitTrans(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static void RollbackTrans(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");                     // tolerate "nothing open"
        public static void Execute(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static void ExecuteCommand(Command cmd) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static bool ExecuteCommandWithRs(Command cmd, out Results rs) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static void ExecuteSQLString(SQLString sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static bool ExecuteSQLStringWithRs(SQLString sql, out Results rs) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");  // true = at least one row
        public static int ExecuteStatement(SQLStatement st, SQLStatement.StatementType type, bool throwExceptionIfNoRecords = true) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\""); // Insert: new identity
        public static bool GetResults(string sql, out Results rs) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static void AppendResults(string sql, ref Results rs) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static void CloseResults(Results rs) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");                       // rs may be null
        public static bool GetSingleDBValueBool(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static DateTime GetSingleDBValueDateTime(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static double GetSingleDBValueDouble(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static int GetSingleDBValueInt(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static bool GetSingleDBValueIsNull(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static bool GetSingleDBValueNZBool(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static DateTime GetSingleDBValueNZDateTime(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static DateTime GetSingleDBValueNZDateTime(string column, string table, string where) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static double GetSingleDBValueNZDouble(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static int GetSingleDBValueNZInt(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string GetSingleDBValueNZString(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string GetSingleDBValueString(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string GetSingleDBValueString(string column, string table, string where) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }

    public class SQLString
    {
        public SQLString() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public SQLString(string sql) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void Append(string text) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void Reset() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void ResetParams() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string getSQLString() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addInt(string name, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addID(string name, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addDouble(string name, double value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addBool(string name, bool value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addDate(string name, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addDateTime(string name, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addString(string name, string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addPreparedString(string name, string sqlText) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addZNInt(string name, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addZNDate(string name, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }

    public class SQLStatement
    {
        public enum StatementType
        {
            Insert, Update, Delete,
            INSERT = Insert, UPDATE = Update, DELETE = Delete,
            insert = Insert, update = Update, delete = Delete,
            ST_INSERT = Insert, st_insert = Insert, st_update = Update, st_delete = Delete
        }
        public SQLStatement() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public SQLStatement(string table) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public SQLString Where { get; }
        public void Reset(string table) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void add(string column, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addInt(string column, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addDouble(string column, double value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addBool(string column, bool value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addDate(string column, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addDateTime(string column, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addString(string column, string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addString(string column, string value, int maxLength) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addPreparedString(string column, string sqlText) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addZNInt(string column, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addZNDouble(string column, double value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addZNDate(string column, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addZNDateTime(string column, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addZNString(string column, string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }

    public class Command
    {
        public enum ParameterDirection { Input, Output, InputOutput, OUTPUT = Output }
        public void SetProcedure(string name, int paramCount = -1) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void ClearParameters() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddInt(string name, int value, ParameterDirection direction = ParameterDirection.Input) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddID(string name, int value, ParameterDirection direction = ParameterDirection.Input) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddDouble(string name, double value, ParameterDirection direction = ParameterDirection.Input) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddBool(string name, bool value, ParameterDirection direction = ParameterDirection.Input) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddDate(string name, DateTime value, ParameterDirection direction = ParameterDirection.Input) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddDateTime(string name, DateTime value, ParameterDirection direction = ParameterDirection.Input) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddString(string name, string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddString(string name, string value, int size, ParameterDirection direction = ParameterDirection.Input) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddZNInt(string name, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddZNID(string name, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddZNDouble(string name, double value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddZNDate(string name, DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddZNString(string name, string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int ParameterInt(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int ParameterID(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public double ParameterDouble(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public bool ParameterBool(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public DateTime ParameterDateTime(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string ParameterString(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string NZParameterString(string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }

    public class Results
    {
        public DataSet _InternalRs;
        public bool HasMoreRecords() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void MoveNext() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public bool HasMoreResults() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void NextResults() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int RecordCount() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int ColumnCount() => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public object FieldValue(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public object FieldValue(int index) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string FieldValueString(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string FieldValueString(int index) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int FieldValueInt(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int FieldValueInt(int index) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int FieldValueID(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public bool FieldValueBool(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public bool FieldValueBool(int index) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public double FieldValueDouble(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public DateTime FieldValueDateTime(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public bool FieldValueIsNull(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public object NZFieldValue(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string NZFieldValueString(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int NZFieldValueInt(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public int NZFieldValueID(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public bool NZFieldValueBool(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public double NZFieldValueDouble(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public DateTime NZFieldValueDateTime(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }

    public class SQLSearcher
    {
        public enum enPatternMatchType { Contains, contain = Contains, MatchContains = Contains, INVARIANT_PHRASE }
        public SQLString BaseWhere { get; }
        public SQLString OrderBy { get; }
        public void Append(string text) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void addInt(string name, int value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void AddSearchColumnString(string column) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string getSearchQuery(string searchText, enPatternMatchType match) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
}

namespace DG.DB.Utils
{
    public static class Basic
    {
        public const int IDNull = 0;
        public static readonly DateTime DateNull = DateTime.MinValue;     // value not visible in the code
        public static bool IsDateNull(DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string SQLQuotedString(string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string GetSQLDateString(DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }

    public static class Core
    {
        public enum REG_SUBKEY_ENUM { SHELL, SC_CONFIG, RemoteTech, ROUTETECH_SUBKEY }
        public enum REG_ROOT_ENUM { CLASSES_ROOT }
        public static int GetCounter(string table, string idColumn) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string GetRegCounter(int root, string subKey, string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string GetRegCounter(int root, string subKey, string name, string user) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string GetRegCounterEZ(REG_SUBKEY_ENUM subKey, string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static object GetRegValue(REG_ROOT_ENUM root, string subKey, string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static int GetRegValueEZInt(REG_SUBKEY_ENUM subKey, string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static bool GetRegValueEZBool(REG_SUBKEY_ENUM subKey, string name) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
}

namespace DG.Exceptions
{
    public class InformationalException : Exception { public InformationalException(string message) : base(message) { } }
    public class UserPasswordChangeRequiredException : Exception { public UserPasswordChangeRequiredException(string message) : base(message) { } }
}

namespace DG.Common.Utils.Encryption
{
    public class DGProtectedData
    {
        public enum RequestContext { other }
        public static DGProtectedData Instance { get; }
        public bool TestValue(RequestContext context, string name, DGProtectedDataValue.enmCategory category, string key, string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void Set(DGProtectedDataValue value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
    public class ProtectedDataValue { public enum enmType { Password } }
    public class DGProtectedDataValue : ProtectedDataValue
    {
        public enum enmCategory { Generic }
        public DGProtectedDataValue(enmCategory category, string key, enmType type, string value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
    public class RijndaelHelper { public RijndaelHelper(string key) { } }
}
