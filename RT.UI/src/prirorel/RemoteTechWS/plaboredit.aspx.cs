/*
 * Edits one labor record of the current call, chosen by the ID query value and held in a page
 * hidden value across postbacks. LoadUI fills the form from the matching record in this.Call and
 * disables it when AllowLaborEdit rules or the call's state forbid editing; CanEditLabor repeats
 * that check when changes are submitted. OK either deletes the record or builds a new Labor from
 * the form, checks time, odometer and interruption rules in order, and sends it to SBL_Call before
 * returning to plabor.aspx. Adding or removing an interruption row is stored at once. Since
 * reloading and rebinding overwrite the form, SaveTempFormData keeps the typed values in fields
 * first and RestoreTempFormData writes them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DG.DB.Utils;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Globals;
using RT.Localization;
using WebControls;
using WebControls.Controls;
using static Globals.Constants;
using Environment = Globals.Environment;

namespace prirorel.RemoteTechWS
{
    public partial class plaboredit : DGPDAPage_Call
    {
        /// <summary>
        /// These fields carry typed form values from SaveTempFormData to RestoreTempFormData within
        /// one request only; they are not kept between requests.
        /// </summary>
        int iActivityCodeID;
        string sDispatch, sArrival, sDeparture, sOdoStart, sOdoEnd;
        /// <summary>
        /// Keyed by the value read from each row's btnAddInterrupt CommandArgument, the same value
        /// used as the row's DetailID.
        /// </summary>
        Dictionary<int, Interruption> interrupts = new Dictionary<int, Interruption>();

        /// <summary>
        /// Sets the page title and captions from localized strings through the base page's
        /// LocalizeControl.
        /// </summary>
        protected override void Localize()
        {
            this.Title = Strings.LABOR_EDIT;
            this.LocalizeControl(this.lblTechnicianNameLabel, nameof(Strings.TECHNICIAN));
            this.LocalizeControl(this.Label2, nameof(Strings.ACTIVITY));
            this.LocalizeControl(this.btnDispatch, nameof(Strings.DISPATCH));
            this.LocalizeControl(this.btnArrival, nameof(Strings.ARRIVAL));
            this.LocalizeControl(this.btnDeparture, nameof(Strings.DEPARTURE));
            this.LocalizeControl(this.Label1, nameof(Strings.START_ODOMETER));
            this.LocalizeControl(this.Label3, nameof(Strings.END_ODOMETER));
            this.LocalizeControl(this.lblRemarks, nameof(Strings.REMARKS));
            this.LocalizeControl(this.lblNotes, nameof(Strings.NOTES));
            this.LocalizeControl(this.lblInterruptions, nameof(Strings.INTERRUPTIONS));
            this.LocalizeControl(this.chkDelete, nameof(Strings.DELETE_THIS_LABOR_RECORD_FROM_CALL));
            this.LocalizeControl(this.btnCancel, nameof(Strings.CANCEL));
            this.LocalizeControl(this.btnOK, nameof(Strings.OK));
        }

        /// <summary>
        /// Stored as a page hidden value so it survives postbacks. Reading it before
        /// acquireHiddenValues has run, or with no value stored, makes int.Parse throw.
        /// </summary>
        int _iReportLaborID
        {
            get { return int.Parse(this.getPageHiddenValue(nameof(_iReportLaborID))); }
            set { this.setPageHiddenValue(nameof(_iReportLaborID), value.ToString()); }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Must come before any read of _iReportLaborID, including the read in the click
                // handlers that run after Page_Load.
                this.acquireHiddenValues(nameof(_iReportLaborID));
                if (!IsPostBack)
                {
                    // A missing or non-numeric ID makes int.Parse throw; the catch shows the error
                    // and LoadUI is not run.
                    this._iReportLaborID = int.Parse(this.Request.QueryString["ID"]);
                    this.LoadUI();
                }
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }

        /// <summary>
        /// Fills the form from the labor record whose ServerReportLaborID matches, then sets edit
        /// state. If no record matches, the fields stay as they are and loggedInTech stays false,
        /// so with OwnLaborOnly set the form becomes read-only. If several match, the last one's
        /// values remain.
        /// </summary>
        private void LoadUI()
        {
            Call call = this.Call;
            bool loggedInTech = false;
            foreach (Labor labor in call.LaborRecords)
            {
                if (labor.ServerReportLaborID == this._iReportLaborID)
                {
                    loggedInTech = (Environment.AgentID == labor.TechnicianID);

                    // Times, odometers and text are copied as formatted strings; empty arrival or
                    // departure values come back as text that btnOK_Click reads as times again.
                    this.txtDispatch.Text = Environment.Format.DateTime(labor.Dispatch);
                    this.txtArrival.Text = Environment.Format.DateTime(labor.Arrival);
                    this.txtDeparture.Text = Environment.Format.DateTime(labor.Departure);
                    this.txtOdoStart.Text = labor.OdometerStart.ToString();
                    this.txtOdoEnd.Text = labor.OdometerEnd.ToString();
                    this.txtRemarks.Text = labor.Remarks;
                    this.txtNotes.Text = labor.Notes;
                    this.lblTechnicianName.Text = labor.TechnicianName;
                    this.LoadActivityCodes(labor.ActivityCodeID);
                    // Binding raises lstInterruptions_ItemDataBound for each row, which fills that
                    // row's code list.
                    this.lstInterruptions.DataSource = labor.Interruptions;
                    this.lstInterruptions.DataBind();
                }
            }

            // Same rule as CanEditLabor: read-only unless the call is editable, AllowLaborEdit
            // "Enabled" is "1", and, with OwnLaborOnly "1", the record belongs to the current
            // agent.
            if (!this.IsEditable ||
                Configuration.GetOption(RTFeatures.AllowLaborEdit, "Enabled") != "1" ||
                (Configuration.GetOption(RTFeatures.AllowLaborEdit, "OwnLaborOnly") == "1" && !loggedInTech))
            {
                this.ddlActivityCode.Enabled = false;
                this.btnDispatch.Enabled = false;
                this.txtDispatch.Enabled = false;
                this.btnArrival.Enabled = false;
                this.txtArrival.Enabled = false;
                this.btnDeparture.Enabled = false;
                this.txtDeparture.Enabled = false;
                this.txtOdoStart.Enabled = false;
                this.txtOdoEnd.Enabled = false;
                this.txtRemarks.ReadOnly = true;
                this.txtNotes.ReadOnly = true;
                this.chkDelete.Visible = false;
                this.btnOK.Visible = false;
                this.lstInterruptions.Enabled = false;
                // With OK hidden, Cancel is the only way back, so its caption gets a back marker.
                this.btnCancel.Text = "<< " + Strings.CANCEL;
            }

            // Remarks and notes are hidden outside help desk mode; btnOK_Click then stores them as
            // empty strings.
            if (!Configuration.EnableHelpDesk)
            {
                this.lblRemarks.Visible = false;
                this.txtRemarks.Visible = false;
                this.lblNotes.Visible = false;
                this.txtNotes.Visible = false;
            }

            // Focus goes to the dispatch box even when it has been disabled above.
            this.setControlFocus(this.txtDispatch);
        }

        /// <summary>
        /// Fills the activity drop-down from SBL_PRTimeCard and selects the item whose value
        /// matches the record's code ID by string comparison. If none matches, nothing is marked
        /// selected here. Each item also carries the code's three Require flags as attributes.
        /// </summary>
        private void LoadActivityCodes(int iSelectedActivityCodeID)
        {
            SBL_PRTimeCard pr = new SBL_PRTimeCard();

            ArrayList activityCodes;
            pr.LoadActivityCodes(out activityCodes, true, false);

            this.ddlActivityCode.Items.Clear();

            foreach (ActivityCode a in activityCodes)
            {
                ListItem i = new ListItem(a.Code + " - " + a.Description, a.ActivityCodeID.ToString());
                if (i.Value == iSelectedActivityCodeID.ToString()) i.Selected = true;
                i.Attributes.Add("RequireCustomer", a.RequireCustomer.ToString());
                i.Attributes.Add("RequireSalesRep", a.RequireSalesRep.ToString());
                i.Attributes.Add("RequireDescription", a.RequireDescription.ToString());
                this.ddlActivityCode.Items.Add(i);
            }
        }

        /// <summary>
        /// Server-side edit check run again when OK, add or remove is clicked, because disabled
        /// controls are only set by LoadUI. It returns false when editing is off, when the record
        /// ID is not found in this.Call, or when OwnLaborOnly is "1" and the record's TechnicianID
        /// differs from the current AgentID.
        /// </summary>
        private bool CanEditLabor()
        {
            if (!this.IsEditable ||
                Configuration.GetOption(RTFeatures.AllowLaborEdit, "Enabled") != "1")
            {
                return false;
            }

            foreach (Labor labor in this.Call.LaborRecords)
            {
                if (labor.ServerReportLaborID == this._iReportLaborID)
                {
                    return Configuration.GetOption(RTFeatures.AllowLaborEdit, "OwnLaborOnly") != "1" ||
                           Environment.AgentID == labor.TechnicianID;
                }
            }

            return false;
        }

        /// <summary>
        /// SelectedIndex is below zero only when the drop-down has no items, for example when no
        /// activity codes were loaded.
        /// </summary>
        private void Validate()
        {
            if (ddlActivityCode.SelectedIndex < 0)
                throw new System.ApplicationException(Strings.YOU_MUST_SELECT_AN_ACTIVITY_CODE);
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Set only after UpdateLabor succeeds. If a later step throws, the catch restores the
            // form but leaves the row with detail ID 0 as rebound.
            bool bPreventLaborListClick = false;
            try
            {
                // Checked before any change, so a refused edit stores nothing and lands in the
                // catch below.
                if (!this.CanEditLabor())
                    throw new System.UnauthorizedAccessException();

                SBL_Call sbl = new SBL_Call();

                // Deleting ignores every other field and skips all validation.
                if (this.chkDelete.Checked)
                {
                    sbl.RemoveLabor(this.CallID, this._iReportLaborID);
                }
                else
                {
                    // Captures typed values before any parse can throw, so the catch can put them
                    // back after LoadUI overwrites the form.
                    this.SaveTempFormData();
                    this.Validate();
                    Labor newLabor = new Labor();
                    newLabor.ActivityCodeID = Environment.Format.ParseInt(this.ddlActivityCode.SelectedValue, true, nameof(Strings.ACTIVITY_CODE));

                    newLabor.Dispatch = Environment.Format.ParseDateTime(this.txtDispatch.Text, true, nameof(Strings.DISPATCH));

                    // Empty arrival or departure becomes Environment.MinDateTime, which the checks
                    // below treat as not set.
                    if (this.txtArrival.Text.Length > 0)
                    {
                        newLabor.Arrival = Environment.Format.ParseDateTime(this.txtArrival.Text);
                    }
                    else
                    {
                        newLabor.Arrival = Environment.MinDateTime;
                    }

                    if (this.txtDeparture.Text.Length > 0)
                    {
                        newLabor.Departure = Environment.Format.ParseDateTime(this.txtDeparture.Text);
                    }
                    else
                    {
                        newLabor.Departure = Environment.MinDateTime;
                    }

                    // Odometers left empty keep the Labor object's default value; the check at 467
                    // looks at the start box's text instead.
                    if (this.txtOdoStart.Text.Length > 0)
                    {
                        newLabor.OdometerStart = Environment.Format.ParseDouble(this.txtOdoStart.Text);
                    }

                    if (this.txtOdoEnd.Text.Length > 0)
                    {
                        newLabor.OdometerEnd = Environment.Format.ParseDouble(this.txtOdoEnd.Text);
                    }

                    // Travel hours are dispatch to arrival, clamped at 0. For example, 08:00 to
                    // 09:15 gives 75 / 60 = 1.25. When arrival is empty, MinDateTime minus
                    // dispatch is negative, so the value becomes 0.
                    newLabor.TravelHours = newLabor.Arrival.Subtract(newLabor.Dispatch).TotalMinutes / 60.0;
                    if (newLabor.TravelHours < 0) newLabor.TravelHours = 0;

                    // Time rules are checked before the odometer rules. A departure needs an
                    // arrival no earlier than itself, and an arrival needs a dispatch no earlier
                    // than itself. For example, arrival 10:00 with departure 09:50 is rejected.
                    if (newLabor.Departure != Environment.MinDateTime)
                    {
                        if (newLabor.Arrival == Environment.MinDateTime)
                        {
                            throw new System.ApplicationException(Strings.ARRIVAL_TIME_MUST_BE_SET_IF_DEPARTURE_IS_SET);
                        }

                        if (newLabor.Departure < newLabor.Arrival)
                        {
                            throw new System.ApplicationException(Strings.DEPARTURE_TIME_MUST_BE_LATER_THEN_ARRIVAL_TIME);
                        }
                    }

                    if (newLabor.Arrival != Environment.MinDateTime)
                    {
                        if (newLabor.Dispatch == Environment.MinDateTime)
                        {
                            throw new System.ApplicationException(Strings.DISPATCH_TIME_MUST_BE_SET_IF_ARRIVAL_IS_SET);
                        }

                        if (newLabor.Arrival < newLabor.Dispatch)
                        {
                            throw new System.ApplicationException(Strings.ARRIVAL_TIME_MUST_BE_LATER_THAN_DISPATCH_TIME);
                        }
                    }

                    // An end reading above zero is refused until an arrival is set.
                    if (newLabor.Arrival == Environment.MinDateTime && newLabor.OdometerEnd > 0)
                    {
                        throw new System.ApplicationException(Strings.ARRIVAL_TIME_MUST_BE_SET_IF_END_ODOMETER_IS_SET);
                    }

                    if (newLabor.OdometerStart < 0)
                    {
                        throw new System.ApplicationException(Strings.START_ODOMETER_CANNOT_BE_NEGATIVE);
                    }

                    if (newLabor.OdometerEnd < 0)
                    {
                        throw new System.ApplicationException(Strings.END_ODOMETER_CANNOT_BE_NEGATIVE);
                    }

                    // A start of 0 entered as text passes here, so start 0 with end 50 is allowed.
                    // An end of 50 with the start box empty is refused.
                    if (newLabor.OdometerEnd > 0 && this.txtOdoStart.Text.Length == 0)
                    {
                        throw new System.ApplicationException(Strings.START_ODOMETER_MUST_BE_SET_IF_END_ODOMETER_IS_SET);
                    }

                    // Only applies when the end reading is above zero. For example, start 1200 and
                    // end 1150 fails, while end 0 is accepted with any start.
                    if (newLabor.OdometerEnd > 0 && newLabor.OdometerEnd < newLabor.OdometerStart)
                    {
                        throw new System.ApplicationException(Strings.END_ODOMETER_CANNOT_BE_LESS_THAN_START_ODOMETER);
                    }

                    // Mirrors LoadUI, which hides these boxes outside help desk mode; without help
                    // desk they are stored as empty strings.
                    if (Configuration.EnableHelpDesk)
                    {
                        newLabor.Remarks = this.txtRemarks.Text;
                        newLabor.Notes = this.txtNotes.Text;
                    }
                    else
                    {
                        newLabor.Remarks = "";
                        newLabor.Notes = "";
                    }

                    newLabor.ServerReportLaborID = this._iReportLaborID;
                    newLabor.Deleted = false;
                    
                    // Rebuilds the record's interruptions from the rows as shown. Rows whose
                    // selected code is 0 are skipped. Each row taken must have a description of at
                    // most 50 characters and minutes above 0.
                    foreach (DataListItem i in this.lstInterruptions.Items)
                    {
                        int iInterruptCodeID = Convert.ToInt32(((DropDownList)i.FindControl("ddlInterruptCode")).SelectedValue);
                        if (iInterruptCodeID != 0)
                        {
                            string sDesc = ((TextBox)i.FindControl("txtDescription")).Text;
                            Environment.CheckTextLength(nameof(Strings.DESCRIPTION), sDesc, 50, false);
                            int iMins = Environment.Format.ParseInt(((TextBox)i.FindControl("txtMinutes")).Text, true, nameof(Strings.MINUTES));
                            if (iMins <= 0) throw new System.ApplicationException(Strings.INTERRUPT_MINUTES_MUST_BE_GREATER_THAN_0);

                            Interruption intrp = new Interruption();
                            // The detail ID comes from the row button's CommandArgument, so stored
                            // rows keep their identity in the update.
                            intrp.DetailID = Convert.ToInt32(((Button)i.FindControl("btnAddInterrupt")).CommandArgument);
                            intrp.ID = iInterruptCodeID;
                            intrp.Description = sDesc;
                            intrp.Minutes = iMins;
                            newLabor.Interruptions.Add(intrp);
                        }
                    }

                    // Checked after the rows are gathered, so the message only appears when at
                    // least one row has a code selected.
                    if (newLabor.Interruptions.Count > 0 && newLabor.Arrival == Environment.MinDateTime)
                        throw new System.ApplicationException(Strings.LABOR_INTERRUPTIONS_CANNOT_BE_ADDED_UNTIL_CALL_IS_ARRIVED);

                    sbl.UpdateLabor(this.CallID, this._iReportLaborID, newLabor);
                    bPreventLaborListClick = true;
                }

                // Runs after either a delete or an update. Any exception before it keeps the user
                // on this page, with the form rebuilt and the typed values put back.
                Environment.Redirect("plabor.aspx?CallID=" + this.CallID);
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
                this.LoadUI();
                this.RestoreTempFormData(bPreventLaborListClick);
            }

            return;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnDispatch_Click(object sender, EventArgs e)
        {
            // Only fills the text box; nothing is stored until OK is pressed.
            this.txtDispatch.Text = Environment.Format.DateTime(System.DateTime.Now);
            return;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnArrival_Click(object sender, EventArgs e)
        {
            this.txtArrival.Text = Environment.Format.DateTime(System.DateTime.Now);
            return;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnDeparture_Click(object sender, EventArgs e)
        {
            this.txtDeparture.Text = Environment.Format.DateTime(System.DateTime.Now);
            return;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves without storing, including any typed but unsaved interruption row.
            Environment.Redirect("plabor.aspx?CallID=" + this.CallID);
            return;
        }

        /// <summary>
        /// Runs once for each bound row and fetches the interrupt code list again for each one.
        /// Only rows whose DetailID is 0 get an empty InterruptCode at the top, which lets that row
        /// show no selected code. Setting SelectedValue throws if the row's ID is not in the list.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstInterruptions_ItemDataBound(object sender, DataListItemEventArgs args)
        {
            DropDownList ddl = (DropDownList)args.Item.FindControl("ddlInterruptCode");
            if (ddl != null)
            {
                List<InterruptCode> l = SBL_Utils.GetInterruptCodes(this._iReportLaborID);
                if (((Interruption)args.Item.DataItem).DetailID == 0)
                {
                    l.Insert(0, new InterruptCode());
                }
                ddl.DataSource = l;
                ddl.DataTextField = "Display";
                ddl.DataValueField = "ID";
                ddl.DataBind();
                ddl.SelectedValue = ((Interruption)args.Item.DataItem).ID.ToString();
            }
        }

        /// <summary>
        /// Handles the per-row "+" (add) and "X" (remove) commands; both are stored at once through
        /// SBL_Call, not on OK. Typed form values are saved first, then the call is reloaded and
        /// rebound, then those values are restored.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstInterruptions_ItemCommand(object sender, DataListCommandEventArgs args)
        {
            bool bPreventLaborListClick = false;
            this.SaveTempFormData();
            try
            {
                // Other command names pass through to the reload with nothing stored.
                if ((args.CommandName == "+" || args.CommandName == "X") && !this.CanEditLabor())
                    throw new System.UnauthorizedAccessException();

                if (args.CommandName == "+")
                {
                    int iInterruptCodeID = Convert.ToInt32(((DropDownList)args.Item.FindControl("ddlInterruptCode")).SelectedValue);
                    string sDesc = ((TextBox)args.Item.FindControl("txtDescription")).Text;
                    Environment.CheckTextLength(nameof(Strings.DESCRIPTION), sDesc, 50, false);
                    // The minutes flag here is false, while btnOK_Click parses minutes with true;
                    // either way the value must be above 0.
                    int iMins = Environment.Format.ParseInt(((TextBox)args.Item.FindControl("txtMinutes")).Text, false, nameof(Strings.MINUTES));
                    if (iMins <= 0) throw new System.ApplicationException(Strings.INTERRUPT_MINUTES_MUST_BE_GREATER_THAN_0);
                    new SBL_Call().AddLaborInterruption(this._iReportLaborID, iInterruptCodeID, sDesc, iMins);
                    // Marks the new row as stored, so RestoreTempFormData leaves the row with
                    // detail ID 0 as freshly bound instead of refilling it with what was just
                    // added.
                    bPreventLaborListClick = true;
                }
                else if (args.CommandName == "X")
                {
                    // For remove, the command argument is the interruption's detail ID.
                    int iDetailID = int.Parse(args.CommandArgument.ToString());
                    new SBL_Call().RemoveLaborInterruption(_iReportLaborID, iDetailID);
                }
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
            }

            // Runs even after an error, so the list always reflects the stored record; the restore
            // step then puts back the user's unsaved edits.
            this.ReloadCall();
            this.LoadUI();
            this.RestoreTempFormData(bPreventLaborListClick);
        }

        /// <summary>
        /// Copies the form into the fields declared at 223 to 225. Any exception, such as
        /// non-numeric minutes or two rows with the same detail ID, ends the copy early; later
        /// fields and rows are then not captured, and the exception is discarded.
        /// </summary>
        private void SaveTempFormData()
        {
            try
            {
                this.iActivityCodeID = Convert.ToInt32(this.ddlActivityCode.SelectedValue);
                this.sDispatch = this.txtDispatch.Text;
                this.sArrival = this.txtArrival.Text;
                this.sDeparture = this.txtDeparture.Text;
                this.sOdoStart = this.txtOdoStart.Text;
                this.sOdoEnd = this.txtOdoEnd.Text;

                interrupts.Clear();
                foreach (DataListItem i in this.lstInterruptions.Items)
                {
                    Interruption intrp = new Interruption();
                    intrp.ID = Convert.ToInt32(((DropDownList)i.FindControl("ddlInterruptCode")).SelectedValue);
                    intrp.Description = ((TextBox)i.FindControl("txtDescription")).Text;
                    intrp.Minutes = Convert.ToInt32(((TextBox)i.FindControl("txtMinutes")).Text);
                    interrupts.Add(Convert.ToInt32(((Button)i.FindControl("btnAddInterrupt")).CommandArgument), intrp);
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Writes the captured values back after a rebind. Rows are matched by detail ID, and rows
        /// not captured keep their rebound values. With bRemoveUnsavedRow true, the row with detail
        /// ID 0 is skipped. For example, after an add, the blank row shows empty instead of the
        /// values just saved. Any exception, such as an activity ID no longer in the list, stops
        /// the restore at that point.
        /// </summary>
        private void RestoreTempFormData(bool bRemoveUnsavedRow)
        {
            try
            {
                this.ddlActivityCode.SelectedValue = iActivityCodeID.ToString();
                this.txtDispatch.Text = sDispatch;
                this.txtArrival.Text = sArrival;
                this.txtDeparture.Text = sDeparture;
                this.txtOdoStart.Text = sOdoStart;
                this.txtOdoEnd.Text = sOdoEnd;

                foreach (DataListItem i in this.lstInterruptions.Items)
                {
                    int iDetailID = Convert.ToInt32(((Button)i.FindControl("btnAddInterrupt")).CommandArgument);
                    if (iDetailID != 0 || !bRemoveUnsavedRow)
                    {
                        if (interrupts.ContainsKey(iDetailID))
                        {
                            Interruption intrp = interrupts[iDetailID];
                            ((DropDownList)i.FindControl("ddlInterruptCode")).SelectedValue = intrp.ID.ToString();
                            ((TextBox)i.FindControl("txtDescription")).Text = intrp.Description;
                            ((TextBox)i.FindControl("txtMinutes")).Text = intrp.Minutes.ToString();
                        }
                    }
                }
            }
            catch (System.Exception) { }
        }
    }
}
