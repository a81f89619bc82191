/*
 * Before a call is dispatched, shows the technician the first time card gap on the dispatch date
 * and lets them fill it with an activity code. The gap's ids and times are kept in hidden page
 * fields, so they survive postbacks. Filling a gap saves a time entry and reloads the page while
 * more gaps remain. When none remain, the call is dispatched and the page goes to call details,
 * opening the odometer popup first if that option is on. Skip dispatches without filling, and it
 * is shown only when configured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DG.DB.Utils;
using Globals;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using RT.Localization;


namespace prirorel.RemoteTechWS
{
    public partial class pshowgaps : DGPDAPage_Call
    {
        private void LocalizeControls()
        {
            LocalizeControl(btnEdit, "DETAILED_EDIT");
            LocalizeControl(lblDate, "DATE");
            lblDateValue.Text = "";
            LocalizeControl(lblGapStart, "GAP_START");
            LocalizeControl(lblGapEnd, "GAP_END");
            LocalizeControl(lblActivityCode, "ACTIVITY_CODE");
            LocalizeControl(lblDescription, "DESCRIPTION");
            LocalizeControl(btnCancel, "SKIP");
            LocalizeControl(btnUpdate, "FILL_GAP");
        }

        /// <summary>
        /// Each hidden-value property stores its value as an invariant-culture string and parses it
        /// back on every read. A read before the value is set throws.
        /// </summary>
        DateTime _dtDispatchTime
        {
            get { return DateTime.Parse(this.getPageHiddenValue("_dtDispatchTime"), CultureInfo.InvariantCulture); }
            set { this.setPageHiddenValue("_dtDispatchTime", value.ToString(CultureInfo.InvariantCulture)); }
        }
        int _iTimeCardID
        {
            get { return int.Parse(this.getPageHiddenValue("_iTimeCardID")); }
            set { this.setPageHiddenValue("_iTimeCardID", value.ToString()); }
        }
        int _iDayID
        {
            get { return int.Parse(this.getPageHiddenValue("_iDayID")); }
            set { this.setPageHiddenValue("_iDayID", value.ToString()); }
        }
        DateTime _dtTimeIn
        {
            get { return DateTime.Parse(this.getPageHiddenValue("_dtTimeIn"), CultureInfo.InvariantCulture); }
            set { this.setPageHiddenValue("_dtTimeIn", value.ToString(CultureInfo.InvariantCulture)); }
        }
        DateTime _dtTimeOut
        {
            get { return DateTime.Parse(this.getPageHiddenValue("_dtTimeOut"), CultureInfo.InvariantCulture); }
            set { this.setPageHiddenValue("_dtTimeOut", value.ToString(CultureInfo.InvariantCulture)); }
        }


        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            this.LocalizeControls();
            // These names must be acquired before any of the properties above are read or written.
            this.acquireHiddenValues("_dtDispatchTime", "_iTimeCardID", "_iDayID", "_dtTimeIn", "_dtTimeOut");
            try
            {
                if (!this.IsPostBack)
                {
                    // "date" is parsed as invariant text. Otherwise "dt" holds DateTime ticks, as
                    // written by the redirect in btnUpdate_Click. If neither is present,
                    // long.Parse(null) throws, and DisplayError shows it.
                    if (this.Request.QueryString["date"] != null)
                        this._dtDispatchTime = DateTime.Parse(this.Request.QueryString["date"], CultureInfo.InvariantCulture);
                    else
                        this._dtDispatchTime = new DateTime(long.Parse(this.Request.QueryString["dt"]));

                    this.LoadUI();
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }
        private void LoadUI()
        {
            List<TimeEntry> l = SBL_TimeCard.LoadGaps(Globals.Environment.AgentID, this._dtDispatchTime);
            // With no gaps there is nothing to fill, so the user goes to call details without a
            // dispatch being done here.
            if (l.Count == 0) // no gaps
            {
                Globals.Environment.Redirect("../calldetails/#/" + this.CallID);
                return;
            }

            // get timecard id, day id and time window
            this._iTimeCardID = l[0].TimeCardID;
            this._iDayID = l[0].DayID;
            this._dtTimeIn = l[0].TimeIn;
            this._dtTimeOut = l[0].TimeOut;

            lblDateValue.Text = _dtTimeIn.Date.ToString("MMM dd yyyy", Globals.Environment.UserCulture); ;
            this.tpStart.Time = Globals.Environment.Format.ToUITime(this._dtTimeIn).TimeOfDay;
            this.tpEnd.Time = Globals.Environment.Format.ToUITime(this._dtTimeOut).TimeOfDay;

            // The gap length is truncated to whole minutes, so 09:00 to 10:30 shows 90 and a 59.5
            // minute gap shows 59.
            int iMinutes = (int)(this._dtTimeOut - this._dtTimeIn).TotalMinutes;
            this.lblMessage1.Text = String.Format(Strings.A_GAP_OF__MINUTES_EXISTS_FOR_THE_CURRENT_PAY_PERIOD_DAY_CHOOSE, iMinutes);

            this.LoadActivityCodes();

            // The Skip button appears only when AllowGapFillSkipping is exactly "1".
            if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AllowTimeEntry, "AllowGapFillSkipping") == "1")
            {
                this.btnCancel.Visible = true;
            }
            else
            {
                this.btnCancel.Visible = false;
            }
        }
        private void LoadActivityCodes()
        {
            ArrayList activityCodes;
            new SBL_TimeCard().LoadActivityCodes(out activityCodes, false, true);

            this.ddlActivityCode.Items.Clear();

            // A blank item with value "0" is the placeholder that btnUpdate_Click rejects as no
            // code chosen.
            ListItem item = new ListItem("", "0");
            this.ddlActivityCode.Items.Add(item);

            foreach (ActivityCode activityCode in activityCodes)
            {
                // Codes that need a customer, description or sales rep are left out, since this
                // page collects only a free description.
                if (!activityCode.RequireCustomer && !activityCode.RequireDescription &&
                        !activityCode.RequireSalesRep)
                {
                    item = new ListItem(activityCode.Code + " - " + activityCode.Description,
                        activityCode.ActivityCodeID.ToString(CultureInfo.InvariantCulture));
                    this.ddlActivityCode.Items.Add(item);
                }
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnUpdate_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The selected value is an ActivityCodeID written in invariant culture by
                // LoadActivityCodes.
                int iCodeID = int.Parse(this.ddlActivityCode.SelectedItem.Value, CultureInfo.InvariantCulture);

                if (iCodeID == 0)
                    throw new ApplicationException(Strings.ACTIVITY_CODE_IS_REQUIRED);

                // The gap becomes a new entry on its pay period day, using the stored gap times
                // unchanged, and the whole day is saved.
                PayPeriodDay ppDay = SBL_TimeCard.LoadPayPeriodDay(this._iDayID);
                TimeEntry te = new TimeEntry();
                te.Day = this._dtTimeIn.Date;
                te.TimeCardID = this._iTimeCardID;
                te.DayID = this._iDayID;
                te.TimeIn = this._dtTimeIn;
                te.TimeOut = this._dtTimeOut;
                te.ActivityCodeID = iCodeID;
                te.Description = this.txtDescription.Text;
                ppDay.AddEntry(te);
                SBL_TimeCard.SavePayPeriodDay(ppDay);

                SBL_Call call = new SBL_Call();
                // If gaps remain, the page reloads with the dispatch time as ticks, and LoadUI
                // then shows the next gap. Redirect with false lets the current request finish
                // instead of ending it.
                if (call.GapCount(this._dtDispatchTime, Globals.Environment.AgentID, true) > 0)
                    Response.Redirect("pshowgaps.aspx?CallID=" + this.CallID + "&dt=" + this._dtDispatchTime.Ticks, false);
                else
                {
                    call.Dispatch(this.CallID, Globals.Environment.TranslateToSQLServer(this._dtDispatchTime), Globals.Environment.AgentID);
                    if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.PopupOdometers, "Enabled") == "1")
                    {
                        Response.Redirect("../calldetails/#/odo/" + this.CallID + "?t=start", false);
                    }
                    else
                    {
                        Response.Redirect("../calldetails/#/" + this.CallID, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // LoadUI rebuilds the gap values after an error. If a save went through and no
                // gaps are left, it redirects to call details.
                Globals.Environment.DisplayError(ex);
                this.LoadUI();
            }		
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Opens the full time card day editor for the stored card and day.
            Globals.Environment.Redirect("ptimecardday.aspx?tcid=" + this._iTimeCardID + "&dayid=" + this._iDayID);
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Dispatches at the stored time and leaves the gap unfilled.
            SBL_Call call = new SBL_Call();
            
            call.Dispatch(this.CallID, Globals.Environment.TranslateToSQLServer(this._dtDispatchTime), Globals.Environment.AgentID);
            if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.PopupOdometers, "Enabled") == "1")
            {
                Globals.Environment.Redirect("../calldetails/#/odo/" + this.CallID + "?t=start");
            }
            else
            {
                Globals.Environment.Redirect("../calldetails/#/" + this.CallID);
            }
        }
    }
}
