/*
 * Lists the labor records of the current call in a grid and offers a quick-add row whose Dispatch,
 * Arrive and Depart buttons fill their text boxes with the current time. Page_Load initializes the
 * menu on every request but builds the grid only on the first load. Because the grid keeps no view
 * state, each button handler ends by calling LoadUI to rebuild it from this.Call. Quick add stores
 * the record through SBL_Call, reloads the call into this.Call and so shows the new row. Each grid
 * row links to plaboredit.aspx with the record's ID and the CallID.
 */
using System;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using DG.DB.Utils;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Globals;
using RT.Localization;
using WebControls.Controls;
using static Globals.Constants;
using static WebControls.Controls.ListControlFlags;
using Environment = Globals.Environment;

namespace prirorel.RemoteTechWS
{
    public partial class plabor : DGPDAPage_Call
    {
        /// <summary>
        /// Sets the four button captions from localized strings on every request, postbacks
        /// included, and outside the try block in Page_Load.
        /// </summary>
        private void LocalizeControls()
        {
            this.btnDispatch.Text = Strings.DISPATCH;
            this.btnArrive.Text = Strings.ARRIVE;
            this.btnDepart.Text = Strings.DEPART;
            this.btnQuickAddLabor.Text = Strings.ADD;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            this.LocalizeControls();
            try
            {
                // The menu is initialized on every request, not only the first, with the call's
                // ID, meter flags, edit state and the raw query string.
                this.PMenu1.Initialize(this.CallID, IsPrimaryTech, HasMeters, HasRequiredMeters, this.IsEditable,
                                            this.NonEditableReason, Request.QueryString);

                // On postback the grid is rebuilt by the click handlers instead, since each one
                // calls LoadUI itself.
                if (!this.IsPostBack)
                {
                    this.LoadUI();
                }
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the grid's columns, link settings and data from this.Call. The add panel is
        /// shown, and link text becomes EDIT, only when the call is editable and the AllowLaborEdit
        /// option "Enabled" is "1"; otherwise links read VIEW.
        /// </summary>
        private void LoadUI()
        {
            string sActionText = Strings.VIEW;
            if (this.IsEditable &&
                Configuration.GetOption(RTFeatures.AllowLaborEdit, "Enabled") == "1")
            {
                this.pnlAddLabor.Visible = true;
                sActionText = Strings.EDIT;
            }

            Call call = this.Call;
            this.lstLabor.Reset();
            this.lstLabor.AddColumnInfo("TechnicianName", nameof(Strings.TECHNICIAN), 50);
            this.lstLabor.AddColumnInfo("Dispatch", nameof(Strings.DISPATCH), 150);
            this.lstLabor.AddColumnInfo("Arrival", nameof(Strings.ARRIVAL), 150);
            this.lstLabor.AddColumnInfo("Departure", nameof(Strings.DEPARTURE), 150);
            this.lstLabor.AddColumnInfo("TravelHours", nameof(Strings.TRAVEL), 50, FLAG_DECIMAL_FORMAT, 4);
            // Remarks and Notes columns appear only in help desk mode, matching plaboredit, which
            // hides those fields otherwise.
            if (Configuration.EnableHelpDesk)
            {
                this.lstLabor.AddColumnInfo("Remarks", nameof(Strings.REMARKS), 150);
                this.lstLabor.AddColumnInfo("Notes", nameof(Strings.NOTES), 150);
            }
            this.lstLabor.EmptyMessage = string.Format(Strings.EMPTY_LIST_MESSAGE, Strings.LABOR_RECORDS.ToLower());

            this.lstLabor.RowIdent = "ServerReportLaborID";

            // With OwnLaborOnly set, or for a non-primary tech, the default link text is VIEW. The
            // conditional text is tied to the TechnicianID column and the current AgentID, so the
            // grid can show the action text only on the agent's own rows.
            if (Configuration.GetOption(RTFeatures.AllowLaborEdit, "OwnLaborOnly") == "1" ||
                !IsPrimaryTech)
            {
                this.lstLabor.HyperlinkText = Strings.VIEW;
                this.lstLabor.HyperlinkConditionalText = sActionText;
                this.lstLabor.HyperlinkConditionalCheckString = Environment.AgentID.ToString();
                this.lstLabor.HyperlinkConditionalRowIdent = "TechnicianID";
            }
            else
            {
                this.lstLabor.HyperlinkText = sActionText;
            }
            this.lstLabor.HyperlinkHeader = Strings.ACTIONS;
            this.lstLabor.HyperlinkWidth = 30;

            // The {0} placeholder takes the row's value, and RowIdent makes that
            // ServerReportLaborID; plaboredit parses it from the ID query value.
            this.lstLabor.URL = "plaboredit.aspx?ID={0}&CallID=" + this.CallID;

            this.lstLabor.CellPadding = 2;
            this.lstLabor.CellSpacing = 0;
            // With view state off the grid is empty after a postback unless LoadUI runs again,
            // which is why every handler calls it.
            this.lstLabor.EnableViewState = false;
            this.lstLabor.GridLines = GridLines.Both;
            // Data is assigned after all column and link settings.
            this.lstLabor.Data = call.LaborRecords;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnQuickAddLabor_Click(object sender, EventArgs e)
        {
            try
            {
                SBL_Call sbl = new SBL_Call();
                // Dispatch is parsed with the flag set to true, and arrival and departure with
                // false, so they are handled differently when empty.
                System.DateTime dtDispatch = Environment.Format.ParseDateTime(this.txtDispatch.Text, true, nameof(Strings.DISPATCH));
                System.DateTime dtArrival = Environment.Format.ParseDateTime(this.txtArrival.Text, false, nameof(Strings.ARRIVAL));
                System.DateTime dtDeparture = Environment.Format.ParseDateTime(this.txtDeparture.Text, false, nameof(Strings.DEPARTURE));
                double dblTravelHours = 0.0;
                // Travel is dispatch-to-arrival time in hours, for example 08:00 to 09:30 gives 90
                // / 60 = 1.5; with no arrival it stays 0.
                if (!Basic.IsDateNull(dtArrival))
                {
                    dblTravelHours = dtArrival.Subtract(dtDispatch).TotalMinutes / 60.0;
                }
                // Remarks and notes are stored as empty strings; they can be set later on the edit
                // page.
                sbl.AddLabor(this.CallID, dtDispatch, dtArrival, dtDeparture, dblTravelHours, "", "");
                // Inputs are cleared only after AddLabor succeeds; on failure the typed times
                // remain for correction.
                this.txtDispatch.Text = "";
                this.txtArrival.Text = "";
                this.txtDeparture.Text = "";
                // Reloads the call so this.Call, and so the grid, includes the new record.
                Call c = null;
                sbl.LoadCallDetails(this.CallID, out c);
                this.Call = c;
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
            }

            // Runs whether or not the add failed, since the grid has no view state to fall back
            // on.
            this.LoadUI();
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnDispatch_Click(object sender, EventArgs e)
        {
            try
            {
                // Only fills the text box; nothing is stored until the Add button is pressed.
                this.txtDispatch.Text = Environment.Format.DateTime(System.DateTime.Now);
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
            }
            this.LoadUI();
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnArrive_Click(object sender, EventArgs e)
        {
            try
            {
                this.txtArrival.Text = Environment.Format.DateTime(System.DateTime.Now);
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
            }
            this.LoadUI();
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnDepart_Click(object sender, EventArgs e)
        {
            try
            {
                this.txtDeparture.Text = Environment.Format.DateTime(System.DateTime.Now);
            }
            catch (System.Exception ex)
            {
                Environment.DisplayError(ex);
            }
            this.LoadUI();
        }
    }
}
