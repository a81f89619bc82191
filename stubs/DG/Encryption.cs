// Stand-in for the DG library's DG.Common.Utils.Encryption: the protected-data store that holds user
// passwords (salted PBKDF2 hashes in table ProtectedData of the company database) with its lock-out
// after repeated failures (table ProtectedDataFailures).
using System;
using System.Security.Cryptography;
using DG.DB;

namespace DG.Common.Utils.Encryption
{
    public class DGProtectedData
    {
        public enum RequestContext { other }

        const int Iterations = 10000, SaltBytes = 16, HashBytes = 32;
        const int MaxFailures = 5, LockMinutes = 15;

        public static DGProtectedData Instance { get; } = new DGProtectedData();

        static byte[] Hash(string value, byte[] salt, int iterations)
        {
            using (var kdf = new Rfc2898DeriveBytes(value ?? "", salt, iterations, HashAlgorithmName.SHA256))
                return kdf.GetBytes(HashBytes);
        }

        /// <summary>
        /// True when value is the stored value of key. While name is locked out in this context every
        /// test fails; a wrong value counts a failure, and the MaxFailures-th locks name out for LockMinutes.
        /// </summary>
        public bool TestValue(RequestContext context, string name, DGProtectedDataValue.enmCategory category, string key, string value)
        {
            var failures = new SQLString("SELECT 1 FROM ProtectedDataFailures WHERE Name = [@Name] AND Context = [@Context] AND EnabledAfter > GETDATE()");
            failures.addString("@Name", name);
            failures.addString("@Context", context.ToString());
            if (Connection.GetSingleDBValueNZBool(failures.getSQLString())) return false;

            var sql = new SQLString("SELECT Salt, Hash, Iterations FROM ProtectedData WHERE Category = [@Category] AND DataKey = [@DataKey] AND Type = [@Type]");
            sql.addString("@Category", category.ToString());
            sql.addString("@DataKey", key);
            sql.addString("@Type", ProtectedDataValue.enmType.Password.ToString());
            bool ok = false;
            if (Connection.ExecuteSQLStringWithRs(sql, out Results rs))
            {
                byte[] stored = Convert.FromBase64String(rs.FieldValueString("Hash"));
                byte[] given = Hash(value, Convert.FromBase64String(rs.FieldValueString("Salt")), rs.FieldValueInt("Iterations"));
                int diff = stored.Length ^ given.Length;
                for (int i = 0; i < Math.Min(stored.Length, given.Length); i++) diff |= stored[i] ^ given[i];
                ok = diff == 0;
            }
            Connection.CloseResults(rs);
            if (!ok) CountFailure(name, context.ToString());
            return ok;
        }

        static void CountFailure(string name, string context)
        {
            var st = new SQLStatement("ProtectedDataFailures");
            // EnabledAfter is set before FailCount changes, from the count before this failure
            st.addPreparedString("EnabledAfter", "CASE WHEN FailCount + 1 >= " + MaxFailures + " THEN DATEADD(mi, " + LockMinutes + ", GETDATE()) ELSE EnabledAfter END");
            st.addPreparedString("FailCount", "CASE WHEN FailCount + 1 >= " + MaxFailures + " THEN 0 ELSE FailCount + 1 END");
            st.Where.Append("Name = [@Name] AND Context = [@Context]");
            st.Where.addString("@Name", name);
            st.Where.addString("@Context", context);
            if (Connection.ExecuteStatement(st, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: false) > 0) return;
            st.Reset("ProtectedDataFailures");
            st.addString("Name", name);
            st.addString("Context", context);
            st.addInt("FailCount", 1);
            Connection.ExecuteStatement(st, SQLStatement.StatementType.Insert);
        }

        /// <summary>Stores the value under a new salt.</summary>
        public void Set(DGProtectedDataValue value)
        {
            var salt = new byte[SaltBytes];
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(salt);
            var st = new SQLStatement("ProtectedData");
            st.addString("Salt", Convert.ToBase64String(salt));
            st.addString("Hash", Convert.ToBase64String(Hash(value.Value, salt, Iterations)));
            st.addInt("Iterations", Iterations);
            st.addPreparedString("LastUpdate", "GETDATE()");
            st.Where.Append("Category = [@Category] AND DataKey = [@DataKey] AND Type = [@Type]");
            st.Where.addString("@Category", value.Category.ToString());
            st.Where.addString("@DataKey", value.Key);
            st.Where.addString("@Type", value.Type.ToString());
            if (Connection.ExecuteStatement(st, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: false) > 0) return;
            st.addString("Category", value.Category.ToString());
            st.addString("DataKey", value.Key);
            st.addString("Type", value.Type.ToString());
            Connection.ExecuteStatement(st, SQLStatement.StatementType.Insert);
        }
    }

    public class ProtectedDataValue
    {
        public enum enmType { Password }
        public enmType Type { get; protected set; }
        public string Key { get; protected set; }
        public string Value { get; protected set; }
    }

    public class DGProtectedDataValue : ProtectedDataValue
    {
        public enum enmCategory { Generic }
        public enmCategory Category { get; }

        public DGProtectedDataValue(enmCategory category, string key, enmType type, string value)
        {
            Category = category;
            Key = key;
            Type = type;
            Value = value;
        }
    }

    /// <summary>Constructed by one caller and never used further.</summary>
    public class RijndaelHelper { public RijndaelHelper(string key) { } }
}
