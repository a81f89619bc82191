/*
 * Login page for the PDA client. On the first load it pre-fills the user and company from the
 * query string or from saved cookies. Every load registers a client script that writes the
 * browser's time zone offset into the hidden "_TZ" field. On login it authenticates with a license
 * check. A technician agent gets session values set, cookies saved and a redirect to the manifest
 * loader. The "admin" user goes to the admin page instead.
 */
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.NetworkInformation;
using RT.Localization;
using Globals;

namespace prirorel.RemoteTechWS
{
    public partial class plogin : NoCachePage
    {
        private void LocalizeControls()
        {
            this.Label1.Text = Strings.USER;
            this.Label2.Text = Strings.PASSWORD;
            this.Label3.Text = Strings.COMPANY;
            this.btnLogin.Text = Strings.LOGIN;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Strips quality suffixes from Accept-Language entries, so "en-US;q=0.8" becomes
            // "en-US". A missing header becomes an empty list.
            Globals.Environment.SetUserCulture((HttpContext.Current.Request.UserLanguages ?? new string[0]).Select(x => x.Contains(";") ? x.Substring(0, x.IndexOf(";", StringComparison.InvariantCultureIgnoreCase)) : x));
            Globals.Environment.Init(this);
            // Registered empty on every request. initTZ fills it on the client, and btnLogin_Click
            // parses it with int.Parse. An empty or missing value throws there, and the catch
            // shows that error.
            this.ClientScript.RegisterHiddenField("_TZ", "");

            if (!IsPostBack)
            {
                this.txtPassword.Text = "";

                // Precedence is query string, then the cookie saved by a past login, then the
                // configured default company (company only).
                if (!string.IsNullOrWhiteSpace(Request.QueryString["user"]))
                {
                    this.txtUserName.Text = Request.QueryString["user"];
                }
                else if (Request.Cookies.Get("SUser") != null)
                {
                    this.txtUserName.Text = Request.Cookies.Get("SUser").Value;
                }
                if (!string.IsNullOrWhiteSpace(Request.QueryString["company"]))
                {
                    this.txtCompany.Text = Request.QueryString["company"];
                }
                else if (Request.Cookies.Get("SCompany") != null)
                {
                    this.txtCompany.Text = Request.Cookies.Get("SCompany").Value;
                }
                else
                {
                    this.txtCompany.Text = Globals.Configuration.GetOption("Company");
                }
            }
            this.LocalizeControls();
            // Sends the cursor to the password box when a user name is already known.
            if (this.txtUserName.Text.Length > 0)
            {
                this.txtPassword.Focus();
            }
            else
            {
                this.txtUserName.Focus();
            }
            string sScript = "<script type='text/javascript' language='javascript'>initTZ();</script> ";
            this.ClientScript.RegisterClientScriptBlock(base.GetType(), "TZ", sScript);
        }
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnLogin_Click(object sender, System.EventArgs e)
        {
            // The company and user are trimmed and lowercased here, so cookies and the session
            // store that form.
            string sCompany = this.txtCompany.Text.Trim().ToLower();
            string sUser = this.txtUserName.Text.Trim().ToLower();
            try
            {
                if (sCompany.Length == 0 || sUser.Length == 0)
                {
                    throw new System.ApplicationException(RT.Localization.Strings.NOT_ALL_REQUIRED_FIELDS_WERE_SUPPLIED_TRY_AGAIN);
                }
                var authObject = InternalUtils.GetAuthObject(sUser, this.txtPassword.Text, sCompany);
                string sReason;
                int iAgentID;
                string sAgentName;
                bool bPasswordChangeRequired;
                // Authenticate passes true for bCheckLicense. A false result throws sReason, which
                // the catch then displays.
                if (InternalUtils.Authenticate(authObject, true, out sReason, out sAgentName, out iAgentID, out bPasswordChangeRequired))
                {
                    // Success with an agent id above zero means a technician. Success with id 0 or
                    // below only does something for "admin". Any other user gets no redirect, and
                    // the page re-renders.
                    if (iAgentID > 0)
                    {                        
                        Globals.Environment.User = sUser;
                        Globals.Environment.AgentID = iAgentID;
                        Globals.Environment.ClientPlatform = "PDA";
                        Globals.Environment.ClientLanguage = CultureInfo.CurrentCulture.Name;
                        Globals.Environment.ClientTZOffset = int.Parse(Request.Form["_TZ"]);
                        SynchObjects.Synch_Call sync = new SynchObjects.Synch_Call();
                        sync.TechnicianID = iAgentID;
                        // The server's time zone bias is fetched for this technician, to go with
                        // the client offset above.
                        Globals.Environment.ServerTZOffset = sync.GetServerBias();
                        HttpCookie cookie = new HttpCookie("SCompany", sCompany);
                        // Both cookies last 14 days and feed the pre-fill in Page_Load.
                        cookie.Expires = DateTime.Now.AddDays(14);
                        Response.Cookies.Add(cookie);
                        cookie = new HttpCookie("SUser", sUser);
                        cookie.Expires = DateTime.Now.AddDays(14);
                        Response.Cookies.Add(cookie);
                        string suffix = "";
                        // returnUrl and urlHash are joined and then encoded as one parameter. For
                        // example, "calls.aspx" and "#x" become "?returnUrl=calls.aspx%23x", so
                        // the fragment survives the redirect.
                        if (!string.IsNullOrWhiteSpace(Request["returnUrl"]))
                        {
                            suffix = Request["returnUrl"];
                            if (!string.IsNullOrWhiteSpace(Request["urlHash"]))
                            {
                                suffix += Request["urlHash"];
                            }
                            suffix = "?returnUrl=" + Server.UrlEncode(suffix);
                        }

                        if (bPasswordChangeRequired)
                        {
                            // The session flag is set before the message box. The manifest loader
                            // then continues to the change-password page, and that page's own
                            // returnUrl carries the original suffix, encoded once more.
                            System.Web.HttpContext.Current.Session["bPasswordChangeRequired"] = true;
                            Globals.Environment.MsgBox(RT.Localization.Strings.A_PASSWORD_CHANGE_IS_REQUIRED, 
                                                    "manifestloader/loadmanifest.aspx?returnUrl=" + Server.UrlEncode("../online/pchangepassword.aspx" + suffix));
                        }
                        else
                        {
                            Globals.Environment.Redirect("manifestloader/loadmanifest.aspx" + suffix);
                        }
                       
                    }
                    else if (sUser.ToLower() == "admin")
                    {
                        Globals.Environment.User = sUser;
                        Globals.Environment.AgentID = DG.DB.Utils.Basic.IDNull;
                        Globals.Environment.ClientPlatform = "TOOLS";
                        Globals.Environment.ClientLanguage = System.Globalization.CultureInfo.CurrentCulture.Name;
                        Globals.Environment.ClientTZOffset = int.Parse(Request.Form["_TZ"]);
                        Globals.Environment.Redirect("online/AdminPage.aspx");
                    }
                }
                else
                {
                    throw new System.ApplicationException(sReason);
                }
            }
            catch (System.Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }
    }
}
