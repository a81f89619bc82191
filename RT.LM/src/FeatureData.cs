using System;
using System.Collections.Generic;
using System.Text;
using RT.Localization;
using Utils = TA.Core.Utils;

namespace RT.LM
{
    /// <summary>
    /// Is the placeholder for data associated with a feature.
    /// </summary>
    public class FeatureData
    {
        private Feature _enmFeature;
        private int _iUsers;
        private DateTime _dtExpirationDate;
        private string _sNamedUsers;

        /// <summary>
        /// Gets or sets the  feature.
        /// </summary>
        /// <value>The  feature.</value>
        public Feature Feature
        {
            get { return _enmFeature; }
            set { _enmFeature = value; }
        }
        /// <summary>
        /// Gets or sets the users.
        /// </summary>
        /// <value>The users.</value>
        public int Users
        {
            get { return _iUsers; }
            set { _iUsers = Math.Max(0, value); }
        }
        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        /// <value>The expiration date.</value>
        public DateTime ExpirationDate
        {
            get { return _dtExpirationDate.Date; }
            set { _dtExpirationDate = value; }
        }
        /// <summary>
        /// Gets or sets the named users.
        /// </summary>
        /// <value>The named users.</value>
        public string[] NamedUsers
        {
            get { return (_sNamedUsers ?? "").Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries); }
            set { _sNamedUsers = string.Join("|", value); }
        }
        /// <summary>
        /// Sets the named users.
        /// </summary>
        /// <param name="sNamedUsers">The s named users.</param>
        public void SetNamedUsers(string sNamedUsers)
        {
            _sNamedUsers = string.IsNullOrEmpty(sNamedUsers) ? "" : sNamedUsers;
        }
    }

    /// <summary>
    /// The Lease that a client applies for receiving a float lock on a feature.
    /// </summary>
    public class Lease
    {
        private string _sUserID;
        private Feature _enmFeature;
        private string _sUniqueID;
        private string _sCompanyID;
        private string _sClientType;
        public bool Active;
        private DateTime _dtIssueTime;
        private DateTime _dtExpirationTime;
        private DateTime _dtLastUpdate;

        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>The user ID.</value>
        public string UserID
        {
            get { return _sUserID; }
            set { _sUserID = value.Trim(); }
        }
        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        /// <value>The  feature.</value>
        public Feature Feature
        {
            get { return _enmFeature; }
            set { _enmFeature = value; }
        }
        /// <summary>
        /// Gets or sets the unique ID.
        /// </summary>
        /// <value>The unique ID.</value>
        public string UniqueID
        {
            get { return _sUniqueID; }
            set { _sUniqueID = value.Trim(); }
        }
        /// <summary>
        /// Gets or sets the company ID.
        /// </summary>
        /// <value>The company ID.</value>
        public string CompanyID
        {
            get { return _sCompanyID; }
            set { _sCompanyID = value.Trim(); }
        }
        /// <summary>
        /// Gets or sets the type of the client.
        /// </summary>
        /// <value>The type of the client.</value>
        public string ClientType
        {
            get { return _sClientType; }
            set { _sClientType = value.Trim(); }
        }
        /// <summary>
        /// Gets or sets the time that the lease was issued.
        /// </summary>
        /// <value>The issue time.</value>
        public DateTime IssueTime
        {
            get { return _dtIssueTime; }
            set { _dtIssueTime = Utils.Time.RoundToNearestSecond(value); }
        }
        /// <summary>
        /// Gets or sets the expiration time.
        /// </summary>
        /// <value>The expiration time.</value>
        public DateTime ExpirationTime
        {
            get { return _dtExpirationTime; }
            set { _dtExpirationTime = Utils.Time.RoundToNearestSecond(value); }
        }
        /// <summary>
        /// Gets or sets the last time the lease was updated.
        /// </summary>
        /// <value>The last update.</value>
        public DateTime LastUpdate
        {
            get { return _dtLastUpdate; }
            set { _dtLastUpdate = Utils.Time.RoundToNearestSecond(value); }
        }

        /// <summary>
        /// Gets the lease ID.
        /// </summary>
        /// <value>The lease ID.</value>
        internal string LeaseID
        {
            get
            {
                if (string.IsNullOrEmpty(UserID) || Feature == Feature.None)
                    throw new ApplicationException(Strings.INVALID_LICENSE_LEASE_STATE);

                return UserID + "~" + Feature;
            }
        }

        /// <summary>
        /// Generates the lease ID.
        /// </summary>
        /// <param name="sUserID">The s user ID.</param>
        /// <param name="sFeatureName">Name of the s feature.</param>
        internal static string GenerateLeaseID(string sUserID, string sFeatureName)
        {
            return sUserID + "~" + sFeatureName;
        }

        private enum LeaseField
        {
            UserID,
            FeatureName,
            UniqueID,
            CompanyID,
            ClientType,
            IssueTime,
            ExpirationTime,

            MAX_VALUE
        }

        /// <summary>
        /// Gets the row hash.
        /// </summary>
        /// <value>The row hash.</value>
        internal string RowHash
        {
            get
            {
                long iTotal = 0;
                byte[] byToAdd = null;
                for (int i = 0; i < (int)LeaseField.ExpirationTime; i++)
                {
                    switch ((LeaseField)i)
                    {
                        case LeaseField.UserID:
                            byToAdd = Encoding.Unicode.GetBytes(UserID);
                            break;
                        case LeaseField.FeatureName:
                            byToAdd = BitConverter.GetBytes((int)Feature);
                            break;
                        case LeaseField.UniqueID:
                            byToAdd = Encoding.Unicode.GetBytes(UniqueID);
                            break;
                        case LeaseField.CompanyID:
                            byToAdd = Encoding.Unicode.GetBytes(CompanyID);
                            break;
                        case LeaseField.ClientType:
                            byToAdd = Encoding.Unicode.GetBytes(ClientType);
                            break;
                        case LeaseField.IssueTime:
                            byToAdd = BitConverter.GetBytes(IssueTime.Ticks);
                            break;
                        case LeaseField.ExpirationTime:
                            byToAdd = BitConverter.GetBytes(ExpirationTime.Ticks);
                            break;
                    }
                    if (i % 2 != 0)
                        Array.Reverse(byToAdd);
                    if (byToAdd.Length % sizeof(long) != 0)
                    {
                        var lst = new List<byte>(byToAdd.Length + (sizeof(long) - byToAdd.Length % sizeof(long)));
                        lst.AddRange(byToAdd);
                        for (int j = 0; j < sizeof(long) - byToAdd.Length % sizeof(long); j++)
                            lst.Add(0);
                        byToAdd = lst.ToArray();
                    }
                    for (int j = 0; j < byToAdd.Length; j += sizeof(long))
                        iTotal += BitConverter.ToInt64(byToAdd, j);
                }
                return iTotal.ToString("X");
            }
        }
    }
}
