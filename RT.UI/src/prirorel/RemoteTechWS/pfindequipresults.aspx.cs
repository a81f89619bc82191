/*
 * Runs one of four equipment searches, chosen by the t query value, and shows the hits in a paged
 * list whose rows link back to the caller's return URL. Page_Load copies every query value into
 * hidden page values on each request, postbacks included. Only the first load resets the result
 * page to 0 and calls LoadUI. Next and Prev postbacks move the stored page number and call LoadUI,
 * which reruns the search and rebuilds the list. acquireHiddenValues must run before any
 * hidden-value property is used.
 */
using System;
using System.Data;
using System.Reflection;

using static DG.DB.SQLSearcher;

using TA.Core;

namespace prirorel.RemoteTechWS
{
    public class pfindequipresults : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnPrev1;
        protected System.Web.UI.WebControls.Button btnNext1;
        protected WebControls.Controls.pListControl lstEquipment;
        protected System.Web.UI.WebControls.Button btnPrev2;
        protected System.Web.UI.WebControls.Button btnNext2;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected WebControls.Controls.pTitlebar PTitlebar1;

        private void LocalizeControls()
        {
            LocalizeControl(btnPrev1, "PREVIOUS");
            LocalizeControl(btnNext1, "NEXT");
            LocalizeControl(btnPrev2, "PREVIOUS");
            LocalizeControl(btnNext2, "NEXT");
            LocalizeControl(btnCancel, "CANCEL");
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

        private string _sInquiry
        {
            get
            {
                return getPageHiddenValue("_sInquiry");
            }
            set
            {
                setPageHiddenValue("_sInquiry", value);
            }
        }

        /// <summary>
        /// Convert.ToBoolean reads a missing hidden value as false instead of throwing, unlike the
        /// getters that use bool.Parse.
        /// </summary>
        private bool _bHostOnly
        {
            get
            {
                return Convert.ToBoolean(getPageHiddenValue("_bHostOnly"));
            }
            set
            {
                setPageHiddenValue("_bHostOnly", value.ToString());
            }
        }

        private bool _bLocationRemarks
        {
            get
            {
                return Convert.ToBoolean(getPageHiddenValue("_bLocationRemarks"));
            }
            set
            {
                setPageHiddenValue("_bLocationRemarks", value.ToString());
            }
        }

        /// <summary>
        /// Checked by LocalUrl on both write and read, so a hidden value changed between requests
        /// throws when it is read.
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
        /// Accepts sURL only if, once resolved against the request URL, it uses http or https with
        /// the request's host and port; otherwise it throws ArgumentException. The string is
        /// returned unchanged, and null is allowed.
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

        /// <summary>
        /// Zero-based result page. It is not reassigned from the query string, so on postbacks it
        /// keeps the value stored by the previous request.
        /// </summary>
        private int _iResultPage
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iResultPage"));
            }
            set
            {
                setPageHiddenValue("_iResultPage", value.ToString());
            }
        }

        private bool _bReport
        {
            get
            {
                return bool.Parse(getPageHiddenValue("_bReport"));
            }
            set
            {
                setPageHiddenValue("_bReport", value.ToString());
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

        private bool _bExcludeThisEquipment
        {
            get
            {
                return bool.Parse(getPageHiddenValue("_bExcludeThisEquipment"));
            }
            set
            {
                setPageHiddenValue("_bExcludeThisEquipment", value.ToString());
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

            // Registers every hidden value before the try block sets or reads any of them.
            acquireHiddenValues(new string[] { "_iCallID", "_sInquiry", "_bHostOnly", "_bLocationRemarks", "_sURL", "_iResultPage", "_bReport", "_bShowAllEquipment", "_bExcludeThisEquipment", "_bExchangableEquipment", "_sType", "_iCustomerID" });
            try
            {
                // The assignments from here on run on every request, including Next and Prev
                // postbacks, so the search context is reread from the query string each time.
                object oCallID = Request.QueryString["CallID"];
                if (oCallID != null)
                    _iCallID = int.Parse(oCallID.ToString());
                else
                    _iCallID = 0;
                // These run in order. If s fails LocalUrl, or r or ho is missing or not True/False
                // for bool.Parse, the later assignments are skipped and the catch shows the error.
                _sURL = Request.QueryString["s"];
                _bReport = bool.Parse(Request.QueryString["r"]);
                _sInquiry = Request.QueryString["q"];
                // A missing all, lr, xthis or xe reads as false, and a missing custID reads as 0.
                _bShowAllEquipment = Convert.ToBoolean(Request.QueryString["all"]);
                _bHostOnly = bool.Parse(Request.QueryString["ho"]);
                _bLocationRemarks = Convert.ToBoolean(Request.QueryString["lr"]);
                _bExcludeThisEquipment = Convert.ToBoolean(Request.QueryString["xthis"]);
                _bExchangableEquipment = Convert.ToBoolean(Request.QueryString["xe"]);
                _sType = Request.QueryString["t"];
                _iCustomerID = Convert.ToInt32(Request.QueryString["custID"]);
                if (!IsPostBack)
                {
                    // Only the first load resets to page 0 and fills the list; on postbacks the
                    // paging handlers call LoadUI themselves.
                    _iResultPage = 0;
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
            //load the equipment results into the page
            DataSet resultsDS;
            // The match type is used only by the general search in the last branch.
            DG.DB.SQLSearcher.enPatternMatchType iMatchType = enPatternMatchType.contain;
            prirorel.ServerBLObjects.SBL_Equipment sblEquipment = new prirorel.ServerBLObjects.SBL_Equipment();
            // cust calls FindCustomersEquipment with the call ID and five flags. exch passes the
            // host-only and location-remarks flags plus the environment's AgentID. coExch passes
            // those two flags, the customer ID and the show-all flag. Any other t, including none,
            // runs the general Find. Every branch fills resultsDS.
            if (_sType == "cust")
                sblEquipment.FindCustomersEquipment(_sInquiry, _iCallID, _bExcludeThisEquipment, _bExchangableEquipment, _bShowAllEquipment, _bHostOnly, _bLocationRemarks, out resultsDS);
            else if (_sType == "exch")
                sblEquipment.FindExchangeEquipment(_sInquiry, _bHostOnly, _bLocationRemarks, Globals.Environment.AgentID, out resultsDS);
            else if (_sType == "coExch")
                sblEquipment.FindCOExchangeEquipment(_sInquiry, _bHostOnly, _bLocationRemarks, _iCustomerID, _bShowAllEquipment, out resultsDS);
            else
                sblEquipment.Find(_sInquiry, true, true, true, _bHostOnly, _bLocationRemarks, out resultsDS, iMatchType);

            // Reset is called before the columns are added, so each LoadUI call sets up the list
            // from the start.
            lstEquipment.Reset();

            lstEquipment.LimitResults();

            //add all the columns you to display
            lstEquipment.AddColumnInfo("EquipmentNumber", "EQUIPMENT_NUMBER", 150);
            lstEquipment.AddColumnInfo("SerialNumber", "SERIAL", 150);
            lstEquipment.AddColumnInfo("Make", "MAKE", 100);
            lstEquipment.AddColumnInfo("Model", "MODEL", 150);
            lstEquipment.AddColumnInfo("Item", "ITEM", 150);
            lstEquipment.AddColumnInfo("ItemDescription", "ITEM_DESCRIPTION", 200);
            lstEquipment.AddColumnInfo("CustomerNumber", "CUSTOMER_NUMBER", 150);
            lstEquipment.AddColumnInfo("CustomerName", "CUSTOMER_NAME", 350);
            lstEquipment.AddColumnInfo("Address", "CUSTOMER_ADDRESS", 300);
            lstEquipment.AddColumnInfo("Location", "LOCATION_REMARKS", 200);
            lstEquipment.AddColumnInfo("OfficeOpen", "OFFICE_OPEN", 200, WebControls.Controls.ListControlFlags.FLAG_NONE);
            lstEquipment.AddColumnInfo("OfficeClose", "OFFICE_CLOSE", 200, WebControls.Controls.ListControlFlags.FLAG_NONE);
            lstEquipment.AddColumnInfo("Contact", "CONTACT", 150);
            lstEquipment.AddColumnInfo("ContactPhone", "CONTACT_PHONE", 200);
            lstEquipment.AddColumnInfo("PrefFullName", "TECHNICIAN", 200);
            lstEquipment.AddColumnInfo("Remarks", "REMARKS", 400);

            lstEquipment.EmptyMessage = RT.Localization.Strings.THERE_WERE_NO_EQUIPMENT_FOUND_MATCHING_THE_SEARCH_CRITERIA;
            lstEquipment.RowIdent = "EquipmentID";
            lstEquipment.RowIdent = "EquipmentNumber";
            lstEquipment.HyperlinkText = RT.Localization.Strings.CHOOSE;
            lstEquipment.HyperlinkHeader = RT.Localization.Strings.ACTIONS;
            // Rows link to the return URL. URLKey names the {fe} placeholder that Cancel replaces
            // with -1.
            lstEquipment.URL = _sURL;
            lstEquipment.URLKey = "{fe}";
            lstEquipment.HyperlinkWidth = 30;

            lstEquipment.ResultPage = _iResultPage;

            lstEquipment.CellPadding = 2;
            lstEquipment.CellSpacing = 0;
            // With view state off, the rows are not carried across postbacks, so the paging
            // handlers rebuild the list through LoadUI.
            lstEquipment.EnableViewState = false;
            lstEquipment.GridLines = System.Web.UI.WebControls.GridLines.Both;
            lstEquipment.Data = resultsDS;

            //hide the next/prev buttons by default
            bool bShowNextPrev = false;

            // Without a data set, all four paging buttons stay hidden.
            if (lstEquipment.Data != null)
            {
                // Example: page 0 with more pages shows Next enabled and Prev disabled; page 1
                // with no further pages shows Prev enabled and Next disabled.
                bShowNextPrev = ((_iResultPage != 0) || lstEquipment.areMorePages);
                btnNext1.Enabled = lstEquipment.areMorePages;
                btnNext2.Enabled = lstEquipment.areMorePages;
                btnPrev1.Enabled = (_iResultPage != 0);
                btnPrev2.Enabled = (_iResultPage != 0);
            }

            // The top button pair shows only on mobile devices; the bottom pair shows whenever
            // paging is needed.
            btnNext1.Visible = bShowNextPrev && Globals.Environment.PDA.IsMobileDevice;
            btnNext2.Visible = bShowNextPrev;
            btnPrev1.Visible = bShowNextPrev && Globals.Environment.PDA.IsMobileDevice;
            btnPrev2.Visible = bShowNextPrev;
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect(_sURL.Replace("{fe}", "-1"));
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A missing or non-numeric hidden page value throws here and the error is
                // displayed, but LoadUI still runs afterwards.
                _iResultPage++;
            }
            catch (Exception err)
            {
                Globals.Environment.DisplayError(err);
            };

            LoadUI();
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnPrev_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Prev is enabled only above page 0, so this normally stays at zero or more.
                _iResultPage--;
            }
            catch (Exception err)
            {
                Globals.Environment.DisplayError(err);
            };

            LoadUI();
        }
    }
}
