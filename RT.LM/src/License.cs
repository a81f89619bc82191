using System;
using System.Collections.Generic;

namespace RT.LM
{
    /// <summary>
    /// The licence key stored by <see cref="LicenseManager.AcquireLicense"/>, decoded.
    /// </summary>
    /// <remarks>
    /// The key (CoSystem RTSysOptions, Name '4') is issued by the licensing server, and its layout
    /// is known only to that server, which is not part of this code (stubs/LicensingWS always
    /// refuses). So no stored value can be read as a key: the licence stays unloaded, grants no
    /// feature and no user, and LicenseManager's checks refuse with their own messages.
    /// </remarks>
    public static class License
    {
        public static bool IsLoaded => false;
        public static int LicenseKeyVersion => 0;
        public static string CustomerNumber => "";
        public static string ServerName => "";
        public static DateTime CoSystemDate => DateTime.MinValue;
        public static DateTime ExpirationDate => DateTime.MinValue;
        public static DateTime VerifyDate => DateTime.MinValue;
        public static IList<FeatureData> Features => new FeatureData[0];

        /// <summary>
        /// With no key, or one that cannot be read as a key, which is every stored value here (see
        /// the remarks), the licence is not loaded, whether or not bReload asks for a fresh read.
        /// </summary>
        public static void LoadLicenseKey(bool bReload = false)
        {
        }

        public static int GetUsers(Feature enmFeature) => 0;
        public static string[] GetNamedUsers(Feature enmFeature) => new string[0];
    }
}
