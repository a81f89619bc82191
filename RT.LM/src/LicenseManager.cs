/*
 * Handles server licensing: it activates, refreshes and deactivates the server against a remote
 * licensing web service, and grants per-user feature leases kept in CoSystem..RTLeases. Activation
 * and refresh data sit encrypted in CoSystem..RTSysOptions rows keyed by name ('1' customer
 * number, '2' product key, '3' next refresh, '4' license key, '5' last refresh, '6' service URL).
 * Static fields cache these rows, and the cache is reloaded once it is five minutes old. Each
 * service call builds an AuthInfo from the customer number, product key, server name and CoSystem
 * creation date, and most check the reply with ValidateServer first. ValidateLease is the
 * per-request entry point: it refreshes the license when due, lets named users through, then
 * finds, creates or moves a lease while RemainingUserCount enforces the licensed seat count.
 */
namespace RT.LM
{
    using DG.DB;
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using TA.Core.Utils;

    /// <summary>
    /// All members are static, so the cached values below are shared by every caller in the
    /// process.
    /// </summary>
    public static class LicenseManager
    {
        private const int REFRESH_PERIOD = 6;
        private static string _sServerName;
        private static string _sCustomerNumber;
        private static string _sProductKey;
        /// <summary>
        /// The rounded MinValue is the "not loaded" marker that CoSystemDate compares against
        /// before calling LoadServerInfo.
        /// </summary>
        private static DateTime _dtCoSystemDate = TA.Core.Utils.Time.RoundToNearestSecond(DateTime.MinValue);
        /// <summary>
        /// Filled from rows '3' and '5' by LoadAuthInfo, and set directly by AcquireLicense.
        /// </summary>
        private static DateTime _dtNextRefresh;
        private static DateTime _dtLastRefresh;
        /// <summary>
        /// An empty value means the URL has not been resolved yet; the URL property fills it on
        /// first use.
        /// </summary>
        private static string _sURL = "";
        /// <summary>
        /// VerifyLicenseKey skips its version comparison while this field holds the value it is
        /// initialised with.
        /// </summary>
        private static int SOFTWARE_VERSION = 99990;
        /// <summary>
        /// Together with _dtLastLoad this drives AuthInfoLoaded, which treats the cache as stale
        /// five minutes after the last load.
        /// </summary>
        private static bool _bAuthInfoLoaded = false;
        private static DateTime _dtLastLoad = DateTime.MinValue;

        /// <summary>
        /// Reads the stored key (row '4'), schedules the next refresh six hours ahead and checks
        /// the service. It then trades the old key for a new one and, in one transaction, stores
        /// it, reloads License and records the refresh time. Any failure surfaces as an
        /// ApplicationException with the original exception as a format argument.
        /// </summary>
        public static void AcquireLicense()
        {
            try
            {
                // One timestamp feeds both refresh values, so a run at 09:00 gives a next refresh
                // of 15:00 and a last refresh of 09:00.
                DateTime now = DateTime.Now;
                SQLString sQL = new SQLString();
                sQL.Append("SELECT Value FROM CoSystem..RTSysOptions WHERE Name = '4'");

                string sLicenseKey = Connection.GetSingleDBValueString(sQL.getSQLString());

                sQL.Reset();
                // Row '3' is written outside the later transaction and before the service is
                // contacted. A refresh that fails afterwards still pushes the next automatic
                // attempt six hours out.
                sQL.Append("\nDELETE FROM CoSystem..RTSysOptions WHERE Name = '3';\nINSERT INTO CoSystem..RTSysOptions (Name, Value) VALUES ('3', [@NextRefresh])");
                sQL.addString("@NextRefresh", Crypt.Tools.SimpleCrypt(Time.ToSystemDateString(now.AddHours(6.0)), true));
                Connection.ExecuteSQLString(sQL);

                _dtNextRefresh = now.AddHours(6.0);

                LicensingWS.AuthInfo sAuthInfo = new LicensingWS.AuthInfo
                {
                    CustomerNumber = CustomerNumber,
                    ProductKey = ProductKey,
                    ServerName = ServerName,
                    CoSystemDate = CoSystemDate,
                    Version = "23.0.6.854"
                };

                LicensingWS.LicensingWS sLicensingWS = new LicensingWS.LicensingWS
                {
                    Url = URL
                };

                // ValidateServer throws on an unverified reply, so the key request below is never
                // sent to such a server.
                ValidateServer(sLicensingWS.queryTAServerInfo(sAuthInfo, ""));

                // The service receives the previously stored key and returns the key that replaces
                // it.
                sLicenseKey = sLicensingWS.AcquireLicense(sAuthInfo, sLicenseKey, "");

                try
                {
                    // Grouping the key write, the License reload and the last-refresh write means
                    // a key that makes LoadLicenseKey throw is rolled back along with the
                    // timestamp.
                    Connection.BeginTrans("AcquireLicense");

                    sQL.Reset();
                    sQL.Append("\nDELETE FROM CoSystem..RTSysOptions WHERE Name = '4';\nINSERT INTO CoSystem..RTSysOptions (Name, Value) VALUES ('4', [@LicenseKey])");
                    sQL.addString("@LicenseKey", sLicenseKey);
                    Connection.ExecuteSQLString(sQL);

                    // License is reloaded inside the transaction, so a failure here undoes the key
                    // row written just above.
                    License.LoadLicenseKey(true);

                    sQL.Reset();
                    sQL.Append("\nDELETE FROM CoSystem..RTSysOptions WHERE Name = '5';\nINSERT INTO CoSystem..RTSysOptions (Name, Value) VALUES ('5', [@Now])");
                    sQL.addString("@Now", Crypt.Tools.SimpleCrypt(Time.ToSystemDateString(now), true));
                    Connection.ExecuteSQLString(sQL);
                    _dtLastRefresh = now;

                    Connection.CommitTrans("AcquireLicense");
                }
                catch (Exception)
                {
                    // Rolls back, then rethrows so the outer catch wraps the error in the
                    // user-facing message.
                    Connection.RollbackTrans("AcquireLicense");
                    throw;
                }
            }
            catch (Exception exception)
            {
                throw new ApplicationException(string.Format(RT.Localization.Strings.THE_LICENSE_KEY_INFORMATION_COULD_NOT_BE_UPDATED_PLEASE_TRY_OR_CONTACT_X_FOR_ASSISTANCE_X, "support@vendor.example", exception));
            }
        }

        /// <summary>
        /// Inserts a new lease row. Issue and expiration times are always overwritten here, so a
        /// lease issued at 14:30 expires at the next midnight whatever the caller set. LastUpdate
        /// comes from the database clock through GETDATE().
        /// </summary>
        private static void AddLease(Lease lease)
        {
            lease.IssueTime = DateTime.Now;
            lease.ExpirationTime = DateTime.Today.AddDays(1.0);

            SQLStatement sPS = new SQLStatement("CoSystem..RTLeases");

            sPS.addString("UserID", lease.UserID);
            sPS.addInt("FeatureID", (int)lease.Feature);
            sPS.addDateTime("IssueTime", lease.IssueTime);
            sPS.addDateTime("ExpirationTime", lease.ExpirationTime);
            sPS.addPreparedString("LastUpdate", "GETDATE()");
            sPS.addString("UniqueID", lease.UniqueID);
            sPS.addString("CompanyID", lease.CompanyID);
            sPS.addString("ClientType", lease.ClientType);
            sPS.addBool("Active", lease.Active);
            sPS.addString("RowHash", lease.RowHash);

            Connection.ExecuteStatement(sPS, SQLStatement.StatementType.Insert, false);
        }

        /// <summary>
        /// Moves an active lease to the caller's device, company and client type. Nothing changes
        /// when all three already match. An RTS lease may move to another RTS device or company, or
        /// switch to RTC. Any other move is allowed only when the user has no checked-out calls in
        /// the target company database; otherwise it throws a message chosen by the requested
        /// change.
        /// </summary>
        private static void AssumeLease(Lease lease, string sUniqueID, string sCompanyID, string sCompanyDBName, string sClientType)
        {
            if (!lease.Active)
                throw new ApplicationException(string.Format(RT.Localization.Strings.YOUR_USER_HAS_BEEN_LOCKED_OUT_OF_REMOTETECH_PLEASE_CONTACT_X_FOR_ASSISTANCE, "support@vendor.example"));

            // Any difference in device, company or client type triggers reassignment; an exact
            // match leaves the row untouched.
            if ((((lease.UniqueID != sUniqueID) || (lease.CompanyID != sCompanyID)) || (lease.ClientType != sClientType)))
            {
                if ((lease.ClientType == "RTS") && (sClientType == "RTS"))
                {
                    lease.UniqueID = sUniqueID;
                    lease.CompanyID = sCompanyID;
                }
                else if ((lease.ClientType == "RTS") && (sClientType == "RTC"))
                {
                    lease.UniqueID = sUniqueID;
                    lease.CompanyID = sCompanyID;
                    lease.ClientType = sClientType;
                }
                else
                {
                    // Wraps the database name in brackets and doubles any closing bracket, so it
                    // stays one identifier: "Co]X" becomes "[Co]]X]", and null becomes "[]".
                    string sQuotedDBName = "[" + (sCompanyDBName ?? "").Replace("]", "]]") + "]";

                    SQLString sQL = new SQLString();
                    // Counts calls that have a CheckOutTime and are assigned to the agent linked
                    // to this user in the target company database.
                    sQL.Append("\nSELECT COALESCE(COUNT(c.CallID),0) [Count]\nFROM " + sQuotedDBName + ".dbo.SCCalls c\n    INNER JOIN " + sQuotedDBName + ".dbo.SHAgents a ON c.TechnicianID = a.AgentID\nWHERE a.UserID = [@UserID] AND c.CheckOutTime IS NOT NULL");
                    sQL.addString("@UserID", lease.UserID);

                    // With zero checked-out calls nothing ties the user to the old device or
                    // company, so the lease is reassigned outright.
                    if (Connection.GetSingleDBValueNZInt(sQL.getSQLString()) == 0)
                    {
                        lease.UniqueID = sUniqueID;
                        lease.CompanyID = sCompanyID;
                        lease.ClientType = sClientType;
                    }
                    else
                    {
                        // The checks run in a fixed order: a requested RTS client is reported
                        // first, then a different device. Anything left is reported as a different
                        // company, using the lease's current CompanyID.
                        if (sClientType == "RTS")
                            throw new ApplicationException(string.Format(RT.Localization.Strings.USER_X_USING_RTSYNC_DEVICE_SWITCH_TO_LIVE, lease.UserID));
                        if (lease.UniqueID != sUniqueID)
                            throw new ApplicationException(string.Format(RT.Localization.Strings.USER_X_USING_RTSYNC_DEVICE_USE_DIFFERENT_DEVICE, lease.UserID));

                        throw new ApplicationException(string.Format(RT.Localization.Strings.USER_X_USING_RTSYNC_DIFFERENT_COMPANY, lease.UserID, lease.CompanyID));
                    }
                }

                // The update runs only when something differed, and it renews the lease if it had
                // already expired.
                UpdateLease(lease);
            }
        }

        public static void CloseConnection() => Connection.CloseConnection();

        /// <summary>
        /// Reloads the auth rows first whenever the cache is missing or older than five minutes.
        /// </summary>
        public static string CustomerNumber
        {
            get
            {
                if (!AuthInfoLoaded)
                    LoadAuthInfo();
                return _sCustomerNumber;
            }
        }

        public static string ProductKey
        {
            get
            {
                if (!AuthInfoLoaded)
                    LoadAuthInfo();
                return _sProductKey;
            }
        }

        /// <summary>
        /// Deletes the stored activation rows '1' to '5', then tells the service the server is
        /// deactivated and returns its reply. Any failure in those steps gives an empty string
        /// instead of an exception. The cached state is cleared and License reloaded in every case,
        /// so later reads see an unactivated server.
        /// </summary>
        public static string DeactivateServer()
        {
            string sOutletInfo = "";
            try
            {
                SQLString sQL = new SQLString();
                sQL.Append("\nDELETE\nFROM CoSystem..RTSysOptions\nWHERE Name IN ('1', '2', '3', '4', '5')");
                Connection.ExecuteSQLString(sQL);

                // The fields are read directly rather than through the properties. A stale cache
                // would otherwise reload from the rows just deleted and send empty credentials.
                LicensingWS.AuthInfo sAuthInfo = new LicensingWS.AuthInfo
                {
                    CustomerNumber = _sCustomerNumber,
                    ProductKey = _sProductKey,
                    ServerName = _sServerName,
                    CoSystemDate = _dtCoSystemDate,
                    Version = "23.0.6.854"
                };

                LicensingWS.LicensingWS sLicensingWS = new LicensingWS.LicensingWS
                {
                    Url = URL
                };

                ValidateServer(sLicensingWS.queryTAServerInfo(sAuthInfo, ""));

                sOutletInfo = sLicensingWS.DeactivateServer(sAuthInfo, "");
            }
            catch (Exception)
            {
                sOutletInfo = "";
            }

            // Resetting the flag and load time forces the next property read to reload from the
            // now-empty rows.
            _sCustomerNumber = "";
            _sProductKey = "";
            _dtNextRefresh = DateTime.MinValue;
            _dtLastRefresh = DateTime.MinValue;
            _bAuthInfoLoaded = false;
            _dtLastLoad = DateTime.MinValue;

            try
            {
                // Reloads License now that row '4' is gone; any error is ignored so deactivation
                // still returns the service reply.
                License.LoadLicenseKey(true);
            }
            catch (Exception)
            {
            }

            return sOutletInfo;
        }

        /// <summary>
        /// Calls AcquireLicense once the stored next-refresh time has passed. With no row '3' the
        /// time is MinValue, so a refresh is attempted. Errors are swallowed so lease checks keep
        /// working offline.
        /// </summary>
        private static void AutoRefreshLicense()
        {
            if (NextRefresh < DateTime.Now)
            {
                try
                {
                    AcquireLicense();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Normalises the input, stores the encrypted customer number and asks the service to
        /// activate. The product key the service returns, not the one typed in, is stored and
        /// cached. The transaction commits only when that key is non-empty.
        /// </summary>
        public static void ActivateServer(string sCustomerNumber, string sProductKey)
        {
            sCustomerNumber = sCustomerNumber.ToUpper().Trim();
            // For example " ab-cd-ef " becomes "ABCDEF"; the customer number is only upper-cased
            // and trimmed.
            sProductKey = sProductKey.ToUpper().Trim().Replace("-", "");

            // Blank input is rejected before any transaction is opened.
            if ((sCustomerNumber == "") || (sProductKey == ""))
                throw new ApplicationException(RT.Localization.Strings.A_CUSTOMER_NUMBER_AND_PRODUCT_KEY_MUST_BE_PROVIDED_ACTIVE_THIS_SERVER);

            try
            {
                Connection.BeginTrans("ActivateServer");

                SQLString sQL = new SQLString();
                sQL.Append("INSERT INTO CoSystem..RTSysOptions (Name, Value) VALUES ('1', [@CustomerNumber])");
                sQL.addString("@CustomerNumber", Crypt.Tools.SimpleCrypt(sCustomerNumber, true));
                Connection.ExecuteSQLString(sQL);

                LicensingWS.AuthInfo sAuthInfo = new LicensingWS.AuthInfo
                {
                    CustomerNumber = sCustomerNumber,
                    ProductKey = sProductKey,
                    ServerName = ServerName,
                    CoSystemDate = CoSystemDate,
                    Version = "23.0.6.854"
                };

                LicensingWS.LicensingWS sLicensingWS = new LicensingWS.LicensingWS
                {
                    Url = URL
                };

                ValidateServer(sLicensingWS.queryTAServerInfo(sAuthInfo, ""));

                // An empty reply means activation was refused; the customer-number row inserted
                // above is then rolled back.
                string sNewProductKey = sLicensingWS.ActivateServer(sAuthInfo, "");
                if (!string.IsNullOrEmpty(sNewProductKey))
                {
                    sQL.Reset();
                    sQL.Append("INSERT INTO CoSystem..RTSysOptions (Name, Value) VALUES ('2', [@ProductKey])");
                    sQL.addString("@ProductKey", Crypt.Tools.SimpleCrypt(sNewProductKey, true));
                    Connection.ExecuteSQLString(sQL);

                    Connection.CommitTrans("ActivateServer");

                    // Filling the cache directly marks it fresh, so the properties do not reload
                    // from the database for five minutes.
                    _sCustomerNumber = sCustomerNumber;
                    _sProductKey = sNewProductKey;
                    _bAuthInfoLoaded = true;
                    _dtLastLoad = DateTime.Now;
                }
                else
                {
                    Connection.RollbackTrans("ActivateServer");

                    throw new ApplicationException(string.Format(RT.Localization.Strings.THE_SERVER_COULD_NOT_BE_ACTIVATED_PLEASE_CONTACT_X_FOR_ASSISTANCE_X, "support@vendor.example"));
                }
            }
            catch (Exception exception)
            {
                // Also catches the refusal thrown above and rethrows it wrapped, with the inner
                // exception as a format argument.
                Connection.RollbackTrans("ActivateServer");

                throw new ApplicationException(string.Format(RT.Localization.Strings.THE_SERVER_COULD_NOT_BE_ACTIVATED_PLEASE_CONTACT_X_FOR_ASSISTANCE_X, "support@vendor.example", exception));
            }
        }

        /// <summary>
        /// A date equal to DateTime.MaxValue.Date means "never expires". The license-wide date is
        /// the default, and the first matching feature entry overrides it. For example, a license
        /// with no end date and a feature entry dated next year returns true.
        /// </summary>
        public static bool FeatureExpires(Feature enmFeature)
        {
            bool expires = (License.ExpirationDate != DateTime.MaxValue.Date);
            for (int i = 0; i < License.Features.Count; i++)
            {
                if (License.Features[i].Feature == enmFeature)
                {
                    expires = (License.Features[i].ExpirationDate != DateTime.MaxValue.Date);
                    break;
                }
            }
            return expires;

        }

        /// <summary>
        /// Returns the earlier of the feature's date and the license-wide date. When no feature
        /// entry matches, the result stays DateTime.MinValue, because no license date is earlier
        /// than that.
        /// </summary>
        public static DateTime FeatureExpirationDate(Feature enmFeature)
        {
            DateTime minValue = DateTime.MinValue;

            for (int i = 0; i < License.Features.Count; i++)
            {
                if (License.Features[i].Feature == enmFeature)
                {
                    minValue = License.Features[i].ExpirationDate;
                    break;
                }
            }

            if (License.ExpirationDate < minValue)
                minValue = License.ExpirationDate;

            return minValue;
        }

        /// <summary>
        /// Returns the seat count of the first matching feature entry, or 0 when the license does
        /// not list the feature.
        /// </summary>
        public static int FeatureUsers(Feature enmFeature)
        {
            int users = 0;

            for (int i = 0; i < License.Features.Count; i++)
            {
                if (License.Features[i].Feature == enmFeature)
                {
                    users = License.Features[i].Users;
                    break;
                }
            }

            return users;
        }

        /// <summary>
        /// Purges leases that expired by the start of today, then returns every remaining lease for
        /// the feature ordered by UserID. The results are closed even when a query throws.
        /// </summary>
        public static List<Lease> GetFeatureUsage(Feature enmFeature)
        {
            List<Lease> leases = new List<Lease>();

            Results rs = null;
            try
            {
                SQLString sQL = new SQLString();
                // Leases expire at the midnight after issue, so one issued yesterday has
                // ExpirationTime equal to today 00:00 and is removed here.
                sQL.Append("DELETE FROM CoSystem..RTLeases WHERE ExpirationTime <= [@StartOfDay]");
                sQL.addDate("@StartOfDay", DateTime.Today);
                Connection.ExecuteSQLString(sQL);

                sQL.Reset();
                sQL.Append("SELECT * FROM CoSystem..RTLeases WHERE FeatureID = [@FeatureID] ORDER BY UserID ASC");
                sQL.addInt("@FeatureID", (int)enmFeature);

                if (Connection.ExecuteSQLStringWithRs(sQL, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        Lease lease = new Lease
                        {
                            UserID = rs.FieldValueString("UserID"),
                            Feature = (Feature)rs.FieldValueInt("FeatureID"),
                            IssueTime = rs.FieldValueDateTime("IssueTime"),
                            ExpirationTime = rs.FieldValueDateTime("ExpirationTime"),
                            LastUpdate = rs.FieldValueDateTime("LastUpdate"),
                            UniqueID = rs.FieldValueString("UniqueID"),
                            CompanyID = rs.FieldValueString("CompanyID"),
                            ClientType = rs.FieldValueString("ClientType"),
                            Active = rs.FieldValueBool("Active")
                        };
                        leases.Add(lease);

                        rs.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(rs);
            }

            return leases;
        }

        /// <summary>
        /// Copies License.GetNamedUsers into a new list, so callers can change the result without
        /// touching the license data.
        /// </summary>
        public static List<string> GetNamedUsers(Feature enmFeature)
        {
            List<string> namedUsers = new List<string>();

            string[] sNamedUsers = License.GetNamedUsers(enmFeature);
            if (sNamedUsers.Length > 0)
                namedUsers.AddRange(sNamedUsers);

            return namedUsers;
        }

        /// <summary>
        /// When a connection is already open only the database is switched; the server, user,
        /// password and app name are ignored.
        /// </summary>
        public static void OpenConnection(string sServer, string sDatabase, string sUser, string sPassword, string sAppName)
        {
            if (Connection.IsOpen())
                Connection.ChangeDatabase(sDatabase);
            else
                Connection.OpenConnection(sServer, sDatabase, sUser, sPassword, sAppName);
        }

        /// <summary>
        /// Returns true when the user may use the feature and throws an ApplicationException
        /// otherwise; none of the shown paths return false.
        /// </summary>
        public static bool ValidateLease(string sUserID, Feature enmFeature, string sUniqueID, string sCompanyID, string sCompanyDBName, string sClientType)
        {
            AutoRefreshLicense();

            // Named users skip the lease table, the seat count and the license-key verification
            // done inside RemainingUserCount.
            if (IsNamedUser(sUserID, enmFeature))
                return true;

            // Computed before the lookup. Besides counting free seats it verifies the key, purges
            // expired leases and trims any leases beyond the licensed count.
            int remainingUserCount = RemainingUserCount(enmFeature);
            Lease sLease = FindLease(sUserID, enmFeature);

            if (sLease == null)
            {
                if (remainingUserCount > 0)
                {
                    // The issue and expiration times set here are replaced by AddLease with now
                    // and the next midnight.
                    sLease = new Lease
                    {
                        UserID = sUserID,
                        Feature = enmFeature,
                        UniqueID = sUniqueID,
                        CompanyID = sCompanyID,
                        ClientType = sClientType,
                        Active = true,
                        IssueTime = DateTime.Now,
                        ExpirationTime = DateTime.Today.AddDays(1.0)
                    };

                    AddLease(sLease);
                    return true;
                }

                throw new ApplicationException(string.Format(RT.Localization.Strings.THERE_ARE_NO_AVAILABLE_USER_LICENSES_PLEASE_CONTACT_X_TO_PURCHASE, "support@vendor.example"));
            }

            // Leases can also be inactive because FindLease deactivated them on a RowHash
            // mismatch; those users are reported as locked out.
            if (sLease.Active)
            {
                AssumeLease(sLease, sUniqueID, sCompanyID, sCompanyDBName, sClientType);
                return true;
            }

            throw new ApplicationException(string.Format(RT.Localization.Strings.YOUR_USER_HAS_BEEN_LOCKED_OUT_OF_REMOTETECH_PLEASE_CONTACT_X_FOR_ASSISTANCE, "support@vendor.example"));
        }

        /// <summary>
        /// A load at 10:00 stays fresh until 10:05; after that, and always before the first
        /// successful load, this returns false.
        /// </summary>
        private static bool AuthInfoLoaded
        {
            get
            {
                return (_bAuthInfoLoaded && (_dtLastLoad.AddMinutes(5.0) > DateTime.Now));
            }
        }

        /// <summary>
        /// Compares trimmed, lower-cased names, so " Bob " matches "bob".
        /// </summary>
        private static bool IsNamedUser(string sUserID, Feature enmFeature)
        {
            foreach (string str in License.GetNamedUsers(enmFeature))
            {
                if (str.Trim().ToLower() == sUserID.Trim().ToLower())
                    return true;
            }
            return false;
        }

        public static DateTime LastRefresh
        {
            get
            {
                if (!AuthInfoLoaded)
                    LoadAuthInfo();
                return _dtLastRefresh;
            }
        }

        /// <summary>
        /// Clears the cached values first, so any row that is missing leaves its value empty or
        /// MinValue. The cache is marked loaded only when the query returns a result set. Errors
        /// are swallowed, which leaves the cleared values in place and the flag unchanged, so the
        /// next read tries again.
        /// </summary>
        private static void LoadAuthInfo()
        {
            DG.DB.Results rs = null;
            _sCustomerNumber = "";
            _sProductKey = "";
            _dtNextRefresh = DateTime.MinValue;
            _dtLastRefresh = DateTime.MinValue;

            try
            {
                SQLString sQL = new SQLString();
                sQL.Append("\nSELECT Name,\n    Value \nFROM CoSystem..RTSysOptions \nWHERE Name IN ('1', '2', '3', '5')");

                if (Connection.ExecuteSQLStringWithRs(sQL, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        // SimpleCrypt with false reverses the encoding applied with true when
                        // these rows were written.
                        string str = Crypt.Tools.SimpleCrypt(rs.NZFieldValueString("Value"), false);

                        switch (rs.FieldValueString("Name"))
                        {
                            case "1":
                                _sCustomerNumber = str;
                                break;

                            case "2":
                                _sProductKey = str;
                                break;

                            case "3":
                                _dtNextRefresh = TA.Core.Utils.Time.ParseSystemDateString(str);
                                break;

                            case "5":
                                _dtLastRefresh = TA.Core.Utils.Time.ParseSystemDateString(str);
                                break;
                        }

                        rs.MoveNext();
                    }

                    _bAuthInfoLoaded = true;
                    _dtLastLoad = DateTime.Now;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Connection.CloseResults(rs);
            }
        }

        /// <summary>
        /// Reads the SQL Server name and the CoSystem database creation date from
        /// master.dbo.sysdatabases. The date is rounded to the second because it is compared with
        /// License.CoSystemDate and sent to the service. The database that was current before is
        /// restored afterwards.
        /// </summary>
        private static void LoadServerInfo()
        {
            Results rs = null;
            string sOriginalDB = Connection.ChangeDatabase("cosystem");

            try
            {
                SQLString sQL = new SQLString();
                sQL.Append("\nSELECT SERVERPROPERTY('ServerName') [ServerName], name, dbid, crdate, cmptlevel, filename\nFROM master.dbo.sysdatabases\nWHERE name LIKE 'Co%'\n");
                if (Connection.ExecuteSQLStringWithRs(sQL, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        // The query returns every database whose name starts with "Co"; only the
                        // one named cosystem (any case) is used. If none matches, both fields stay
                        // as they were and the properties retry on the next read.
                        if (rs.FieldValueString("name").ToLower() == "cosystem")
                        {
                            _sServerName = rs.FieldValueString("ServerName");
                            _dtCoSystemDate = TA.Core.Utils.Time.RoundToNearestSecond(rs.FieldValueDateTime("crdate"));
                            break;
                        }

                        rs.MoveNext();
                    }
                }
            }
            catch (Exception)
            {
                // These values stop the lazy properties from retrying, and they make
                // VerifyLicenseKey's server and date comparison fail.
                _sServerName = "Invalid server";
                _dtCoSystemDate = TA.Core.Utils.Time.RoundToNearestSecond(DateTime.MaxValue);
            }
            finally
            {
                Connection.ChangeDatabase(sOriginalDB);
                Connection.CloseResults(rs);
            }
        }

        /// <summary>
        /// Returns the user's lease for the feature from the first row found, or null when there is
        /// none. An active lease whose RowHash does not match the stored column is marked inactive
        /// and saved before it is returned.
        /// </summary>
        private static Lease FindLease(string sUserID, Feature enmFeature)
        {
            Lease lease = null;

            Results rs = null;
            try
            {
                SQLString sQL = new SQLString();
                sQL.Append("\nSELECT UserID,\n    FeatureID,\n    IssueTime,\n    ExpirationTime,\n    LastUpdate,\n    UniqueID,\n    CompanyID,\n    ClientType,\n    Active,\n    RowHash\nFROM CoSystem..RTLeases \nWHERE UserID = [@UserID] AND FeatureID = [@FeatureID]");
                sQL.addString("@UserID", sUserID);
                sQL.addInt("@FeatureID", (int)enmFeature);

                if (Connection.ExecuteSQLStringWithRs(sQL, out rs))
                {
                    lease = new Lease
                    {
                        UserID = rs.FieldValueString("UserID"),
                        Feature = (Feature)rs.FieldValueInt("FeatureID"),
                        UniqueID = rs.FieldValueString("UniqueID"),
                        CompanyID = rs.FieldValueString("CompanyID"),
                        ClientType = rs.FieldValueString("ClientType"),
                        Active = rs.FieldValueBool("Active"),
                        IssueTime = rs.FieldValueDateTime("IssueTime"),
                        ExpirationTime = rs.FieldValueDateTime("ExpirationTime"),
                        LastUpdate = rs.FieldValueDateTime("LastUpdate")
                    };

                    if (lease.Active && lease.RowHash != rs.FieldValueString("RowHash"))
                    {
                        lease.Active = false;
                        UpdateLease(lease);
                    }
                }
            }
            finally
            {
                Connection.CloseResults(rs);
            }

            return lease;
        }

        /// <summary>
        /// Verifies the license key, then sends the service per-feature counts of expired leases
        /// before purging those leases. It then counts current leases for the feature and deletes
        /// the excess beyond the licensed seats. The return value uses the count taken before
        /// trimming: 5 seats and 7 leases removes 2 users and returns -2, so ValidateLease refuses
        /// new users.
        /// </summary>
        private static int RemainingUserCount(Feature enmFeature)
        {
            VerifyLicenseKey();

            int numUsers = License.GetUsers(enmFeature);

            string sStats = "";

            Results rs = null;
            SQLString sQL = new SQLString();
            try
            {
                // Builds XML such as <UsageStats><Feature id="3" users="2"/></UsageStats>. If the
                // query yields no result set, sStats stays empty and neither the send nor the
                // purge happens.
                sQL.Append("SELECT FeatureID, COUNT(*) [Users] FROM CoSystem..RTLeases WHERE ExpirationTime <= [@StartOfDay] GROUP BY FeatureID");
                sQL.addDateTime("@StartOfDay", DateTime.Today);

                if (Connection.ExecuteSQLStringWithRs(sQL, out rs))
                {
                    sStats = sStats + "<UsageStats>";

                    while (rs.HasMoreRecords())
                    {
                        sStats = sStats + "<Feature id=\"" + rs.FieldValueInt("FeatureID").ToString() + "\" users=\"" + rs.FieldValueInt("Users").ToString() + "\"/>";
                        rs.MoveNext();
                    }

                    sStats = sStats + "</UsageStats>";
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Connection.CloseResults(rs);
            }

            if (!string.IsNullOrEmpty(sStats))
            {
                try
                {
                    LicensingWS.AuthInfo sAuthInfo = new LicensingWS.AuthInfo
                    {
                        CustomerNumber = CustomerNumber,
                        ProductKey = ProductKey,
                        CoSystemDate = CoSystemDate,
                        ServerName = ServerName,
                        Version = "23.0.6.854"
                    };

                    LicensingWS.LicensingWS sLicensingWS = new LicensingWS.LicensingWS
                    {
                        Url = URL
                    };

                    // Failures sending statistics are ignored, so an unreachable service does not
                    // block lease checks.
                    sLicensingWS.SendMessage(sAuthInfo, 6, sStats, "");
                }
                catch (Exception)
                {
                }

                sQL.Reset();
                sQL.Append("DELETE FROM CoSystem..RTLeases WHERE ExpirationTime <= [@StartOfDay]");
                sQL.addDate("@StartOfDay", DateTime.Today);
                Connection.ExecuteSQLString(sQL);
            }

            sQL.Reset();
            sQL.Append("SELECT COUNT(*) FROM CoSystem..RTLeases WHERE FeatureID = [@FeatureID]");
            sQL.addInt("@FeatureID", (int)enmFeature);
            int num2 = Connection.GetSingleDBValueInt(sQL.getSQLString());
            if (num2 > numUsers)
            {
                sQL.Reset();
                // Removes every lease row, for all features, of the most recently issued users, as
                // many users as the excess. The count is an integer concatenated into the SQL
                // text.
                sQL.Append("DELETE FROM CoSystem..RTLeases WHERE UserID IN (SELECT TOP " + (num2 - numUsers).ToString() + " UserID FROM CoSystem..RTLeases WHERE FeatureID = [@FeatureID] ORDER BY IssueTime DESC)");
                sQL.addID("@FeatureID", (int)enmFeature);
                Connection.ExecuteSQLString(sQL);
            }

            return (numUsers - num2);
        }

        /// <summary>
        /// Sends a free-form message to the service with the same message type used for usage
        /// statistics. All errors, including a service that cannot be reached, are swallowed.
        /// </summary>
        public static void SendMessage(string sMessage)
        {
            try
            {
                LicensingWS.AuthInfo sAuthInfo = new LicensingWS.AuthInfo
                {
                    CustomerNumber = CustomerNumber,
                    ProductKey = ProductKey,
                    CoSystemDate = CoSystemDate,
                    ServerName = ServerName,
                    Version = "23.0.6.854"
                };

                LicensingWS.LicensingWS sLicensingWS = new LicensingWS.LicensingWS
                {
                    Url = URL
                };

                sLicensingWS.SendMessage(sAuthInfo, 6, sMessage, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loaded on first use; LoadServerInfo sets this and CoSystemDate together.
        /// </summary>
        public static string ServerName
        {
            get
            {
                if (string.IsNullOrEmpty(_sServerName))
                    LoadServerInfo();
                return _sServerName;
            }
        }

        /// <summary>
        /// Reloads only while the value still equals the rounded-MinValue marker set in the field
        /// initialiser.
        /// </summary>
        public static DateTime CoSystemDate
        {
            get
            {
                if (_dtCoSystemDate == TA.Core.Utils.Time.RoundToNearestSecond(DateTime.MinValue))
                    LoadServerInfo();
                return _dtCoSystemDate;
            }
        }

        public static DateTime NextRefresh
        {
            get
            {
                if (!AuthInfoLoaded)
                    LoadAuthInfo();
                return _dtNextRefresh;
            }
        }

        /// <summary>
        /// Resolves the service address once: first the "URL" app setting, then the decrypted row
        /// '6'. A built-in default is used if reading the row throws. If both sources give an empty
        /// value without throwing, the field stays empty and is resolved again on the next call.
        /// </summary>
        private static string URL
        {
            get
            {
                if (string.IsNullOrEmpty(_sURL))
                {
                    try
                    {
                        try
                        {
                            _sURL = System.Web.Configuration.WebConfigurationManager.AppSettings["URL"];
                        }
                        catch (Exception)
                        {
                        }

                        if (string.IsNullOrEmpty(_sURL))
                            _sURL = Crypt.Tools.SimpleCrypt(Connection.GetSingleDBValueNZString("SELECT Value FROM CoSystem..RTSysOptions WHERE Name = '6'"), false);
                    }
                    catch (Exception)
                    {
                        _sURL = "http://licenses.vendor.example/LicensingWS.asmx";
                    }
                }
                return _sURL;
            }
        }

        /// <summary>
        /// Saves the lease's changeable columns to the row matching its UserID and FeatureID. A
        /// lease that has already expired is first renewed to run from now until the next midnight.
        /// </summary>
        private static void UpdateLease(Lease lease)
        {
            if (lease.ExpirationTime < DateTime.Now)
            {
                lease.IssueTime = DateTime.Now;
                lease.ExpirationTime = DateTime.Today.AddDays(1.0);
            }

            SQLStatement sPS = new SQLStatement("CoSystem..RTLeases");
            sPS.addDateTime("IssueTime", lease.IssueTime);
            sPS.addDateTime("ExpirationTime", lease.ExpirationTime);
            sPS.addPreparedString("LastUpdate", "GETDATE()");
            sPS.addString("UniqueID", lease.UniqueID);
            sPS.addString("CompanyID", lease.CompanyID);
            sPS.addString("ClientType", lease.ClientType);
            sPS.addBool("Active", lease.Active);
            sPS.addString("RowHash", lease.RowHash);
            sPS.Where.Append("UserID = [@UserID] AND FeatureID = [@FeatureID]");
            sPS.Where.addString("@UserID", lease.UserID);
            sPS.Where.addInt("@FeatureID", (int)lease.Feature);

            Connection.ExecuteStatement(sPS, SQLStatement.StatementType.Update);
        }

        /// <summary>
        /// Attempts one load of the license key when none is loaded; load errors are ignored and
        /// reported as false.
        /// </summary>
        public static bool ValidKeyIsLoaded
        {
            get
            {
                if (!License.IsLoaded)
                {
                    try
                    {
                        License.LoadLicenseKey();
                    }
                    catch (Exception)
                    {
                    }

                    if (!License.IsLoaded)
                        return false;
                }
                return true;
            }
        }

        public static string LicenseKeyVersion
        {
            get
            {
                string licenseKeyVersion;
                try
                {
                    // Puts a dot after the fourth digit, so 12345 becomes "1234.5". A value
                    // shorter than four digits makes Insert throw, and the result is "Invalid
                    // version".
                    licenseKeyVersion = License.LicenseKeyVersion.ToString().Insert(4, ".");
                }
                catch (Exception)
                {
                    licenseKeyVersion = "Invalid version";
                }
                return licenseKeyVersion;
            }
        }

        /// <summary>
        /// Parses the service's XML reply for a server element's name and an authority element's
        /// version, expiration and key; later elements overwrite earlier values. The reply passes
        /// only when the name equals the expected host, the expiration is today or later, and the
        /// key equals the expiration ticks modulo the version as a decimal string (ticks 1000 and
        /// version 7 need key "6"). Parse errors leave the defaults, so the check fails and throws.
        /// </summary>
        private static void ValidateServer(string sServerInfo)
        {
            bool sValid = false;

            string sName = "";
            int sVersion = 0;
            DateTime sExpiration = DateTime.MinValue;
            string sKey = "";
            try
            {
                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(sServerInfo)))
                {
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (reader.Name == "server")
                                {
                                    sName = reader.GetAttribute("name");
                                }
                                else if (reader.Name == "authority")
                                {
                                    sVersion = int.Parse(reader.GetAttribute("version"));
                                    sExpiration = TA.Core.Utils.Time.ParseSystemDateString(reader.GetAttribute("expiration"));
                                    sKey = reader.GetAttribute("key");
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if ((sName == "licensing.vendor.example") && (sExpiration.Date >= DateTime.Today) && (sKey == ((sExpiration.Ticks % (long)sVersion)).ToString()))
                sValid = true;

            if (!sValid)
                throw new ApplicationException(RT.Localization.Strings.SERVER_IS_NOT_A_VALID_LICENSING_SERVER);
        }

        /// <summary>
        /// Checks that the loaded key belongs to this server, CoSystem database and customer, and
        /// that its expiration and verify dates are not in the past. The version is checked only
        /// when SOFTWARE_VERSION has been changed. Every failure, including errors reading these
        /// values, is rethrown as one "invalid key" ApplicationException carrying the original
        /// exception.
        /// </summary>
        private static void VerifyLicenseKey()
        {
            try
            {
                if ((ServerName.ToUpper() != License.ServerName.ToUpper()) || (CoSystemDate != License.CoSystemDate) || (CustomerNumber.ToUpper() != License.CustomerNumber.ToUpper()))
                    throw new ApplicationException(string.Format(RT.Localization.Strings.THE_LICENSE_KEY_IS_INVALID_PLEASE_CONTACT_X_FOR_ASSISTANCE_X, "support@vendor.example"));

                if (License.ExpirationDate < DateTime.Today)
                    throw new ApplicationException(string.Format(RT.Localization.Strings.THE_LICENSE_KEY_IS_EXPIRED_PLEASE_CONTACT_X_FOR_ASSISTANCE, "support@vendor.example"));

                // VerifyDate lapses when the key has not been renewed, which happens when
                // refreshes cannot reach the licensing service.
                if (License.VerifyDate < DateTime.Today)
                    throw new ApplicationException(string.Format(RT.Localization.Strings.A_CONNECTION_COULD_NOT_BE_ESTABLISHED_THE_LICENSING_SERVER_PLEASE_CONTACT_X_FOR_ASSISTANCE, "support@vendor.example"));

                if ((License.LicenseKeyVersion != SOFTWARE_VERSION) && (SOFTWARE_VERSION != 99990))
                    throw new ApplicationException(string.Format(RT.Localization.Strings.THE_LICENSE_KEY_IS_FOR_PREVIOUS_VERSION_PLEASE_CONTACT_X_FOR_ASSISTANCE, "support@vendor.example"));
            }
            catch (Exception exception)
            {
                throw new ApplicationException(string.Format(RT.Localization.Strings.THE_LICENSE_KEY_IS_INVALID_PLEASE_CONTACT_X_FOR_ASSISTANCE_X, "support@vendor.example", exception));
            }
        }
    }
}
