/*
 * Shows a paged list of calls that match search criteria passed in the query string, and links
 * each row to that call's details. On the first request Page_Load copies the criteria into page
 * hidden values and sets the result page to zero. LoadUI then configures the list, runs the search
 * with the stored criteria and sets up the paging buttons. The next and previous handlers change
 * the stored page number and call LoadUI again, so every paging postback repeats the search with
 * the criteria saved on the first request.
 */
namespace prirorel.RemoteTechWS
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Globalization;

    using RemoteTechObj;
    using ServerBLObjects;
    using WebControls.Controls;
    using static Globals.Constants;
    using Globals;

    public partial class pfindcallresults : DGPDAPage
    {
        /// <summary>
        /// Both the top and bottom paging pairs use the same resource keys, so each pair shows the
        /// same labels.
        /// </summary>
        protected void LocalizeControls()
        {
            this.LocalizeControl(this.btnSearch, "CALL_SEARCH");
            this.LocalizeControl(this.btnPrev1, "PREVIOUS");
            this.LocalizeControl(this.btnNext1, "NEXT");
            this.LocalizeControl(this.btnPrev2, "PREVIOUS");
            this.LocalizeControl(this.btnNext2, "NEXT");
        }

        /// <summary>
        /// Dates pass through hidden values as invariant-culture strings, so writing and reading
        /// them does not depend on the server culture. The getter throws if the stored text is not
        /// a date.
        /// </summary>
        private DateTime _sStartDate { get { return DateTime.Parse(getPageHiddenValue("_sStartDate"), CultureInfo.InvariantCulture); }
            set { setPageHiddenValue("_sStartDate", value.ToString(CultureInfo.InvariantCulture)); } }
        private DateTime _sEndDate { get { return DateTime.Parse(getPageHiddenValue("_sEndDate"), CultureInfo.InvariantCulture); 
        } set { setPageHiddenValue("_sEndDate", value.ToString(CultureInfo.InvariantCulture)); } }
        private string _sTechnician { get { return getPageHiddenValue("_sTechnician"); } set { setPageHiddenValue("_sTechnician", value); } }
        private string _sTerritory { get { return getPageHiddenValue("_sTerritory"); } set { setPageHiddenValue("_sTerritory", value); } }
        private string _sStatus { get { return getPageHiddenValue("_sStatus"); } set { setPageHiddenValue("_sStatus", value); } }
        private string _sLocation { get { return getPageHiddenValue("_sLocation"); } set { setPageHiddenValue("_sLocation", value); } }
        private string _sServiceableEntity { get { return getPageHiddenValue("_sServiceableEntity"); } set { setPageHiddenValue("_sServiceableEntity", value); } }
        /// <summary>
        /// This is the zero-based index of the result page being shown. The getter uses
        /// Int32.Parse, so the value must have been set earlier in this page's life.
        /// </summary>
        private int _iResultPage { get { return 
                Int32.Parse(getPageHiddenValue("_iResultPage")); } set { setPageHiddenValue("_iResultPage", value.ToString()); } }

        #region " Form Events "
        /// <summary>
        /// Sets up the form when it is loaded.
        /// </summary>
        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            LocalizeControls();

            // This lists every hidden value the properties above use. It runs before any of them
            // is read or set in this request.
            acquireHiddenValues(new string[] { "_sStartDate", "_sEndDate", "_sTechnician", "_sTerritory", "_sStatus", "_sLocation", "_sServiceableEntity", "_iResultPage" });
            try
            {
                // Criteria are read from the query string only on the first request; postbacks
                // rely on the hidden values set here. A missing or malformed sdq or edq makes
                // DateTime.Parse throw, and the catch below reports the error instead of showing
                // results.
                if (!IsPostBack)
                {
                    this._sStartDate = System.DateTime.Parse(Request.QueryString["sdq"], CultureInfo.InvariantCulture);
                    this._sEndDate = System.DateTime.Parse(Request.QueryString["edq"], CultureInfo.InvariantCulture);
                    this._sTechnician = Request.QueryString["tq"];
                    this._sTerritory = Request.QueryString["tr"];
                    this._sStatus = Request.QueryString["sq"];
                    this._sLocation = Request.QueryString["loc"];
                    this._sServiceableEntity = Request.QueryString["se"];
                    _iResultPage = 0;
                    LoadUI();
                }
            }
            catch (Exception er)
            {
                Globals.Environment.DisplayError(er);
            }
        }
        
        /// <summary>
        /// Loads the UI.
        /// </summary>
        private void LoadUI()
        { 
            // LoadUI runs once on the first request and again on every paging click, so the list
            // is reset and configured again each time.
            lstCalls.Reset();
            lstCalls.LimitResults();
            lstCalls.EmptyMessage = RT.Localization.Strings.THERE_ARE_CURRENTLY_NO_CALLS_SHOWN;
            lstCalls.RowIdent = "CallID";

            // Color columns and the configured call-list color overrides are used only when the
            // custom list feature's UseColors option is "1".
            if (Globals.Configuration.GetOption(Constants.RTFeatures.UseCustomListConfig, "UseColors") == "1")
            {
                lstCalls.ShowColorColumns = true;
                lstCalls.FormatOverrides = Globals.Configuration.CallListColorOverrides;
            }
            // These three result columns are kept out of the displayed list.
            lstCalls.AddExcludedColumn("StatusOrder");
            lstCalls.AddExcludedColumn("DateSort");
            lstCalls.AddExcludedColumn("PriorityRank");

            // The list layout file defaults to custom.xml. The Filename option replaces it only
            // when the feature's Enabled option is "1". An empty or missing Filename falls back to
            // the default, so Enabled "1" with Filename "" still gives ~/config/lists/custom.xml.
            string tCustomFile = "custom.xml";
            if (Globals.Configuration.GetOption(Constants.RTFeatures.UseCustomListConfig, "Enabled") == "1")
            {
                tCustomFile = Globals.Configuration.GetOption(RTFeatures.UseCustomListConfig, "Filename");

                if (string.IsNullOrEmpty(tCustomFile))
                {
                    tCustomFile = "custom.xml";
                }
            }
            String tPath = Server.MapPath("~/config/lists/" + tCustomFile);
            // ConfigureXML looks up this page and list by name in the layout file. If it returns
            // false, the ten fixed columns below are used instead; each has a header resource key
            // and a width.
            if (!lstCalls.ConfigureXML("pfindcallresults.aspx", "lstCalls", tPath))
            {
                lstCalls.AddColumnInfo("CallNumber", "CALL_NUMBER", 100);
                lstCalls.AddColumnInfo("CustomerNumber", "CUSTOMER_NUMBER", 200);
                lstCalls.AddColumnInfo("CustomerName", "CUSTOMER_NAME", 250);
                lstCalls.AddColumnInfo("Status", "STATUS", 150);
                lstCalls.AddColumnInfo("PrefFullName", "TECHNICIAN", 150);
                lstCalls.AddColumnInfo("EquipmentItem", "EQUIPMENT", 150);
                lstCalls.AddColumnInfo("SerialNumber", "SERIAL", 150);
                lstCalls.AddColumnInfo("MakeModel", "MAKE_MODEL", 150);
                lstCalls.AddColumnInfo("Description", "DESCRIPTION", 550);
                lstCalls.AddColumnInfo("Notes", "NOTES", 550);
            }
            lstCalls.HyperlinkText = RT.Localization.Strings.VIEW;
            lstCalls.HyperlinkHeader = RT.Localization.Strings.ACTIONS;
            lstCalls.URL = "../calldetails/#/{0}?search=true";
            lstCalls.HyperlinkWidth = 30;

            // The stored page index chooses which page of results the list shows. areMorePages is
            // read only after Data is assigned below.
            lstCalls.ResultPage = this._iResultPage;
            lstCalls.CellPadding = 2;
            lstCalls.CellSpacing = 0;
            lstCalls.EnableViewState = false;
            lstCalls.GridLines = GridLines.Both;

            System.Data.DataSet tCalls;
            // The search runs on every LoadUI call with all seven stored criteria. Only the first
            // table of the returned DataSet is bound to the list.
            new SBL_Call().LoadCallsByFilter(this._sStartDate, this._sEndDate, _sTechnician, _sTerritory, _sStatus, _sLocation, _sServiceableEntity, out tCalls);
            lstCalls.Data = tCalls.Tables[0];

            // configure next and previous buttons; enable them based on page of results
            bool bAreButtonsVisible = ((this._iResultPage != 0) || (lstCalls.areMorePages));
            btnNext1.Enabled = lstCalls.areMorePages;
            btnNext2.Enabled = lstCalls.areMorePages;
            btnPrev1.Enabled = (this._iResultPage != 0);
            btnPrev2.Enabled = (this._iResultPage != 0);
            btnNext1.Visible = bAreButtonsVisible && Globals.Environment.PDA.IsMobileDevice;
            btnNext2.Visible = bAreButtonsVisible;
            btnPrev1.Visible = bAreButtonsVisible && Globals.Environment.PDA.IsMobileDevice;
            btnPrev2.Visible = bAreButtonsVisible;
        }

        #endregion 
        
        #region " Button Actions "

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The handler moves the stored page forward, and LoadUI then repeats the search
                // and shows that page.
                _iResultPage += 1;
            }
            catch (Exception er)
            {
                Globals.Environment.DisplayError(er);
            }
            LoadUI();
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnPrev_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Previous is disabled on page 0, so the buttons do not offer a way to go below
                // the first page.
                _iResultPage -= 1;
            }
            catch (Exception er)
            {
                Globals.Environment.DisplayError(er);
            }
            LoadUI();
        }

        /// <summary>
        /// Redirects back to the call search.
        /// </summary>
        protected void btnSearch_OnClick(object sender, System.EventArgs e)
        {
            // The search view is opened without the current criteria in the address.
            Globals.Environment.Redirect("../calldetails/#/callsearch");
        }

        #endregion
    }
}
