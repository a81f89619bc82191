/*
 * Changes the signed-in user's password. Page_Load reads from the session whether the change is
 * forced, and accepts a returnUrl only if IsLocalUrl passes it; otherwise it uses ptools.aspx.
 * Both values are kept in page hidden values. OK checks that the two new entries match, updates
 * the password, clears the session flag and shows a message that leads to the return URL. Cancel
 * clears the flag and, for a forced change, logs the user out to the login page.
 */
using System;
using System.Web;
using RT.Localization;
using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;
using Globals;

namespace prirorel.RemoteTechWS
{
    public partial class pchangepassword : DGPDAPage
    {

        private void LocalizeControls()
        {
            LocalizeControl(lblOldPassword, "OLD_PASSWORD");
            LocalizeControl(lblNewPassword, "NEW_PASSWORD");
            LocalizeControl(lblConfirmPassword, "CONFIRM_PASSWORD");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnOK, "OK");            
        }   
        
        private bool _bChangeRequired
        {
            get { return Boolean.Parse(getPageHiddenValue("_bChangeRequired")); }
            set { setPageHiddenValue("_bChangeRequired", value.ToString()); }
        }

        private string _sReturnURL
        {
            get { return getPageHiddenValue("_sReturnURL"); }
            set { setPageHiddenValue("_sReturnURL", value); }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();
            
            acquireHiddenValues(new string[] { "_bChangeRequired", "_sReturnURL" });

            // A missing session entry means the change is not forced.
            if (HttpContext.Current.Session["bPasswordChangeRequired"] != null)
                _bChangeRequired = (bool)HttpContext.Current.Session["bPasswordChangeRequired"];
            else
                _bChangeRequired = false;

            if ( !string.IsNullOrWhiteSpace(Request["returnUrl"]) && IsLocalUrl(Request["returnUrl"]) )
                _sReturnURL = Request["returnUrl"];
            else
                _sReturnURL = "ptools.aspx";

            txtOldPassword.Focus();
        }

        private static bool IsLocalUrl(string url)
        {
            foreach (char c in url)
            {
                if (char.IsControl(c))
                    return false;
            }

            string s = url.Trim();
            if (s.StartsWith("\\"))
                return false;
            if (s.StartsWith("/") && s.Length > 1 && (s[1] == '/' || s[1] == '\\'))
                return false;

            int end = s.IndexOfAny(new char[] { '/', '?', '#' });
            string head = end < 0 ? s : s.Substring(0, end);
            return head.IndexOf(':') < 0;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            HttpContext.Current.Session["bPasswordChangeRequired"] = null;
            // When the change is forced, cancelling logs the user out instead of going back to the
            // return URL.
            if (_bChangeRequired)
            {
                Globals.Environment.Logout(false);
                Globals.Environment.Redirect("../plogin.aspx");
            }
            else
                Globals.Environment.Redirect(_sReturnURL);
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // When the entries differ, the exception is shown by the catch block below and the
                // password is not changed.
                if (txtNewPassword.Text != txtConfirmPassword.Text)
                    throw new DG.Exceptions.InformationalException(RT.Localization.Strings.THE_NEW_PASSWORDS_DO_NOT_MATCH);

                Globals.Environment.UpdateUserPassword(Globals.Environment.User, txtOldPassword.Text, txtNewPassword.Text);

                // The forced-change flag is cleared only after the update has succeeded.
                HttpContext.Current.Session["bPasswordChangeRequired"] = null;

                Globals.Environment.MsgBox(RT.Localization.Strings.PASSWORD_SUCCESSFULLY_CHANGED, _sReturnURL);
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }
    }
}
