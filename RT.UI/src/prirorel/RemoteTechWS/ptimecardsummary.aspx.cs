/*
 * Shows one timecard's pay period dates, its status and a list of its days with paid, unpaid and
 * total hours. Each day links to the day page, and the technician can submit the card from here.
 * The timecard ID is read from tcid on the first request and kept as a hidden value. LoadUI
 * rebuilds the whole display on every request, postbacks included. Submit is hidden unless the
 * status is OPEN, and disabled while any day has gaps or conflicts.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebControls.Controls;
using DG.DB;

using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;
using RT.Localization;

namespace prirorel.RemoteTechWS
{
    public class ptimecardsummary : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        
        protected System.Web.UI.WebControls.Label       lblFromLabel;
        protected System.Web.UI.WebControls.Label       lblFromDate;
        protected System.Web.UI.WebControls.Label       lblToLabel;
        protected System.Web.UI.WebControls.Label       lblToDate;

        protected System.Web.UI.WebControls.Label       lblStatusLabel;
        protected System.Web.UI.WebControls.Label       lblStatus;

        protected pListControl                          lstTimecardSummary;

        protected System.Web.UI.WebControls.Button      btnCancel;
        protected System.Web.UI.WebControls.Button      btnSubmit;

        protected pTitlebar PTitlebar1;

        private void LocalizeControls()
        {
            LocalizeControl(lblFromLabel, "FROM");
            LocalizeControl(lblToLabel, "TO");
            LocalizeControl(lblStatusLabel, "STATUS");
            LocalizeControl(btnCancel, "PAY_PERIODS");
            LocalizeControl(btnSubmit, "SUBMIT");
        }

        #region Hidden Value Properties

        private int _iTimeCardID
        {
            get
            {
                // The getter parses the stored string, which Page_Load stores on the first
                // request.
                return int.Parse(getPageHiddenValue("_iTimeCardID"));
            }
            set
            {
                setPageHiddenValue("_iTimeCardID", value.ToString());
            }
        }
        #endregion Hidden Value Properties

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
			LocalizeControls();
		
            acquireHiddenValues(new string[] {"_iTimeCardID"});
            try
            {
                //Get the info from the Querystring
                if (IsPostBack == false)
                {
                    // A missing or non-numeric tcid throws, and the catch shows the error instead
                    // of the list.
                    _iTimeCardID = int.Parse(Request.QueryString["tcid"]);
                }

                //Build the UI
                LoadUI();
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        /// <summary>
        /// Load the UI Object
        /// </summary>
        private void LoadUI()
        {
            NewTimeCard thisCard = SBL_TimeCard.LoadTimeCard(_iTimeCardID);

            // EnsureTimecardDays runs before GetDays, so the list reads whatever days it prepares.
            SBL_TimeCard.EnsureTimecardDays(thisCard);

            // Dates show an abbreviated month, a two-digit day and a four-digit year in the user's
            // culture.
            lblFromDate.Text = thisCard.PayFromDate.ToString("MMM dd yyyy", Globals.Environment.UserCulture);
            lblToDate.Text = thisCard.PayToDate.ToString("MMM dd yyyy", Globals.Environment.UserCulture);
            // The status string is used as a resource key, so its label shows that resource's
            // text.
            lblStatus.Text = Strings.ResourceManager.GetString(thisCard.Status);

            //Load the summary list
            lstTimecardSummary.Reset();
            // Rows are identified by DayID. The URL keeps {0} open and fixes tcid, so each DATE
            // hyperlink points at the day page for this card.
            lstTimecardSummary.RowIdent = "DayID";
            lstTimecardSummary.EmptyMessage = Strings.THERE_ARE_NONE_AVAILABLE;
            lstTimecardSummary.URL = "ptimecardday.aspx?dayid={0}&tcid=" + _iTimeCardID;

            lstTimecardSummary.AddColumnInfo("DayString", "DATE", 80, ListControlFlags.FLAG_HYPERLINK_FIELD);
            lstTimecardSummary.AddColumnInfo("Description", "DESCRIPTION", 80);
            lstTimecardSummary.AddColumnInfo("BusinessHoursString", "SERVICE_HOURS", 100);
            // The hour columns are right-aligned with two decimals.
            lstTimecardSummary.AddColumnInfo("PaidHours", "PAID", 60, ListControlFlags.FLAG_ALIGN_RIGHT | ListControlFlags.FLAG_DECIMAL_FORMAT, 2);
            lstTimecardSummary.AddColumnInfo("UnpaidHours", "UNPAID", 60, ListControlFlags.FLAG_ALIGN_RIGHT | ListControlFlags.FLAG_DECIMAL_FORMAT, 2);
            lstTimecardSummary.AddColumnInfo("TotalHours", "TOTAL", 60, ListControlFlags.FLAG_ALIGN_RIGHT | ListControlFlags.FLAG_DECIMAL_FORMAT, 2);
            lstTimecardSummary.AddColumnInfo("Notes", "NOTES", 150);

            lstTimecardSummary.Data = thisCard.GetDays();

            // Only an exact status of OPEN keeps Submit visible.
            if (thisCard.Status != "OPEN")
            {
                btnSubmit.Visible = false;
            }
            else
            {
                System.Collections.Generic.List<PayPeriodDay> days = thisCard.GetDays();
                //Don't allow the timecard to be submitted if it contains gaps or conflicts
                foreach (PayPeriodDay thisDay in days)
                {
                    // A single day with any gap or conflict disables Submit. The loop keeps going,
                    // but the button stays disabled.
                    if (thisDay.Gaps != 0 || thisDay.Conflicts != 0)
                    {
                        btnSubmit.Enabled = false;
                    }
                }
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            try
            {
                SBL_TimeCard thisTimeCard = new SBL_TimeCard();
                // After a successful submit, the message leads to ptimesummary.aspx. A failure
                // keeps the user on this page with the error shown.
                thisTimeCard.SubmitTimeCard(_iTimeCardID);
                Globals.Environment.MsgBox(Strings.THE_TIMECARD_HAS_BEEN_SUBMITTED, "ptimesummary.aspx");
            }
            catch(Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // This button is labelled with the PAY_PERIODS text and goes back to the pay period
            // list without changing anything.
            Globals.Environment.Redirect("ptimesummary.aspx");
        }

    }
}
