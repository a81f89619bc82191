/*
 * Loads, edits and saves the per-feature option screens for sorting calls by call order and for
 * the custom list configuration. Each feature has a Localize_ method for captions, a LoadOption_
 * method and a SaveOption_ method. LoadOption_ reads a string dictionary through
 * Globals.Configuration.LoadFeatureOptions, either for the current technician or, when
 * iCurrentTechID is Basic.IDNull, for the global set. SaveOption_ writes that dictionary back, or
 * clears the technician's rows when the override box is off. Bill-code colors are inserted into
 * and deleted from RTFeatureOptions directly with SQL. Each such change resets the color overrides
 * and reruns LoadOption_UseCustomListConfig to rebuild the lists. The nested classes are row
 * shapes for data binding.
 */
using DG.DB;
using DG.DB.Utils;
using Globals;
using RT.Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using Localization = RT.Localization;

namespace prirorel.RemoteTechWS
{
    public partial class FeatureConfig : DGPage
    {
        /// <summary>
        /// This method localizes the sort calls control
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_SortCallsByCallOrder()
        {
            // The menu caption is inserted into the description format string, so the text names
            // the feature the same way the menu does.
            lblDescription.Text = string.Format(Localization.AdminStrings.DESC_SORTCALLSBYCALLORDER, Localization.AdminStrings.MENU_SORTCALLSBYCALLORDER);

            LocalizeControl(chkVisibleCallsLimit, "LIMIT_THE_NUMBER_OF_CALLS_TECHNICIAN_CAN_SEE_TO");
            LocalizeControl(chkEditableCallsLimit, "LIMIT_THE_NUMBER_OF_CALLS_TECHNICIAN_CAN_EDIT_TO");
            LocalizeControl(chkShowScheduledSeparately, "SHOW_SCHEDULED_CALLS_SEPARATELY_FROM_PENDING_CALLS");
            LocalizeControl(chkShowOnHoldCalls, "SHOW_ON_HOLD_CALLS");
            LocalizeControl(chkShowOnlyReleasableOnHold, "ONLY_SHOW_ON_HOLD_CALLS_TECH_CAN_RELEASE");
        }

        /// <summary>
        /// Fills the sort-calls panel from the stored options. The indexer reads five keys:
        /// VisibleCallsLimit, EditableCallsLimit, ShowScheduledSeparately, ShowOnHoldCalls and
        /// ShowOnlyReleasableOnHold. It throws KeyNotFoundException if the loaded dictionary lacks
        /// any of them.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_SortCallsByCallOrder()
        {
            pnlAdvancedOptions.Visible = true;
            // The advanced options can only be edited while the feature's own Enabled box is
            // checked.
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;

            pnlSortCallsByCallOrder.Visible = true;

            Dictionary<string, string> options;
            bool bOverridden = false;
            // Loads the options for the current technician or, when iCurrentTechID is
            // Basic.IDNull, the global set; bOverridden reports whether this technician has his own
            // stored options.
            Globals.Configuration.LoadFeatureOptions(Constants.RTFeatures.SortCallsByCallOrder, iCurrentTechID, out options, out bOverridden);

            // can't override global settings from global screen
            if (iCurrentTechID != Basic.IDNull)
            {
                // On a technician's screen the override box shows whether that technician has
                // stored options. The panel stays read-only, showing the inherited global values,
                // until the override box is checked.
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = bOverridden;
                pnlSortCallsByCallOrder.Enabled = bOverridden;
            }
            else
            {
                // On the global screen there is nothing to override, so the box is cleared and
                // locked and the panel is always editable.
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlSortCallsByCallOrder.Enabled = true;
            }

            // A limit of zero or a value that doesn't parse means no limit. For example, "25"
            // checks the box and shows 25 in an enabled textbox, while "0" or "" leaves the box
            // unchecked, shows the localized ALL text and disables the textbox.
            int iLimit = 0;
            if (int.TryParse(options["VisibleCallsLimit"], out iLimit) && iLimit != 0)
            {
                chkVisibleCallsLimit.Checked = true;
                txtVisibleCallsLimit.Text = options["VisibleCallsLimit"];
                txtVisibleCallsLimit.Enabled = true;
            }
            else
            {
                chkVisibleCallsLimit.Checked = false;
                txtVisibleCallsLimit.Text = Localization.AdminStrings.ALL;
                txtVisibleCallsLimit.Enabled = false;
            }

            if (int.TryParse(options["EditableCallsLimit"], out iLimit) && iLimit != 0)
            {
                chkEditableCallsLimit.Checked = true;
                txtEditableCallsLimit.Text = options["EditableCallsLimit"];
                txtEditableCallsLimit.Enabled = true;
            }
            else
            {
                chkEditableCallsLimit.Checked = false;
                txtEditableCallsLimit.Text = Localization.AdminStrings.ALL;
                txtEditableCallsLimit.Enabled = false;
            }


            // Flags are stored as "1" or "0". Any other stored value, including an empty string,
            // reads as unchecked.
            chkShowScheduledSeparately.Checked = (options["ShowScheduledSeparately"] == "1");

            chkShowOnHoldCalls.Checked = (options["ShowOnHoldCalls"] == "1");
            // The releasable-only choice is only meaningful while on-hold calls are shown, so it
            // is disabled otherwise. This matches chkShowOnHoldCalls_CheckedChanged.
            chkShowOnlyReleasableOnHold.Enabled = (options["ShowOnHoldCalls"] == "1");
            chkShowOnlyReleasableOnHold.Checked = (options["ShowOnlyReleasableOnHold"] == "1");
        }

        /// <summary>
        /// On the global screen, or when the technician overrides, a complete option set is
        /// written. Otherwise the technician's stored options are cleared so the global set applies
        /// again.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_SortCallsByCallOrder()
        {
            // only save when overriding GLOBAL
            if (chkOverrideGlobalSettings.Checked || iCurrentTechID == Basic.IDNull)
            {
                Dictionary<string, string> options = new Dictionary<string, string>();

                int iLimit = 0;
                // An unchecked box saves "0" whatever the textbox holds. A checked box whose text
                // isn't a number, such as the ALL placeholder, also falls through to "0". A
                // checked box with "15" saves "15".
                if (int.TryParse(chkVisibleCallsLimit.Checked ? txtVisibleCallsLimit.Text : "0", out iLimit))
                {
                    // The value is written as iLimit.ToString rather than the raw text, so input
                    // such as " 07" is stored as "7".
                    options.Add("VisibleCallsLimit", iLimit.ToString());
                }
                else
                {
                    options.Add("VisibleCallsLimit", "0");
                }

                if (int.TryParse(chkEditableCallsLimit.Checked ? txtEditableCallsLimit.Text : "0", out iLimit))
                {
                    options.Add("EditableCallsLimit", iLimit.ToString());
                }
                else
                {
                    options.Add("EditableCallsLimit", "0");
                }

                options.Add("ShowScheduledSeparately", chkShowScheduledSeparately.Checked ? "1" : "0");

                options.Add("ShowOnHoldCalls", chkShowOnHoldCalls.Checked ? "1" : "0");
                // The subordinate flag is saved as "1" only when on-hold calls are shown too. A
                // box left checked while disabled therefore saves "0".
                options.Add("ShowOnlyReleasableOnHold", (chkShowOnHoldCalls.Checked && chkShowOnlyReleasableOnHold.Checked) ? "1" : "0");

                // iCurrentTechID selects the scope, as it does when loading, so the same call
                // serves both the global screen and a technician's screen.
                Globals.Configuration.SaveFeatureOptions(Constants.RTFeatures.SortCallsByCallOrder, iCurrentTechID, options);
            }
            else
            {
                Globals.Configuration.ClearFeatureOptions(Constants.RTFeatures.SortCallsByCallOrder, iCurrentTechID);
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkVisibleCallsLimit_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box clears the ALL placeholder so a number can be typed. Unchecking it
            // puts ALL back only if the box was left empty; a typed number stays but is ignored on
            // save because the box is unchecked.
            if (chkVisibleCallsLimit.Checked)
            {
                txtVisibleCallsLimit.Enabled = true;
                if (txtVisibleCallsLimit.Text == Localization.AdminStrings.ALL) txtVisibleCallsLimit.Text = "";
            }
            else
            {
                txtVisibleCallsLimit.Enabled = false;
                if (txtVisibleCallsLimit.Text == "") txtVisibleCallsLimit.Text = Localization.AdminStrings.ALL;
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkEditableCallsLimit_CheckedChanged(object sender, EventArgs e)
        {
            // Same placeholder handling as the visible-calls limit, applied to the editable-calls
            // textbox.
            if (chkEditableCallsLimit.Checked)
            {
                txtEditableCallsLimit.Enabled = true;
                if (txtEditableCallsLimit.Text == Localization.AdminStrings.ALL) txtEditableCallsLimit.Text = "";
            }
            else
            {
                txtEditableCallsLimit.Enabled = false;
                if (txtEditableCallsLimit.Text == "") txtEditableCallsLimit.Text = Localization.AdminStrings.ALL;
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkShowOnHoldCalls_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the subordinate box's enabled state in step with the on-hold box, as
            // LoadOption_SortCallsByCallOrder does on load. Saving ignores the subordinate box
            // while the parent is unchecked.
            chkShowOnlyReleasableOnHold.Enabled = chkShowOnHoldCalls.Checked;
        }

        /// <summary>
        /// Binding row for a technician filter entry. EnableText is the caption of the action that
        /// flips the state: "Disable" for an enabled row and "Enable" for a disabled one.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class ReassignmentTechFilterInfo
        {
            public int ID { get; set; }
            public string Number { get; set; }
            public string Name { get; set; }
            public bool Enabled { get; set; }

            public string EnableText { get { return (!Enabled ? "Enable" : "Disable"); } }

            public ReassignmentTechFilterInfo()
            {
            }

            public ReassignmentTechFilterInfo(int iID, string sNumber, string sName, bool bEnabled)
            {
                ID = iID;
                Number = sNumber;
                Name = sName;
                Enabled = bEnabled;
            }
        }

        /// <summary>
        /// Binding row for an activity code category filter, with the same Enable/Disable caption
        /// rule as the technician filter row.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class ActivityCodeCategoryFilterInfo
        {
            public int ID { get; set; }
            public string Code { get; set; }
            public string Description { get; set; }
            public bool Enabled { get; set; }

            public string EnableText { get { return (!Enabled ? "Enable" : "Disable"); } }

            public ActivityCodeCategoryFilterInfo()
            {
            }

            public ActivityCodeCategoryFilterInfo(int iID, string sCode, string sDescription, bool bEnabled)
            {
                ID = iID;
                Code = sCode;
                Description = sDescription;
                Enabled = bEnabled;
            }
        }

        /// <summary>
        /// Binding row for a warehouse. BinCount is kept as the string it was constructed with.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class WarehouseInfo
        {
            public int WarehouseID {get; set; }
            public string WarehouseName {get; set; }
            public string BinCount {get; set; }

            public WarehouseInfo(int iWarehouseID, string sWarehouseName, string sBinCount)
            {
                this.WarehouseID = iWarehouseID;
                this.WarehouseName = sWarehouseName;
                this.BinCount = sBinCount;
            }
        }

        /// <summary>
        /// Enabled is not public, so only the four-argument constructor sets it. Binding sees it
        /// only through EnableText, and the parameterless constructor leaves it false, giving
        /// "Enable".
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class BinInfo
        {
            public int BinID {get; set; }
            public string BinName {get; set; }
            public string StockType {get; set; }
            bool Enabled {get; set; }

            public string EnableText { get { return (!Enabled ? "Enable" : "Disable"); } }

            public BinInfo()
            {
            }

            public BinInfo(int iBinID, string sBinName, string sStockType, bool bEnabled)
            {
                this.BinID = iBinID;
                this.BinName = sBinName;
                this.StockType = sStockType;
                this.Enabled = bEnabled;
            }
        }

        /// <summary>
        /// Has only a parameterless constructor, so its values must be assigned through the
        /// setters, for example with an object initializer.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class TechWarehouseInfo
        {
            public int WarehouseID {get; set; }
            public string WarehouseName {get; set; }
            public string WarehouseDescription {get; set; }
            public bool Enabled {get; set; }

            public TechWarehouseInfo()
            {
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class CallTypeInfo
        {
            public int ID {get; set; }
            public string CallType {get; set; }
            public string Description {get; set; }
            public string Category {get; set; }
            /// <summary>
            /// Builds a resource key from the trimmed, upper-cased category. For example, " svc"
            /// looks up CALLTYPECATEGORY_DESCRIPTION_SVC. A null Category throws, and a key missing
            /// from the resources yields null from GetString.
            /// </summary>
            public string CategoryDescription { get { return AdminStrings.ResourceManager.GetString("CALLTYPECATEGORY_DESCRIPTION_" + this.Category.Trim().ToUpper()); } }
            public bool Enabled {get; set; }

            public CallTypeInfo()
            {
            }

            public CallTypeInfo(int iID, string sCallType, string sDescription, string sCategory, bool bEnabled)
            {
                this.ID = iID;
                this.CallType = sCallType;
                this.Description = sDescription;
                this.Category = sCategory;
                this.Enabled = bEnabled;
            }
        }

        /// <summary>
        /// Binding row for an on-hold code filter, with the same Enable/Disable caption rule as the
        /// other filter rows.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class OnHoldCodeFilterInfo
        {
            public int ID { get; set; }
            public string Code { get; set; }
            public string Description { get; set; }
            public bool Enabled { get; set; }

            public string EnableText { get { return (!Enabled ? "Enable" : "Disable"); } }

            public OnHoldCodeFilterInfo()
            {
            }

            public OnHoldCodeFilterInfo(int iID, string sCode, string sDescription, bool bEnabled)
            {
                ID = iID;
                Code = sCode;
                Description = sDescription;
                Enabled = bEnabled;
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class NoteTypeInfo
        {
            public int NoteTypeID { get; set; }
            public string NoteType { get; set; }
            public string Description { get; set; }
            bool Enabled { get; set; }

            /// <summary>
            /// Note types use show/hide wording instead: an enabled type offers "Hide" and a
            /// disabled one offers "Show".
            /// </summary>
            public string EnableText { get { return (!Enabled ? "Show" : "Hide"); } }

            public NoteTypeInfo(int iNoteTypeID, string sNoteType, string sDescription, bool bEnabled)
            {
                this.NoteTypeID = iNoteTypeID;
                this.NoteType = sNoteType;
                this.Description = sDescription;
                this.Enabled = bEnabled;
            }
        }

        /// <summary>
        /// This method localizes the use custom list config control
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_UseCustomListConfig()
        {
            // The description format takes two arguments here: the menu caption and the product
            // name.
            lblDescription.Text = string.Format(Localization.AdminStrings.DESC_USECUSTOMLISTCONFIG, Localization.AdminStrings.MENU_USECUSTOMLISTCONFIG, "RemoteTech");

            LocalizeControl(lblFilename, "CONFIGURATION_FILE_NAME");
            LocalizeControl(chkUseColors, "USE_BILL_CODE_SETTINGS_AND_PRIROREL_PRIORITY_SETTINGS_CALL_COLORATION");
            LocalizeControl(lblBillCode, "BILL_CODE");
            LocalizeControl(lblRed, "RED");
            LocalizeControl(lblGreen, "GREEN");
            LocalizeControl(lblBlue, "BLUE");
            LocalizeControl(btnAddBillCodeColor, "ADD");
        }

        /// <summary>
        /// Besides the filename and color flag, this rebuilds the bill-code dropdown and both color
        /// lists. The bill-code color button and the delete command rerun it after every change, so
        /// the screen reflects the rows just written.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_UseCustomListConfig()
        {
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;

            pnlUseCustomListConfig.Visible = true;

            Dictionary<string, string> options;
            bool bOverridden = false;
            Globals.Configuration.LoadFeatureOptions(Constants.RTFeatures.UseCustomListConfig, iCurrentTechID, out options, out bOverridden);

            if (iCurrentTechID != Basic.IDNull)
            {
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = bOverridden;
                pnlUseCustomListConfig.Enabled = bOverridden;
            }
            else
            {
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlUseCustomListConfig.Enabled = true;
            }

            // Refills the dropdown with only those bill codes that have no color row yet.
            LoadBillCodes();

            // Color editing is shown only on the global screen, because new color rows are
            // inserted with a NULL TechnicianID.
            lblBillCode.Visible = (iCurrentTechID == Basic.IDNull);
            ddlBillCode.Visible = (iCurrentTechID == Basic.IDNull);
            lblRed.Visible = (iCurrentTechID == Basic.IDNull);
            txtRed.Visible = (iCurrentTechID == Basic.IDNull);
            lblGreen.Visible = (iCurrentTechID == Basic.IDNull);
            txtGreen.Visible = (iCurrentTechID == Basic.IDNull);
            lblBlue.Visible = (iCurrentTechID == Basic.IDNull);
            txtBlue.Visible = (iCurrentTechID == Basic.IDNull);
            btnAddBillCodeColor.Visible = (iCurrentTechID == Basic.IDNull);
            lstBillCodeColors.Visible = (iCurrentTechID == Basic.IDNull);
            lstPriorityColors.Visible = (iCurrentTechID == Basic.IDNull);

            // The RGB inputs go back to 0 on every load, including the reload that follows adding
            // a color.
            txtRed.Text = "0";
            txtGreen.Text = "0";
            txtBlue.Text = "0";

            List<CodeColor> billcodeColors = new List<CodeColor>();
            List<CodeColor> priorityColors = new List<CodeColor>();

            Globals.Configuration.ResetCallListColorOverrides();
            foreach (KeyValuePair<string, string> kvpCodeColor in Globals.Configuration.CallListColorOverrides)
            {
                // Keys beginning with "bc" are bill-code colors with that prefix removed, so
                // "bcABC" becomes code "ABC". Every other key is treated as a priority color with
                // its first character dropped, so "p3" becomes "3". A "#" is prefixed to each
                // stored hex value, turning "FF8000" into "#FF8000" for use as a CSS color.
                if (kvpCodeColor.Key.StartsWith("bc"))
                {
                    billcodeColors.Add(new CodeColor(kvpCodeColor.Key.Substring(2), "#" + kvpCodeColor.Value));
                }
                else
                {
                    priorityColors.Add(new CodeColor(kvpCodeColor.Key.Substring(1), "#" + kvpCodeColor.Value));
                }
            }

            lstBillCodeColors.DataSource = billcodeColors;
            lstBillCodeColors.DataBind();
            lstPriorityColors.DataSource = priorityColors;
            lstPriorityColors.DataBind();

            // This indexer throws if the loaded options have no Filename entry.
            txtFilename.Text = options["Filename"];
            chkUseColors.Checked = (options["UseColors"] == "1");
        }

        /// <summary>
        /// Starts from the currently loaded options so that entries this screen doesn't edit are
        /// written back unchanged.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_UseCustomListConfig()
        {
            if (chkOverrideGlobalSettings.Checked || iCurrentTechID == Basic.IDNull)
            {
                Dictionary<string, string> options = new Dictionary<string, string>();
                bool bOverridden;
                Globals.Configuration.LoadFeatureOptions(Constants.RTFeatures.UseCustomListConfig, iCurrentTechID, out options, out bOverridden);

                // When a technician turns on the override for the first time, the loaded
                // dictionary is the global set. It is emptied so only the two edited values are
                // stored for that technician.
                if (chkOverrideGlobalSettings.Checked && !bOverridden)
                {
                    options.Clear();
                    options.Add("Filename", txtFilename.Text);
                    options.Add("UseColors", chkUseColors.Checked ? "1" : "0");
                }
                else
                {
                    // Otherwise both values are updated in place, keeping every other key that was
                    // loaded.
                    options["Filename"] = txtFilename.Text;
                    options["UseColors"] = chkUseColors.Checked ? "1" : "0";
                }

                Globals.Configuration.SaveFeatureOptions(Constants.RTFeatures.UseCustomListConfig, iCurrentTechID, options);
            }
            else
            {
                Globals.Configuration.ClearFeatureOptions(Constants.RTFeatures.UseCustomListConfig, iCurrentTechID);
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        private class CodeColor
        {
            public string Code { get; set; }
            public string Color { get; set; }

            public CodeColor(string sCode, string sColor)
            {
                this.Code = sCode;
                this.Color = sColor;
            }
        }

        /// <summary>
        /// Lists active bill codes ordered by code, showing "CODE - Description" and using the code
        /// as the value. Any RTFeatureOptions name for this feature other than Enabled, Filename
        /// and UseColors counts as an already colored bill code and is excluded. The finally block
        /// closes the results whether or not the query or loop fails.
        /// </summary>
        private void LoadBillCodes()
        {
            Results results = null;

            ddlBillCode.Items.Clear();

            try
            {
                SQLString sql = new SQLString();
                sql.Append("\nSELECT bc.BillCode, bc.Description" +
                           "\nFROM SCBillCodes bc" +
                           "\nWHERE bc.Active = 1" +
                           "\n    AND bc.BillCode NOT IN (SELECT Name FROM RTFeatureOptions WHERE Name NOT IN ('Enabled','Filename','UseColors') AND RTFeatureID = " + (int)Constants.RTFeatures.UseCustomListConfig + ")" +
                           "\nORDER BY bc.BillCode");

                if (Connection.ExecuteSQLStringWithRs(sql, out results))
                {
                    // Each pass reads the current record before MoveNext advances, so the loop
                    // stops once HasMoreRecords reports the end.
                    while (results.HasMoreRecords())
                    {
                        ddlBillCode.Items.Add(new ListItem(results.FieldValueString("BillCode") + " - " + results.FieldValueString("Description"), results.FieldValueString("BillCode")));
                        results.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(results);
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstBillCodeColors_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // The header row gets localized column captions. Data rows, both plain and
            // alternating, get a localized delete button and a color label.
            if (e.Item.ItemType == ListItemType.Header)
            {
                LocalizeControl((Label)e.Item.FindControl("lblBillCode"), "BILL_CODE");
                LocalizeControl((Label)e.Item.FindControl("lblColor"), "COLOR");
                LocalizeControl((Label)e.Item.FindControl("lblAction"), "ACTION");
            }

            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                LocalizeControl((Button)e.Item.FindControl("btnDelete"), "DELETE");

                // The label's own text is reused as its CSS color. A label reading "#00FF00" gets
                // style "color:#00FF00;", so the code is shown in its color.
                Label lblColor = (Label)e.Item.FindControl("lblColor");
                lblColor.Attributes.Add("style", "color:" + lblColor.Text + ";");
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstPriorityColors_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Header)
            {
                LocalizeControl((Label)e.Item.FindControl("lblPriority"), "PRIORITY");
                LocalizeControl((Label)e.Item.FindControl("lblColor"), "COLOR");
            }

            // Priority rows have no delete button, so only the label coloring is applied.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                Label lblColor = (Label)e.Item.FindControl("lblColor");
                lblColor.Attributes.Add("style", "color:" + lblColor.Text + ";");
            }
        }

        /// <summary>
        /// CommandArgument carries the option name, which is the bill code, to delete. The WHERE
        /// clause matches only feature and name, so rows with that name are removed for every
        /// technician. The reload puts the code back into the dropdown, and any failure is wrapped
        /// and shown through DisplayError.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstBillCodeColors_ItemCommand(object sender, DataListCommandEventArgs e)
        {
            try
            {
                SQLStatement sql = new SQLStatement("RTFeatureOptions");
                sql.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = [@Name]");
                sql.Where.addInt("@RTFeatureID", (int)Constants.RTFeatures.UseCustomListConfig);
                sql.Where.addString("@Name", e.CommandArgument.ToString());

                Connection.ExecuteStatement(sql, SQLStatement.StatementType.Delete);

                Globals.Configuration.ResetCallListColorOverrides();
                LoadOption_UseCustomListConfig();
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(new ApplicationException(Localization.AdminStrings.COULD_NOT_DELETE_COLOR, ex));
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnAddBillCodeColor_Click(object sender, EventArgs e)
        {
            try
            {
                // int.Parse throws on empty or non-numeric input. The catch below reports that as
                // the add-color error instead of the range message.
                int iRed = int.Parse(txtRed.Text);
                int iGreen = int.Parse(txtGreen.Text);
                int iBlue = int.Parse(txtBlue.Text);

                // Each channel must fit in one byte so it formats as exactly two hex digits.
                if (iRed < 0 || iRed > 255 || iGreen < 0 || iGreen > 255 || iBlue < 0 || iBlue > 255)
                {
                    Globals.Environment.MsgBox(Localization.AdminStrings.COLOR_VALUE_MUST_BE_BETWEEN_0_AND_255);
                }
                else
                {
                    SQLStatement sql = new SQLStatement("RTFeatureOptions");
                    sql.add("RTFeatureID", (int)Constants.RTFeatures.UseCustomListConfig);
                    // A NULL TechnicianID makes the color row global rather than tied to one
                    // technician.
                    sql.addPreparedString("TechnicianID", "NULL");
                    sql.addString("Name", ddlBillCode.SelectedValue);
                    // X2 gives two upper-case hex digits per channel, so 255, 128, 0 is stored as
                    // "FF8000". The "#" is added when the lists are loaded.
                    sql.addString("Value", iRed.ToString("X2") + iGreen.ToString("X2") + iBlue.ToString("X2"));

                    Connection.ExecuteStatement(sql, SQLStatement.StatementType.Insert, false);

                    // After the insert, the reload drops the newly colored code from the dropdown
                    // and clears the RGB inputs back to 0.
                    Globals.Configuration.ResetCallListColorOverrides();
                    LoadOption_UseCustomListConfig();
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(new ApplicationException(Localization.AdminStrings.COULD_NOT_ADD_BILL_CODE_COLOR, ex));
            }
        }
    }
}
