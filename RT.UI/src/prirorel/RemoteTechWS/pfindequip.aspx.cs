/*
 * Collects an equipment search phrase and two check-box options and forwards them to the equipment
 * results page, together with the caller's context from the query string. On first load Page_Load
 * stores that context in hidden page values: call ID, return URL, report value, search type, two
 * flags and a customer ID. The Search postback reads them back and adds only the parameters that
 * match the search type. LocalUrl validates the return URL whenever it is stored or read. Cancel
 * returns to that URL with its {fe} placeholder replaced by -1.
 */
using System;
using System.Reflection;

using static DG.DB.SQLSearcher;

using TA.Core;

namespace prirorel.RemoteTechWS
{
    public class pfindequip : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.TextBox txtSearch;
        protected System.Web.UI.WebControls.CheckBox chkHostOnly;
        protected System.Web.UI.WebControls.CheckBox chkLocationRemarks;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected WebControls.Controls.pTitlebar PTitlebar1;

        private void LocalizeControls()
        {
            LocalizeControl(chkHostOnly, "SHOW_ONLY_HOST_EQUIPMENT");
            LocalizeControl(btnSearch, "SEARCH");
            LocalizeControl(chkLocationRemarks, "SEARCH_LOCATION_REMARKS");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnSearch, "SEARCH");
        }

        private int _iCallID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iCallID"));
            }
            set
            {
                setPageHiddenValue("_iCallID", value.ToString());
            }
        }

        /// <summary>
        /// Validated on both set and get, so a hidden value changed between requests throws when it
        /// is read.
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
        /// Resolves sURL against the request URL and throws ArgumentException unless the result
        /// uses http or https and has the request's host and port, compared case-insensitively. The
        /// unresolved string is returned, and null is allowed.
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

        private string _sType
        {
            get
            {
                return getPageHiddenValue("_sType");
            }
            set
            {
                setPageHiddenValue("_sType", value);
            }
        }

        private bool _bShowAllEquipment
        {
            get
            {
                return bool.Parse(getPageHiddenValue("_bShowAllEquipment"));
            }
            set
            {
                setPageHiddenValue("_bShowAllEquipment", value.ToString());
            }
        }

        private bool _bExchangableEquipment
        {
            get
            {
                return bool.Parse(getPageHiddenValue("_bExchangableEquipment"));
            }
            set
            {
                setPageHiddenValue("_bExchangableEquipment", value.ToString());
            }
        }

        private int _iCustomerID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iCustomerID"));
            }
            set
            {
                setPageHiddenValue("_iCustomerID", value.ToString());
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            LocalizeControls();
            // Runs on every request, before Page_Load or the click handlers use any hidden-value
            // property.
            acquireHiddenValues(new string[] { "_iCallID", "_sURL", "_sReport", "_sType", "_bShowAllEquipment", "_bExchangableEquipment", "_iCustomerID" });

            try
            {
                if (!IsPostBack)
                {
                    // CallID is optional. If it is absent the call ID is 0; if it is present but
                    // not numeric, int.Parse throws and the catch shows the error.
                    object oCallID = Request.QueryString["CallID"];
                    if (oCallID != null)
                        _iCallID = int.Parse(oCallID.ToString());
                    else
                        _iCallID = 0;
                    _sURL = Request.QueryString["s"];
                    _sReport = Request.QueryString["r"];
                    _sType = Request.QueryString["t"];
                    // Convert.ToBoolean and Convert.ToInt32 turn a missing value into false and 0,
                    // but throw on text they cannot parse.
                    _bShowAllEquipment = Convert.ToBoolean(Request.QueryString["all"]);
                    _bExchangableEquipment = Convert.ToBoolean(Request.QueryString["xe"]);
                    _iCustomerID = Convert.ToInt32(Request.QueryString["custID"]);
                    LoadUI();
                }
            }
            catch (Exception err)
            {
                Globals.Environment.DisplayError(err);
            }
        }

        /// <summary>
        /// Load UI for this page.
        /// </summary>
        private void LoadUI()
        {
            setControlFocus(txtSearch);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Boolean values concatenate as True or False, which the results page parses back with
            // bool.Parse. The search text and return URL are URL-encoded; the report value is not.
            string sURL = "pfindequipresults.aspx?r=" + _sReport + "&s=" + Server.UrlEncode(_sURL) + "&q=" + Server.UrlEncode(txtSearch.Text) + "&ho=" + chkHostOnly.Checked + "&lr=" + chkLocationRemarks.Checked
                + "&CallID=" + _iCallID;
            // Type-specific parameters: cust adds t, xe and all; exch adds t and xe; coExch adds
            // t, custID and all. Any other type adds none, so the results page falls back to its
            // general search.
            if (_sType == "cust" || _sType == "exch")
            {
                sURL += "&t=" + _sType;
                sURL += "&xe=" + _bExchangableEquipment;
                if (_sType == "cust")
                    sURL += "&all=" + _bShowAllEquipment;
            }
            else if (_sType == "coExch")
            {
                sURL += "&t=" + _sType;
                sURL += "&custID=" + _iCustomerID;
                sURL += "&all=" + _bShowAllEquipment;
            }
            Globals.Environment.Redirect(sURL);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // The {fe} placeholder in the return URL becomes -1 when the user cancels.
            Globals.Environment.Redirect(_sURL.Replace("{fe}", "-1"));
        }
    }
}
