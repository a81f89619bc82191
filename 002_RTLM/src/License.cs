using System;
using System.Collections.Generic;

namespace RT.LM
{
    /// <summary>
    /// The licence key stored by <see cref="LicenseManager.AcquireLicense"/>, decoded.
    /// </summary>
    public static class License
    {
        private const string FILLED_BY = "filled by the issue \"Own missing logic\"";

        public static bool IsLoaded => throw new NotImplementedException(FILLED_BY);
        public static int LicenseKeyVersion => throw new NotImplementedException(FILLED_BY);
        public static string CustomerNumber => throw new NotImplementedException(FILLED_BY);
        public static string ServerName => throw new NotImplementedException(FILLED_BY);
        public static DateTime CoSystemDate => throw new NotImplementedException(FILLED_BY);
        public static DateTime ExpirationDate => throw new NotImplementedException(FILLED_BY);
        public static DateTime VerifyDate => throw new NotImplementedException(FILLED_BY);
        public static IList<FeatureData> Features => throw new NotImplementedException(FILLED_BY);

        public static void LoadLicenseKey(bool bReload = false) => throw new NotImplementedException(FILLED_BY);
        public static int GetUsers(Feature enmFeature) => throw new NotImplementedException(FILLED_BY);
        public static string[] GetNamedUsers(Feature enmFeature) => throw new NotImplementedException(FILLED_BY);
    }
}
