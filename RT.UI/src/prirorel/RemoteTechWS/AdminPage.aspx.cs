/*
 * Admin menu page built on DGPage. Access is allowed to the admin user, or to anyone when the
 * RTAdministrator feature's Enabled option is 1. The feature, licensing and open-source buttons
 * each redirect to their page. The back button logs admin out by abandoning the session, while any
 * other user goes back to the tools page.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Configuration;
using Globals;

using DG.DB;

using RT.Localization;

using prirorel.ServerBLObjects;

namespace prirorel.RemoteTechWS
{
    public class AdminPage : DGPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnFeatures;
        protected System.Web.UI.WebControls.Button btnLicensing;
        protected System.Web.UI.WebControls.Button btnOpenSource;
        protected System.Web.UI.WebControls.Button btnBack;
        protected WebControls.Controls.pTitlebar pTitlebar1;

        #region LocalizeControls
        void LocalizeControls()
        {
            LocalizeControl(btnFeatures, "FEATURES");
            LocalizeControl(btnLicensing, "LICENSING");
            LocalizeControl(btnOpenSource, "OPEN_SOURCE_LICENSES");
            LocalizeControl(btnBack, "LOGOUT");
        }
        #endregion LocalizeControls

        /// <summary>
        /// Denies access unless the user is admin, compared case-insensitively, or the Enabled
        /// option is exactly the string 1. For example, user tech with the option set to 0 gets
        /// 403.
        /// </summary>
        protected override bool DenyAccess()
        {
            return (!Globals.Environment.User.Equals("admin", StringComparison.InvariantCultureIgnoreCase) && Globals.Configuration.GetOption(Constants.RTFeatures.RTAdministrator, "Enabled") != "1");
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, because labels are applied in Page_Load
            // instead of an overridden Localize.
            LocalizeControls();

            // No hidden values are needed, but the call is still required to satisfy the check in
            // DGPage.OnLoad.
            acquireHiddenValues(null);

            // Admin keeps the LOGOUT label and does not see the open-source button; other users
            // get BACK.
            if (Globals.Environment.User.ToUpper() == "ADMIN")
            {
                LocalizeControl(btnBack, "LOGOUT");
                this.btnOpenSource.Visible = false;
            }
            else
            {
                LocalizeControl(btnBack, "BACK");
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnFeatures_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("FeatureConfig.aspx");
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnLicensing_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("Licensing.aspx");
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOpenSource_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("../calldetails/#/opensourcelicense");
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnBack_Click(object sender, System.EventArgs e)
        {
            // Same admin test as Page_Load, so the label matches the action: abandon the session
            // and go to login, or return to ptools.aspx.
            if (Globals.Environment.User.ToUpper() == "ADMIN")
            {
                HttpContext.Current.Session.Abandon();
                Globals.Environment.Redirect("../plogin.aspx");
            }
            else
            {
                Globals.Environment.Redirect("ptools.aspx");
            }
        }
    }
}
