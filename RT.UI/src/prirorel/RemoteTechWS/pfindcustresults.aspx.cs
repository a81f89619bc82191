/*
 * Runs a customer search for the phrase passed in the query string and shows the hits in a paged
 * list, with each row linking back to the caller's return URL. On first load Page_Load stores the
 * query values in hidden page values and sets the result page to 0. Next and Prev postbacks change
 * that page number and call LoadUI again, which reruns the search and rebuilds the list. Hidden
 * values are the only state kept between requests, so acquireHiddenValues must run before any
 * property is touched. Cancel returns to the caller with its {fcu} placeholder replaced by -1.
 */
using System;
using System.Data;
using System.Reflection;

using static DG.DB.SQLSearcher;

using TA.Core;

namespace prirorel.RemoteTechWS
{
    public class pfindcustresults : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnPrev1;
        protected System.Web.UI.WebControls.Button btnNext1;
        protected WebControls.Controls.pListControl lstCustomers;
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
        /// Return URL held in a hidden value and checked by LocalUrl on both write and read, so a
        /// hidden value changed between requests throws when it is next read.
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
        /// Accepts sURL only if, once resolved against the request URL, it uses http or https and
        /// has the request's host and port; otherwise it throws ArgumentException. The string is
        /// returned unchanged, and null is let through.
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
        /// Zero-based page of results shown by the list. int.Parse throws if the hidden value is
        /// absent.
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

            // Must come before every use of the hidden-value properties, here and in the click
            // handlers.
            acquireHiddenValues(new string[] { "_sInquiry", "_sURL", "_iResultPage", "_bReport", "_iCustID" });

            try
            {
                if (!IsPostBack)
                {
                    _sURL = Request.QueryString["s"];
                    // bool.Parse accepts only True or False, in any letter case. A missing or
                    // other r value throws, which skips the remaining assignments and LoadUI, and
                    // the error is shown instead.
                    _bReport = bool.Parse(Request.QueryString["r"]);
                    _sInquiry = Request.QueryString["q"];
                    _iCustID = Convert.ToInt32(Request.QueryString["CustID"]);

                    // Every new search starts on the first page of results.
                    _iResultPage = 0;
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
            // Load the customer results into the page
            DataSet resultsDS;
            DG.DB.SQLSearcher.enPatternMatchType iMatchType = enPatternMatchType.contain;
            prirorel.ServerBLObjects.SBL_Customer sblCustomer = new prirorel.ServerBLObjects.SBL_Customer();
            // The search runs again on every LoadUI call, so each page change reruns the query;
            // the data set is not kept between requests.
            sblCustomer.Find_org(_sInquiry, true, true, _iCustID, out resultsDS, iMatchType);

            // Reset is called before the columns are added, so each LoadUI call sets up the list
            // from the start.
            lstCustomers.Reset();

            lstCustomers.LimitResults();

            //add all the columns you to display
            lstCustomers.AddColumnInfo("CustomerNumber", "CUSTOMER_NUMBER", 150);
            lstCustomers.AddColumnInfo("CustomerName", "CUSTOMER_NAME", 350);
            lstCustomers.AddColumnInfo("Address", "CUSTOMER_ADDRESS", 300);
            lstCustomers.AddColumnInfo("Phone1", "PRIMARY_PHONE", 100);
            lstCustomers.AddColumnInfo("Phone2", "SECOND_PHONE", 100);
            lstCustomers.AddColumnInfo("Email", "EMAIL", 200);
            lstCustomers.AddColumnInfo("Website", "WEBSITE", 200);
            lstCustomers.AddColumnInfo("Prospect", "PROSPECT", 50);
            lstCustomers.AddColumnInfo("Hold", "ON_HOLD", 50);
            lstCustomers.AddColumnInfo("OnHoldCode", "ON_HOLD_CODE", 100);
            lstCustomers.AddColumnInfo("Term", "TERMS", 100);
            lstCustomers.AddColumnInfo("Territory", "TERRITORY", 100);
            lstCustomers.AddColumnInfo("PrefFullName", "TECHNICIAN", 100);
            lstCustomers.AddColumnInfo("Remarks", "REMARKS", 400);

            lstCustomers.EmptyMessage = RT.Localization.Strings.THERE_WERE_NO_CUSTOMERS_FOUND_MATCHING_THE_SEARCH_CRITERIA;
            lstCustomers.RowIdent = "CustomerID";
            lstCustomers.RowIdent = "CustomerNumber";
            lstCustomers.HyperlinkText = RT.Localization.Strings.CHOOSE;
            lstCustomers.HyperlinkHeader = RT.Localization.Strings.ACTIONS;
            // Rows link to the return URL. URLKey names the same {fcu} placeholder that Cancel
            // replaces with -1.
            lstCustomers.URL = _sURL;
            lstCustomers.URLKey = "{fcu}";
            lstCustomers.HyperlinkWidth = 30;

            // The stored page number tells the list which page of resultsDS to show.
            lstCustomers.ResultPage = _iResultPage;

            lstCustomers.CellPadding = 2;
            lstCustomers.CellSpacing = 0;
            // With view state off, the list does not carry its rows across postbacks, so each
            // paging handler has to call LoadUI to rebuild it.
            lstCustomers.EnableViewState = false;
            lstCustomers.GridLines = System.Web.UI.WebControls.GridLines.Both;
            lstCustomers.Data = resultsDS;

            //hide the next/prev buttons by default
            bool bShowNextPrev = false;

            // When there is no data set, bShowNextPrev stays false and all four paging buttons are
            // hidden below.
            if (lstCustomers.Data != null)
            {
                // Paging is shown when the list is past the first page or more pages follow.
                // Example: page 0 with more pages shows Next enabled and Prev disabled; page 2
                // with no further pages shows Prev enabled and Next disabled.
                bShowNextPrev = ((_iResultPage != 0) || lstCustomers.areMorePages);
                btnNext1.Enabled = lstCustomers.areMorePages;
                btnNext2.Enabled = lstCustomers.areMorePages;
                btnPrev1.Enabled = (_iResultPage != 0);
                btnPrev2.Enabled = (_iResultPage != 0);
            }

            // The top pair of buttons appears only on mobile devices, while the bottom pair
            // appears whenever paging is needed.
            btnNext1.Visible = bShowNextPrev && Globals.Environment.PDA.IsMobileDevice;
            btnNext2.Visible = bShowNextPrev;
            btnPrev1.Visible = bShowNextPrev && Globals.Environment.PDA.IsMobileDevice;
            btnPrev2.Visible = bShowNextPrev;
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect(_sURL.Replace("{fcu}", "-1"));
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The increment reads and writes the hidden value. If that value is missing or not
                // numeric it throws here and the error is displayed, but LoadUI still runs after
                // the catch.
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
                // Prev is enabled only when the page is above 0, so the page normally cannot drop
                // below zero through this button.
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
