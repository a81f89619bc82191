/*
 * Shows one pay-period day of a time card, with its date, hour totals, notes and list of time
 * entries, plus a quick-add form and buttons to move between pages. The day and time card IDs come
 * from the query string on the first request and are kept in page hidden values for postbacks
 * through the _iDayID and _iTimeCardID properties. LoadUI re-reads the day and time card from
 * SBL_TimeCard and rebuilds the labels and list, both on first load and after a quick add or a
 * failed navigation. Quick add builds a TimeEntry from the two time pickers and the activity
 * dropdown, adds it to the day and saves the whole day. Errors go to
 * Globals.Environment.DisplayError instead of propagating.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace prirorel.RemoteTechWS
{
    public class ptimecardday : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblPayPeriodLabel;
        protected System.Web.UI.WebControls.Label lblPayPeriod;
        protected System.Web.UI.WebControls.Label lblDateLabel;
        protected System.Web.UI.WebControls.Label lblDate;
        protected System.Web.UI.WebControls.Label lblBusinessHoursLabel;
        protected System.Web.UI.WebControls.Label lblBusinessHours;
        protected System.Web.UI.WebControls.Label lblPaidLabel;
        protected System.Web.UI.WebControls.Label lblPaid;
        protected System.Web.UI.WebControls.Label lblUnpaidLabel;
        protected System.Web.UI.WebControls.Label lblUnpaid;
        protected System.Web.UI.WebControls.Label lblTotalHoursLabel;
        protected System.Web.UI.WebControls.Label lblTotalHours;
        protected System.Web.UI.WebControls.Label lblNotesLabel;
        protected System.Web.UI.WebControls.Label lblNotes;
        protected System.Web.UI.WebControls.Button btnPrev;
        protected System.Web.UI.WebControls.Button btnNext;
        protected WebControls.Controls.pListControl lstTimeList;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected WebControls.Controls.ThreePartTimePicker tpStart;
        protected WebControls.Controls.ThreePartTimePicker tpEnd;
        protected System.Web.UI.WebControls.DropDownList ddlActivityCode;
        protected System.Web.UI.WebControls.Button btnQuickAdd;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.CustomValidator EndTimeCompareValidator;
        protected System.Web.UI.WebControls.RequiredFieldValidator ActivityCodeValidator;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected WebControls.Controls.pTitlebar PTitlebar1;

        /// <summary>
        /// Sets static captions from resource keys on every request, postbacks included; the cancel
        /// button gets the TIME_CARD caption because it returns to the time card summary.
        /// </summary>
        private void LocalizeControls()
        {
            LocalizeControl(lblPayPeriodLabel, "PAY_PERIOD");
            LocalizeControl(lblDateLabel, "DATE");
            LocalizeControl(lblBusinessHoursLabel, "SERVICE_HOURS");
            LocalizeControl(lblPaidLabel, "PAID_HOURS");
            LocalizeControl(lblUnpaidLabel, "UNPAID_HOURS");
            LocalizeControl(lblTotalHoursLabel, "TOTAL_HOURS");
            LocalizeControl(lblNotesLabel, "NOTES");
            LocalizeControl(btnPrev, "PREVIOUS");
            LocalizeControl(btnNext, "NEXT");
            LocalizeControl(btnQuickAdd, "QUICK_ADD");
            btnQuickAdd.ToolTip = RT.Localization.Strings.QUICK_ADD_AN_ENTRY;
            LocalizeControl(btnAdd, "ADD");
            LocalizeControl(btnCancel, "TIME_CARD");
            LocalizeControl(this.Label3, "START");
            LocalizeControl(this.Label1, "END");
            LocalizeControl(this.Label2, "ACTIVITY");
        }

        /// <summary>
        /// Backed by a page hidden value stored as text, so it survives postbacks; the getter uses
        /// int.Parse and throws if the stored text is not an integer, so it must be set (first
        /// request) or acquired (postback) before it is read.
        /// </summary>
        private int _iDayID
        {
            get { return int.Parse(getPageHiddenValue("_iDayID")); }
            set { setPageHiddenValue("_iDayID", value.ToString()); }
        }

        private int _iTimeCardID
        {
            get { return int.Parse(getPageHiddenValue("_iTimeCardID")); }
            set { setPageHiddenValue("_iTimeCardID", value.ToString()); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();

            // Must run before any read of _iDayID or _iTimeCardID, and sits outside the try so it
            // runs even when the query string is bad.
            acquireHiddenValues(new String[] { "_iDayID", "_iTimeCardID" });

            try
            {
                if (!Page.IsPostBack)
                {
                    // On the first request only; a missing or non-numeric dayid or tcid throws,
                    // DisplayError reports it and LoadUI is skipped, leaving the page empty.
                    this._iDayID = int.Parse(Request.QueryString["dayid"]);
                    this._iTimeCardID = int.Parse(Request.QueryString["tcid"]);

                    LoadUI();
                }
            }
            catch(Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        private void LoadUI()
        {
            ServerBLObjects.PayPeriodDay day = ServerBLObjects.SBL_TimeCard.LoadPayPeriodDay(this._iDayID);
            ServerBLObjects.NewTimeCard tc = ServerBLObjects.SBL_TimeCard.LoadTimeCard(this._iTimeCardID);

            LocalizeControl(lblPayPeriod, tc.Description);
            // The star marks the activity field as required, matching ActivityCodeValidator.
            Label2.Text += "*";

            if(day.IsWorkDay)
            {
                LocalizeControl(lblDate, day.DateString);
            }
            else
            {
                LocalizeControl(lblDate, day.DateString + " (" + RT.Localization.Strings.THIS_DAY_IS_NOT_A_WORK_DAY + ")");
            }

            LocalizeControl(lblBusinessHours, day.BusinessHoursString);
            LocalizeControl(lblPaid, Globals.Environment.Format.Double(day.PaidHours, 2));
            LocalizeControl(lblUnpaid, Globals.Environment.Format.Double(day.UnpaidHours, 2));
            LocalizeControl(lblTotalHours, Globals.Environment.Format.Double(day.TotalHours, 2));
            LocalizeControl(lblNotes, day.Notes);

            // A neighbour ID of 0 means there is no such day, so on the first day of the period
            // Prev is disabled and on the last day Next is.
            btnPrev.Enabled = day.PrevDayID != 0;
            btnNext.Enabled = day.NextDayID != 0;

            lstTimeList.Reset();

            lstTimeList.RowIdent = "TempEntryID";
            lstTimeList.EmptyMessage = RT.Localization.Strings.NO_TIME_ENTRY_AVAILABLE;
            // The {0} placeholder is filled per row with the column named by RowIdent, e.g.
            // TempEntryID 42 gives entryid=42 with the current day and time card IDs.
            lstTimeList.URL = "ptimecarddayentry.aspx?entryid={0}&dayid=" + _iDayID.ToString() + "&tcid=" + _iTimeCardID.ToString();
            // Rows whose TempEntryID equals "0" get no Edit link.
            lstTimeList.HyperlinkSuppressionConditionalCheckString = "0";
            lstTimeList.HyperlinkSuppressionConditionalCheckType = WebControls.Controls.pListControl.ConditionalCheckType.Equal;
            lstTimeList.HyperlinkSuppressionConditionalRowIdent = "TempEntryID";
            lstTimeList.HyperlinkHeader = RT.Localization.Strings.ACTIONS;
            lstTimeList.HyperlinkText = RT.Localization.Strings.EDIT;

            lstTimeList.AddColumnInfo("TimeInString", "TIME_IN", 80);
            lstTimeList.AddColumnInfo("TimeOutString", "TIME_OUT", 80);
            lstTimeList.AddColumnInfo("Hours", "HOURS", 40, WebControls.Controls.ListControlFlags.FLAG_ALIGN_RIGHT | WebControls.Controls.ListControlFlags.FLAG_DECIMAL_FORMAT, 2);
            lstTimeList.AddColumnInfo("Mileage", "MILEAGE", 40, WebControls.Controls.ListControlFlags.FLAG_ALIGN_RIGHT | WebControls.Controls.ListControlFlags.FLAG_DECIMAL_FORMAT, 1);
            lstTimeList.AddColumnInfo("Source", "SOURCE", 80);
            lstTimeList.AddColumnInfo("ActivityCodeDescription", "ACTIVITY", 150);
            lstTimeList.AddColumnInfo("Description", "DESCRIPTION", 200);

            // Replaces the raw Source value with the resource string that uses that value as its
            // key.
            lstTimeList.AddDynamicColumn("Source", x => new WebControls.Controls.pListControl.ColumnInfo
            {
                Text = RT.Localization.Strings.ResourceManager.GetString(x["Source"].ToString()),
            });

            // Conflict wins over gap: a row flagged both ways gets pAlert; a row with neither gets
            // no extra style.
            lstTimeList.AddRowStyleProvider(x => 
                (bool)x["IsConflict"] ? "pAlert" : ((bool)x["IsGap"] ? "pNotice" : ""));

            lstTimeList.Data = day.GetEntries();

            // LoadUI also runs from postback handlers, where this is false, so after a quick add
            // the pickers and the selected activity keep what the user entered.
            if (!Page.IsPostBack)
            {
                // Both pickers default to the current UI time, so start equals end, which
                // ServerValidateDates accepts.
                tpStart.Time = Globals.Environment.Format.ToUITime(DateTime.Now).TimeOfDay;
                tpEnd.Time = Globals.Environment.Format.ToUITime(DateTime.Now).TimeOfDay;
                LoadActivityCodes();
            }

            ActivityCodeValidator.ErrorMessage = RT.Localization.Strings.ACTIVITY_CODE_IS_REQUIRED;
            EndTimeCompareValidator.ErrorMessage = RT.Localization.Strings.START_TIME_CANNOT_BE_LATER_THAN_END_TIME;
        }

        /// <summary>
        /// The first item is a blank entry with value "0", which btnQuickAdd_Click rejects as a
        /// missing code. Codes that require a customer, description or sales rep are left out,
        /// because quick add sets only the times and the code.
        /// </summary>
        private void LoadActivityCodes()
        {
            ArrayList alActivityCodes;
            ServerBLObjects.SBL_TimeCard sblTimeCard = new ServerBLObjects.SBL_TimeCard();
            sblTimeCard.LoadActivityCodes(out alActivityCodes, false, true);

            this.ddlActivityCode.Items.Clear();
            this.ddlActivityCode.Items.Add(new System.Web.UI.WebControls.ListItem("", "0"));

            foreach (ServerBLObjects.ActivityCode activityCode in alActivityCodes)
            {
                if (activityCode.RequireCustomer == false && activityCode.RequireDescription == false && activityCode.RequireSalesRep == false)
                {
                    System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(activityCode.Code + " - " + activityCode.Description, activityCode.ActivityCodeID.ToString());
                    this.ddlActivityCode.Items.Add(item);
                }
            }
        }

        protected void btnQuickAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // If a validator fails, nothing is saved, but LoadUI below still redraws the page.
                if (Page.IsValid)
                {
                    ServerBLObjects.PayPeriodDay day = ServerBLObjects.SBL_TimeCard.LoadPayPeriodDay(this._iDayID);
                    ServerBLObjects.TimeEntry te = new ServerBLObjects.TimeEntry();

                    te.Day = day.Day;
                    te.TimeCardID = this._iTimeCardID;

                    // Picker time is added to the day's midnight, then converted from UI time;
                    // e.g. a day at 00:00 plus 08:30 gives 08:30 on that date before conversion.
                    // Both ends use the same date, so an entry cannot span midnight.
                    te.TimeIn = te.Day.Date.Add(this.tpStart.Time);
                    te.TimeIn = Globals.Environment.Format.FromUITime(te.TimeIn);

                    te.TimeOut = te.Day.Date.Add(this.tpEnd.Time);
                    te.TimeOut = Globals.Environment.Format.FromUITime(te.TimeOut);

                    te.ActivityCodeID = int.Parse(this.ddlActivityCode.SelectedItem.Value);

                    // Repeats the validator checks on the converted times; equal start and end are
                    // allowed, as in ServerValidateDates.
                    if (te.TimeIn > te.TimeOut)
                    {
                        throw new ApplicationException(RT.Localization.Strings.START_TIME_CANNOT_BE_LATER_THAN_END_TIME);
                    }

                    if (te.ActivityCodeID == 0)
                    {
                        throw new ApplicationException(RT.Localization.Strings.ACTIVITY_CODE_IS_REQUIRED);
                    }

                    // The entry is added to the freshly loaded day, and the whole day is saved,
                    // not just the new entry.
                    day.AddEntry(te);

                    ServerBLObjects.SBL_TimeCard.SavePayPeriodDay(day);
                }
            }
            catch(Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }

            // Runs on both success and failure so the list and totals show the day as currently
            // stored.
            LoadUI();
        }

        /// <summary>
        /// Compares the raw picker values before any UI-time conversion; start equal to end is
        /// valid.
        /// </summary>
        protected void ServerValidateDates(object source, ServerValidateEventArgs args)
        {
            args.IsValid = this.tpStart.Time <= this.tpEnd.Time;
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // entryid=0 opens the entry page for a new entry on this day.
            Globals.Environment.Redirect("ptimecarddayentry.aspx?entryid=0&dayid=" + _iDayID.ToString() + "&tcid=" + _iTimeCardID.ToString());
        }

        protected void btnPrev_Click(object sender, EventArgs e)
        {
            try
            {
                // Reloads the day instead of trusting the button's enabled state; with no previous
                // day the thrown message is shown through DisplayError and the page is redrawn.
                ServerBLObjects.PayPeriodDay day = ServerBLObjects.SBL_TimeCard.LoadPayPeriodDay(this._iDayID);
                if (day.PrevDayID != 0)
                {
                    Globals.Environment.Redirect("ptimecardday.aspx?dayid=" + day.PrevDayID + "&tcid=" + _iTimeCardID.ToString());
                }
                else
                {
                    throw new ApplicationException(RT.Localization.Strings.YOU_ARE_ALREADY_ON_THE_FIRST_DAY_OF_THE_PAY);
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
                LoadUI();
            }
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // Same flow as btnPrev_Click, using NextDayID and the last-day message.
                ServerBLObjects.PayPeriodDay day = ServerBLObjects.SBL_TimeCard.LoadPayPeriodDay(this._iDayID);
                if (day.NextDayID != 0)
                {
                    Globals.Environment.Redirect("ptimecardday.aspx?dayid=" + day.NextDayID + "&tcid=" + _iTimeCardID.ToString());
                }
                else
                {
                    throw new ApplicationException(RT.Localization.Strings.YOU_ARE_ALREADY_ON_THE_LAST_DAY_OF_THE_PAY);
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
                LoadUI();
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Returns to the summary of the same time card; the day ID is not passed on.
            Globals.Environment.Redirect("ptimecardsummary.aspx?tcid=" + this._iTimeCardID);
        }
    }
}
