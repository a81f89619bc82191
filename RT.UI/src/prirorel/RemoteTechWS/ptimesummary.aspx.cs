namespace prirorel.RemoteTechWS
{
    using System;
    using System.Reflection;
    using Globals;
    using Environment = Globals.Environment;
    using Localization = RT.Localization;

    public partial class ptimesummary : DGPDAPage
    {
        #region Localization

        /// <summary>
        /// Button1 is the create-pay-period button; it is labelled from the "CREATE" string.
        /// </summary>
        private void LocalizeControls()
        {
            LocalizeControl(Button1, "CREATE");
            LocalizeControl(btnCancel, "TOOLS");
        }

        #endregion Localization

        #region Hidden Variable Readers / Writers

        // 0 Based Number Of Result Page User Is On During Historical Mode.

        private int _iResultPage
        {
            // Description:  iResultPage Property Getter
            // Returns:      Integer Containing Information
            // Parameters:   None

            get
            {
                // Throws if the hidden value is missing or not a number; Page_Load sets it to 0 on
                // first load.
                return int.Parse(getPageHiddenValue("_iResultPage"));
            }

            // Description:  iResultPage Property Setter
            // Returns:      Nothing
            // Parameters:   Integer To Assign To iResultPage

            set
            {
                setPageHiddenValue("_iResultPage", value.ToString());
            }
        }

        #endregion Hidden Variable Readers / Writers

        #region Event Handlers

        // Description:  Main Entry Point Of Page
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();

            // Hidden values must be read back before any property getter is used on a postback.
            acquireHiddenValues(new string[] { "_iResultPage" });

            try
            {
                if (IsPostBack == false)
                {
                    _iResultPage = 0;

                    LoadUI();
                }
            }
            catch (Exception x)
            {
                Environment.DisplayError(x);
            }
        }

        #endregion Event Handlers

        #region User Interface Rendering

        // Description:  Puts Up UI Elements
        // Returns:      Nothing
        // Parameters:   None

        private void LoadUI()
        {
            lstTimeCards.Reset();
            lstTimeCards.EmptyMessage = Localization.Strings.THERE_WERE_NO_TIME_CARDS_FOUND_MATCHING_THE_SEARCH_CRITERIA;
            lstTimeCards.RowIdent = "TimeCardID";
            // Each row links to its card, with "{0}" replaced by the TimeCardID row value.
            lstTimeCards.URL = "ptimecardsummary.aspx?tcid={0}";
            lstTimeCards.HyperlinkText = Localization.Strings.EDIT;
            lstTimeCards.HyperlinkHeader = Localization.Strings.ACTIONS;
            lstTimeCards.AddColumnInfo("Description", "DESCRIPTION", 200);
            lstTimeCards.AddColumnInfo("Status", "STATUS", 80);

            // Status is stored as a resource key and shown in the user's language; an unknown key
            // gives null text.
            lstTimeCards.AddDynamicColumn("Status",
                x => new WebControls.Controls.pListControl.ColumnInfo()
                {
                    Text = Localization.Strings.ResourceManager.GetString(
                   x["Status"].ToString())
                });

            // Only the current technician's time cards are listed.
            var timeCards = prirorel.ServerBLObjects.SBL_TimeCard.LoadTechTimeCards(Globals.Environment.AgentID);

            lstTimeCards.Data = timeCards;
        }

        #endregion User Interface Rendering

        #region ASP Event Handlers

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            Environment.Redirect("pcreatepayperiod.aspx");
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Environment.Redirect("ptools.aspx");
        }

        #endregion ASP Event Handlers
    }
}
