/*
 * Quick labor entry page for one call. On first load it records a start time in a hidden value and
 * lists eligible activity codes. When help desk is off, it also shows the call's remarks and hides
 * the notes fields. OK adds a labor entry from that start time to now for the chosen activity;
 * without help desk it also saves remarks separately and tries to add a call note. It then
 * redirects to the call details view, and CallID comes from the DGPDAPage_Call base.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DG.DB;

using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;

using Globals;

using RT.Localization;

namespace prirorel.RemoteTechWS
{
    public class pquicklabor : DGPDAPage_Call
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblStartLabel;
        protected System.Web.UI.WebControls.Label lblStart;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddlActivityCode;
        protected System.Web.UI.WebControls.Label lblRemarks;
        protected System.Web.UI.WebControls.TextBox txtRemarks;
        protected System.Web.UI.WebControls.Label lblNotes;
        protected System.Web.UI.WebControls.TextBox txtNotes;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnOK;
        protected WebControls.Controls.pTitlebar PTitlebar1;

        #region LocalizeControls
        void LocalizeControls()
        {
            LocalizeControl(lblStartLabel, "START_TIME");
            LocalizeControl(Label2, "ACTIVITY");
            LocalizeControl(lblRemarks, "REMARKS");
            LocalizeControl(lblNotes, "NOTES");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnOK, "OK");
        }
        #endregion LocalizeControls

        /// <summary>
        /// Stored as a tick count string, so the value round-trips to the same instant. The Kind is
        /// not kept, though: new DateTime(ticks) returns Unspecified, not Local.
        /// </summary>
        DateTime _dtStart
        {
            get
            {
                return new DateTime(long.Parse(getPageHiddenValue("_dtStart")));
            }
            set
            {
                setPageHiddenValue("_dtStart", value.Ticks.ToString());
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Labels are reapplied on every request, postbacks included.
            LocalizeControls();

            // On a postback this restores _dtStart from the posted hidden field. On the first
            // request it is set below before LoadUI reads it.
            acquireHiddenValues(new string[] { "_dtStart" });

            try
            {
                if (!IsPostBack)
                {
                    // The start is when the page was first shown; the OK handler uses the current
                    // time as the end.
                    _dtStart = DateTime.Now;
                    LoadUI();
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the start label and the activity list; without help desk it loads the call's
        /// remarks and hides the notes. btnOK_Click calls it at its end too, so after a failed save
        /// the selection returns to the first code and, without help desk, the remarks box is
        /// reloaded from the call.
        /// </summary>
        void LoadUI()
        {
            lblStart.Text = Globals.Environment.Format.Time(_dtStart);
            LoadActivityCodes();


            if (!Configuration.EnableHelpDesk)
            {
                SBL_Call sbl = new SBL_Call();

                txtRemarks.Text = sbl.GetRemarks(CallID);
                lblNotes.Visible = false;
                txtNotes.Visible = false;
            }
        }

        bool SaveData()
        {
            bool retVal = false;
            try
            {
                retVal = true;
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }

            return retVal;
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 only for an empty list, since LoadActivityCodes selects the
                // first item whenever there is one.
                if (ddlActivityCode.SelectedIndex < 0)
                {
                    Globals.Environment.MsgBox(RT.Localization.Strings.YOU_MUST_SELECT_AN_ACTIVITY_CODE);
                }
                else
                {
                    int activityCodeID = Globals.Environment.Format.ParseInt(ddlActivityCode.SelectedValue, true, "ACTIVITY_CODE");

                    SBL_Call call = new SBL_Call();

                    // With help desk on, remarks and notes go into the labor entry. Otherwise the
                    // labor is saved with empty texts and the remarks are written to the call.
                    if (Configuration.EnableHelpDesk)
                        call.AddLabor(CallID, activityCodeID, _dtStart, _dtStart, DateTime.Now, 0,
                                 txtRemarks.Text, txtNotes.Text);
                    else
                    {
                        call.AddLabor(CallID, activityCodeID, _dtStart, _dtStart, DateTime.Now, 0,
                                 "", "");

                        call.UpdateRemarks(CallID, txtRemarks.Text);

                        // The note type comes from the AllowQuickLabor NoteTypeID option. A
                        // missing or non-numeric option, or a failed note save, is swallowed, so
                        // the labor and remarks stay saved and the redirect still runs.
                        try
                        {
                            NoteDetail nd = new NoteDetail();
                            nd.NoteDetailID = 0;
                            nd.NoteTypeID =
                                int.Parse(Configuration.GetOption(Constants.RTFeatures.AllowQuickLabor,
                                                                  "NoteTypeID"));
                            nd.Note = txtNotes.Text;
                            SBL_Utils.AddUpdateNoteDetail(CallID, Constants.NoteEntities.Call, nd);
                        }
                        catch (Exception ) { }  // We don't really care if this fails
                    }

                    // Goes to the call details route for this call, for example
                    // ../calldetails/#/42.
                    Globals.Environment.Redirect("../calldetails/#/" + CallID);
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
            // Runs after the try block whether the save succeeded or failed.
            LoadUI();
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("../calldetails/#/" + CallID);
        }

        /// <summary>
        /// Refills the drop-down from the database and selects the first code, if there is one.
        /// </summary>
        void LoadActivityCodes()
        {
            SQLString _sql = new SQLString();
            Results _rs = null;
            ddlActivityCode.Items.Clear();

            try
            {
                // The option is a comma-separated list, and only entries that parse as integers
                // are kept, normalized by int.ToString. For example, " 3, x,05" gives IN (3,5).
                string ActivityCodeCategories = Configuration.GetOption(Constants.RTFeatures.AllowQuickLabor, "ActivityCodeCategories");
                List<string> categoryIDs = new List<string>();
                if (!String.IsNullOrEmpty(ActivityCodeCategories))
                {
                    foreach (string sCategory in ActivityCodeCategories.Split(','))
                    {
                        int categoryID;
                        if (int.TryParse(sCategory.Trim(), out categoryID))
                            categoryIDs.Add(categoryID.ToString());
                    }
                }

                // An empty or all-invalid list gives IN (0), which selects no codes.
                if (categoryIDs.Count > 0)
                    ActivityCodeCategories = "AND ac.ActivityCodeCategoryID IN (" + string.Join(",", categoryIDs) + ")";
                else
                    ActivityCodeCategories = "AND ac.ActivityCodeCategoryID IN (0)"; //Ensures none are selected

                // Only active codes in categories marked for service calls, ordered by code. Each
                // item is shown as "code - description", with the code ID as its value.
                _sql.Append(@"
SELECT ac.ActivityCodeID,
    ac.ActivityCode,
    ac.[Description],
    ac.Active
FROM PRActivityCodes ac
    INNER JOIN PRActivityCodeCategories cat ON cat.ActivityCodeCategoryID  = ac.ActivityCodeCategoryID
WHERE ac.Active = 1
    AND cat.UseInServiceCalls = 1 " + ActivityCodeCategories + " ORDER BY ac.ActivityCode ");

                if (Connection.ExecuteSQLStringWithRs(_sql, out _rs))
                {
                    while (_rs.HasMoreRecords())
                    {
                        ListItem li = new ListItem(_rs.FieldValueString("ActivityCode") + " - " + _rs.FieldValueString("Description"),
                             _rs.FieldValueInt("ActivityCodeID").ToString());

                        ddlActivityCode.Items.Add(li);

                        _rs.MoveNext();
                    }
                }

                if (ddlActivityCode.Items.Count > 0)
                    ddlActivityCode.SelectedIndex = 0;

            }
            finally
            {
                // Results are closed in finally, even when the query or the reading loop throws.
                Connection.CloseResults(_rs);
            }
        }
    }
}
