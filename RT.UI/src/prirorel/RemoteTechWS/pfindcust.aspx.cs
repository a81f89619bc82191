/*
 * Collects a customer search phrase and sends it on to the customer results page, along with a
 * return URL, a report value and a customer ID taken from the query string. On first load
 * Page_Load copies the query values into hidden page values. Later postbacks read them back
 * through the private properties, which only work once acquireHiddenValues has run. LocalUrl
 * checks the return URL both when it is stored and when it is read. Cancel sends the user back to
 * that URL with its {fcu} placeholder replaced by -1.
 */
using System;
using System.Reflection;

using TA.Core;

namespace prirorel.RemoteTechWS
{
    public class pfindcust : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.TextBox txtSearch;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected WebControls.Controls.pTitlebar PTitlebar1;

        private void LocalizeControls()
        {
            LocalizeControl(btnSearch, "SEARCH");
            LocalizeControl(btnCancel, "CANCEL");
        }

        /// <summary>
        /// Return URL kept in a hidden page value. Validation runs on both set and get, so a hidden
        /// value changed between requests is rejected when it is read, not only the query value on
        /// first load.
        /// </summary>
        private string _sURL
        {
            get
            {
                return LocalUrl(getPageHiddenValue("_sURL"));
            }
            set
            {
                setPageHiddenValue("_sURL", LocalUrl(value));
            }
        }

        /// <summary>
        /// Resolves sURL against the current request URL and accepts it only if the result uses
        /// http or https and has the same host and port as the request, compared
        /// case-insensitively. The original string is returned, not the resolved one. A relative
        /// page name passes, while an absolute URL naming another host throws ArgumentException.
        /// Null passes through unchanged, so an absent query value does not fail here.
        /// </summary>
        private string LocalUrl(string sURL)
        {
            if (sURL == null)
                return null;
            Uri target;
            if (!Uri.TryCreate(Request.Url, sURL, out target)
                || (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps)
                || !String.Equals(target.Authority, Request.Url.Authority, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The return URL must refer to a page of this site.");
            return sURL;
        }

        private string _sReport
        {
            get
            {
                return getPageHiddenValue("_sReport");
            }
            set
            {
                setPageHiddenValue("_sReport", value);
            }
        }

        /// <summary>
        /// Read with int.Parse, so the getter throws if the hidden value is missing or not numeric.
        /// </summary>
        private int _iCustID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iCustID"));
            }
            set
            {
                setPageHiddenValue("_iCustID", value.ToString());
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            LocalizeControls();
            // Must run before any hidden-value property is read or written, on postbacks as well
            // as on first load.
            acquireHiddenValues(new string[] { "_sURL", "_sReport", "_iCustID" });

            try
            {
                if (!IsPostBack)
                {
                    _sURL = Request.QueryString["s"];
                    _sReport = Request.QueryString["r"];
                    // Convert.ToInt32 gives 0 when CustID is absent but throws on non-numeric
                    // text. Any exception in this block skips LoadUI and is shown by the catch.
                    _iCustID = Convert.ToInt32(Request.QueryString["CustID"]);
                    LoadUI();
                }
            }
            catch (Exception err)
            {
                Globals.Environment.DisplayError(err);
            }
        }

        ///<summary>
        /// Load UI for this page.
        /// </summary>
        private void LoadUI()
        {
            setControlFocus(txtSearch);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Only the return URL and the search text are URL-encoded; the report value is sent as
            // stored. For example, search text a&b becomes a%26b, so it cannot split the query
            // string.
            Globals.Environment.Redirect("pfindcustresults.aspx?r=" + _sReport + "&s=" + Server.UrlEncode(_sURL) + "&q=" + Server.UrlEncode(txtSearch.Text) + "&CustID=" + _iCustID.ToString());
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect(_sURL.Replace("{fcu}", "-1"));
        }
    }
}
