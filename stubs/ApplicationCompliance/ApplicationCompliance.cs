// Stand-in for the ERP version check ApplicationCompliance, which cannot be had here.
// Only the members that RemoteTech calls. The company database says which versions of each
// application it accepts in table AppVersions (db/20-dg.sql).
using System;
using System.Globalization;
using MySqlConnector;

namespace ApplicationCompliance
{
    public class ApplicationVersionCheck
    {
        public enum AppNames { RemoteTechServer }

        /// <summary>server is "host" or "host,port" (SQL Server's form).</summary>
        public string GetConnectionString(string server, string database, string user, string password, string appName)
        {
            string[] hostPort = (server ?? "").Split(',');
            var builder = new MySqlConnectionStringBuilder { Server = hostPort[0].Trim(), Database = database ?? "", UserID = user, Password = password, ApplicationName = appName };
            if (hostPort.Length > 1) builder.Port = uint.Parse(hostPort[1].Trim(), CultureInfo.InvariantCulture);
            return builder.ConnectionString;
        }

        /// <summary>Compatible when the database has a row for the application whose MinVersion &lt;= version &lt;= MaxVersion (no MaxVersion: no upper bound).</summary>
        public CompatibilityResult CheckCompatibility(AppNames app, Version version, string connectionString)
        {
            using (var db = new MySqlConnection(connectionString))
            {
                db.Open();
                using (var cmd = new MySqlCommand("SELECT MinVersion, MaxVersion FROM AppVersions WHERE AppName = @AppName", db))
                {
                    cmd.Parameters.AddWithValue("@AppName", app.ToString());
                    using (MySqlDataReader r = cmd.ExecuteReader())
                    {
                        if (!r.Read()) return new CompatibilityResult(false);
                        bool compatible = version >= Version.Parse(r.GetString(0))
                                          && (r.IsDBNull(1) || version <= Version.Parse(r.GetString(1)));
                        return new CompatibilityResult(compatible);
                    }
                }
            }
        }
    }

    public class CompatibilityResult    // real type name unknown
    {
        public CompatibilityResult(bool isCompatible) { IsCompatible = isCompatible; }
        public bool IsCompatible { get; }
    }
}
