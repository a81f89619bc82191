/*
 * Builds login credential objects and checks them against the license service for the "RTS"
 * client. A caller first builds an AuthHeader with GetAuthObject, then passes it to Authenticate,
 * which opens the company's connection and checks the app version before it validates the user and
 * license. ReAuthenticate rebuilds a header from the user and company already stored in
 * Globals.Environment and re-checks only the license.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DG.DB.Utils;
using Globals;
using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;
using RT.Localization;

namespace prirorel.RemoteTechWS
{
    internal class InternalUtils
    {
        private InternalUtils()
        { }

        public static AuthHeader GetAuthObject(string sUser, string sPassword, string sCompany)
        {
            AuthHeader auth = new AuthHeader();
            auth.Company = sCompany;
            auth.UserID = sUser;
            auth.PasswordHash = sPassword;
            // The id is "RTS-" plus the user name's hash code, so the same name gives the same id
            // only while the hash is stable. A null sUser throws here.
            auth.UniqueID = "RTS-" + sUser.GetHashCode().ToString();
            return auth;
        }

        public static bool Authenticate(AuthHeader auth, bool bCheckLicense, out string sReason, out string sAgentName, out int iAgentID, out bool bPasswordChangeRequired)
        {
            Globals.Environment.InitConnection(auth.Company);
            Globals.Environment.ValidateAppVersion();
            return Globals.Environment.AuthenticateLicense(auth.UserID, auth.PasswordHash, auth.UniqueID, "RTS", bCheckLicense, out sReason, out sAgentName, out iAgentID, out bPasswordChangeRequired);
        }

        public static void ReAuthenticate()
        {
            // CheckLicense receives only UserID and UniqueID, so the password text given here
            // never reaches it.
            AuthHeader auth = GetAuthObject(Globals.Environment.User, "bogus", Globals.Environment.Company);
            Globals.Environment.CheckLicense(auth.UserID, auth.UniqueID, "RTS");
        }

        public class AuthHeader
        {
            public string UserID;
            public string PasswordHash;
            public string Company;
            public string UniqueID;
        }
    }
}
