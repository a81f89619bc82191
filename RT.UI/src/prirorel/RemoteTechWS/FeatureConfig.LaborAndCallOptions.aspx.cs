/*
 * Drives the option pages of the RemoteTech feature configuration form for advanced labor options,
 * assists, attachments, call creation and call reassignment. Each feature follows the same cycle.
 * A Localize_ method sets the captions. A LoadOption_ method shows the feature's panel and fills
 * its controls from Configuration.LoadFeatureOptions. A SaveOption_ method either writes the
 * controls back as a name-to-string dictionary of "1"/"0" flags and codes, or clears the
 * technician's stored options. iCurrentTechID selects the global settings (0) or one technician,
 * and chkOverrideGlobalSettings decides whether a technician's own values are editable and saved.
 * Call reassignment adds a second view that lists active technicians and edits the stored
 * comma-separated TechIDs value in RTFeatureOptions directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DG.DB;
using DG.DB.Utils;

using Globals;

using prirorel.ServerBLObjects;

using RT.Localization;

namespace prirorel.RemoteTechWS
{
    /// <summary>
    /// RemoteTech Feature Configuration page
    /// </summary>
    public partial class FeatureConfig : DGPage
    {
        #region Events

        /// <summary>
        /// Overrides global feature settings
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkOverrideGlobalSettings_CheckedChanged(object sender, EventArgs e)
        {
            // Reacts only when a technician is selected; in the global view the load methods keep
            // the feature panel enabled and the override box disabled, so this checkbox has
            // nothing to toggle there.
            if (iCurrentTechID != Basic.IDNull)
            {
                // enmCurrentFeature picks the panel of the feature being shown. Checking the box
                // makes that panel editable for the technician, and unchecking it locks the panel
                // so the loaded values cannot be changed.
                switch (enmCurrentFeature)
                {
                    case Constants.RTFeatures.AllowLaborEdit:
                        pnlAllowLaborEdit.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AllowCallReassignment:
                        pnlAllowCallReassignment.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.SortCallsByCallOrder:
                        pnlSortCallsByCallOrder.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.UseCustomListConfig:
                        pnlUseCustomListConfig.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.ShowCallNotes:
                        pnlShowCallNotes.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AllowWHTransfers:
                        // For warehouse transfers the warehouse list is reloaded before the
                        // panel's enabled state changes.
                        RefreshWarehouseList();
                        pnlAllowWHTransfers.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.CompletionOptions:
                        pnlCompletionOptions.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AllowReceivedTimeEdit:
                        pnlReceivedTimeEdit.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.ShowItemPrices:
                        pnlShowItemPrices.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.ExtendedWarehouseSupport:
                        pnlExtendedWarehouseSupport.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.ExtendedInventorySupport:
                        pnlExtendedInventorySupport.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.SendTextMessages:
                        pnlSendTextMessages.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AllowTimeEntry:
                        pnlAllowTimeEntry.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.LCOverrides_OnHoldCodes:
                        pnlLC_OHC.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AllowAssists:
                        pnlAllowAssists.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AdvancedLaborOptions:
                        pnlAdvancedLaborOptions.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    // ShowPosturePic and ShowDirections have no panel here, so the checkbox change
                    // has no visible effect for them.
                    case Constants.RTFeatures.ShowPosturePic:
                        break;
                    case Constants.RTFeatures.ShowDirections:
                        break;
                    case Constants.RTFeatures.AllowGroupView:
                        pnlGroupView.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AllowQuickLabor:
                        pnlQuickLabor.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.LCOverrides_CallTypes:
                        pnlLC_CallType.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.BarcodingSupport:
                        pnlBarcodingSupport.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                    case Constants.RTFeatures.AllowAttachments:
                        pnlAllowAttachments.Enabled = chkOverrideGlobalSettings.Checked;
                        break;
                }
            }
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Filters configuration records based on executed option.
        /// Currently, checks only for technician id
        /// </summary>
        private string TechnicianString
        {
            get
            {
                // Supplies the comparison placed before the technician parameter in a WHERE
                // clause. A null ID needs "IS" because in SQL "= NULL" never matches. For example,
                // the global view yields "TechnicianID IS [@TechnicianID]" and a technician view
                // yields "TechnicianID = [@TechnicianID]".
                return iCurrentTechID == Basic.IDNull ? "TechnicianID IS " : "TechnicianID = ";
            }
        }

        /// <summary>
        /// Indicates that the global option is overriden
        /// </summary>
        private bool OverrideGlobalSettings
        {
            get
            {
                // True only when the box is both enabled and checked; the load methods disable it
                // in the global view, so there this is false even if the box is checked.
                return chkOverrideGlobalSettings.Enabled && chkOverrideGlobalSettings.Checked;
            }
        }

        #endregion

        #region Advanced - Labor Options

        /// <summary>
        /// Loads the content of the page
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AdvancedLaborOptions()
        {
            // The description resource is a format string whose first placeholder receives the
            // feature's menu caption.
            lblDescription.Text = string.Format(AdminStrings.DESC_ADVANCEDLABOROPTIONS, AdminStrings.MENU_ADVANCEDLABOROPTIONS);
            // Each control gets its caption from the named localization resource key.
            LocalizeControl(chkUndispatchPreArrival, "ALLOW_UNDISPATCH_PRIOR_TO_ARRIVE");
            LocalizeControl(optRemovePartialLabors, "REMOVE_PARTIAL_LABOR_RECORDS");
            LocalizeControl(optCompletePartialLabors, "COMPLETE_PARTIAL_LABOR_RECORDS");
            LocalizeControl(optReplacePartialLabors, "REPLACE_PARTIAL_LABOR_RECORDS_WITH");
            LocalizeControl(chkUndispatchPostCompletion, "UNDISPATCH_UPON_DEPARTURE");
            LocalizeControl(chkReDispatch, "ALLOW_REDISPATCH_TO_CALLS");
            LocalizeControl(chkReArrivalAndDeparture, "ALLOW_REARRIVAL_AND_REDEPARTURE_TO_CALLS");
        }

        /// <summary>
        /// Loads the content of the page based on options
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AdvancedLaborOptions()
        {
            // Advanced labor options cannot be turned off. The enabled box is forced on and locked
            // so that only the sub-options vary. SaveOption_AdvancedLaborOptions re-enables the
            // box at its end.
            chkEnabled.Checked = true;
            chkEnabled.Enabled = false;
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlAdvancedLaborOptions.Visible = true;

            Dictionary<string, string> Options;
            bool isOverridden;
            // Options receives the stored values by name, and isOverridden sets the override box
            // for a technician.
            Configuration.LoadFeatureOptions(Constants.RTFeatures.AdvancedLaborOptions, iCurrentTechID, out Options, out isOverridden);

            // With a technician selected, the override box shows the stored state and the panel is
            // editable only if the settings are overridden. With ID 0 (global) the box is
            // unchecked and locked and the panel is always editable.
            if (iCurrentTechID != 0)
            {
                this.chkOverrideGlobalSettings.Enabled = true;
                this.chkOverrideGlobalSettings.Checked = isOverridden;
                this.pnlAdvancedLaborOptions.Enabled = isOverridden;
            }
            else
            {
                this.chkOverrideGlobalSettings.Checked = false;
                this.chkOverrideGlobalSettings.Enabled = false;
                this.pnlAdvancedLaborOptions.Enabled = true;
            }
            // The drop-down is filled before the stored replacement code is selected, because
            // SelectedValue can only pick an item that already exists.
            AdvancedLaborOptions_LoadActivityCodes();
            
            // The dictionary indexer throws KeyNotFoundException on a missing name, so the loaded
            // options must contain every key read here. Only the exact value "1" counts as
            // checked.
            chkUndispatchPreArrival.Checked = Options["UndispatchPreArrival"] == "1";
            chkUndispatchPostCompletion.Checked = Options["UndispatchPostCompletion"] == "1";

            // Maps the stored code to one radio button: "1" complete, "2" replace (the
            // activity-code drop-down is enabled only here), "3" remove. Any other value leaves
            // the radio buttons as they were.
            switch (Options["PartialLaborOption"])
            {
                case "1":
                    optCompletePartialLabors.Checked = true;
                    optReplacePartialLabors.Checked = false;
                    this.ddlReplacementActivityCode.Enabled = false;
                    optRemovePartialLabors.Checked = false;
                    break;
                case "2":
                    optCompletePartialLabors.Checked = false;
                    optReplacePartialLabors.Checked = true;
                    this.ddlReplacementActivityCode.Enabled = true;
                    optRemovePartialLabors.Checked = false;
                    break;
                case "3":
                    optCompletePartialLabors.Checked = false;
                    optReplacePartialLabors.Checked = false;
                    this.ddlReplacementActivityCode.Enabled = false;
                    optRemovePartialLabors.Checked = true;
                    break;
            }
            // An empty stored code leaves the drop-down on its default selection after the reload.
            if (!string.IsNullOrEmpty(Options["ReplacementActivityCodeID"]))
            {
                this.ddlReplacementActivityCode.SelectedValue = Options["ReplacementActivityCodeID"];
            }

            chkReDispatch.Checked = Options["ReDispatch"] == "1";
            chkReArrivalAndDeparture.Checked = Options["ReArrivalAndDeparture"] == "1";

            // The partial-labor choices only apply when undispatching before arrival is allowed,
            // so this final pass overrides the enabled states set in the switch. Example:
            // PartialLaborOption "2" with UndispatchPreArrival "0" leaves all three radio buttons
            // and the drop-down disabled.
            optCompletePartialLabors.Enabled = chkUndispatchPreArrival.Checked;
            optReplacePartialLabors.Enabled = chkUndispatchPreArrival.Checked;
            this.ddlReplacementActivityCode.Enabled = chkUndispatchPreArrival.Checked && optReplacePartialLabors.Checked;
            optRemovePartialLabors.Enabled = chkUndispatchPreArrival.Checked;
        }

        /// <summary>
        /// Saves the current entries
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AdvancedLaborOptions()
        {
            // The values are written for the global view, or for a technician who overrides the
            // global settings. Otherwise the technician's stored options are cleared, so the
            // technician no longer has values of their own.
            if (this.chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                Dictionary<string, string> Options = new Dictionary<string, string>();

                Options.Add("UndispatchPreArrival", chkUndispatchPreArrival.Checked ? "1" : "0");
                Options.Add("UndispatchPostCompletion", chkUndispatchPostCompletion.Checked ? "1" : "0");
                // The nested conditional gives complete → "1", replace → "2", and anything else →
                // "3". When no radio button is checked, "3" (remove) is saved.
                Options.Add("PartialLaborOption", optCompletePartialLabors.Checked ? "1" : optReplacePartialLabors.Checked ? "2" : "3");
                // The selected code is saved even when the drop-down is disabled. A DropDownList
                // with no items returns an empty string, which the load step then skips.
                Options.Add("ReplacementActivityCodeID", this.ddlReplacementActivityCode.SelectedValue);
                Options.Add("ReDispatch", this.chkReDispatch.Checked ? "1" : "0");
                Options.Add("ReArrivalAndDeparture", this.chkReArrivalAndDeparture.Checked ? "1" : "0");

                Configuration.SaveFeatureOptions(Constants.RTFeatures.AdvancedLaborOptions, iCurrentTechID, Options);
            }
            else
            {
                Configuration.ClearFeatureOptions(Constants.RTFeatures.AdvancedLaborOptions, iCurrentTechID);
            }
            // Re-enables the box that LoadOption_AdvancedLaborOptions locked.
            chkEnabled.Enabled = true;
        }

        /// <summary>
        /// Load the activity codes
        /// </summary>
        private void AdvancedLaborOptions_LoadActivityCodes()
        {
            System.Collections.ArrayList alActivityCodes;
            ServerBLObjects.SBL_TimeCard sbl_tc = new ServerBLObjects.SBL_TimeCard();
            // Fills alActivityCodes with ActivityCode objects; the list is cleared afterwards so
            // repeated loads do not duplicate entries.
            sbl_tc.LoadActivityCodes(out alActivityCodes, false, true);
            this.ddlReplacementActivityCode.Items.Clear();

            foreach (ServerBLObjects.ActivityCode ac in alActivityCodes)
            {
                // Only codes that require none of customer, description or sales rep are offered
                // as replacement codes.
                if (!ac.RequireCustomer && !ac.RequireDescription && !ac.RequireSalesRep)
                {
                    // The item text reads "Code - Description", and the value is the numeric ID as
                    // a string, matching the saved ReplacementActivityCodeID.
                    System.Web.UI.WebControls.ListItem Item = new System.Web.UI.WebControls.ListItem(ac.Code + " - " + ac.Description, ac.ActivityCodeID.ToString());
                    this.ddlReplacementActivityCode.Items.Add(Item);
                }
            }
        }

        /// <summary>
        /// Change Undispatch Pre ArrivalOption
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkUndispatchPreArrival_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same rule as the end of LoadOption_AdvancedLaborOptions when the box
            // changes on postback: the three radio buttons follow the box, and the drop-down also
            // needs the replace option.
            optCompletePartialLabors.Enabled = chkUndispatchPreArrival.Checked;
            optReplacePartialLabors.Enabled = chkUndispatchPreArrival.Checked;
            this.ddlReplacementActivityCode.Enabled = chkUndispatchPreArrival.Checked && optReplacePartialLabors.Checked;
            optRemovePartialLabors.Enabled = chkUndispatchPreArrival.Checked;
        }

        /// <summary>
        /// Change Partial Labor option
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void optPartialLaborOptions_CheckedChanged(object sender, EventArgs e)
        {
            // Only the replace option uses an activity code, so the drop-down's enabled state
            // follows that radio button alone.
            this.ddlReplacementActivityCode.Enabled = optReplacePartialLabors.Checked;
        }

        #endregion

        #region Allow Assists

        /// <summary>
        /// Loads the content of the page
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowAssists()
        {
            // Fills the description format string with the feature's menu caption.
            lblDescription.Text = string.Format(AdminStrings.DESC_ALLOWASSISTS, AdminStrings.MENU_ALLOWASSISTS);
            LocalizeControl(chkEditAssistants, "EDIT_CALL_ASSISTANTS");
        }

        /// <summary>
        /// Loads the content of the page based on options
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowAssists()
        {
            // Unlike advanced labor options, this feature does not force the enabled box, so the
            // options container follows whatever state that box already has.
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlAllowAssists.Visible = true;

            Dictionary<string, string> Options;
            bool isOverridden;
            Configuration.LoadFeatureOptions(Constants.RTFeatures.AllowAssists, iCurrentTechID, out Options, out isOverridden);

            // Same rule as the other features: a technician's panel is editable only when the
            // settings are overridden, and the global panel is always editable.
            if (iCurrentTechID != 0)
            {
                this.chkOverrideGlobalSettings.Enabled = true;
                this.chkOverrideGlobalSettings.Checked = isOverridden;
                this.pnlAllowAssists.Enabled = isOverridden;
            }
            else
            {
                this.chkOverrideGlobalSettings.Checked = false;
                this.chkOverrideGlobalSettings.Enabled = false;
                this.pnlAllowAssists.Enabled = true;
            }
            // "1" checks the box; any other stored value leaves it unchecked.
            chkEditAssistants.Checked = Options["EditAssistants"] == "1";
        }

        /// <summary>
        /// Saves the current entries
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowAssists()
        {
            // Writes the single flag when the settings are global or overridden, and otherwise
            // clears the technician's options.
            if (this.chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                Dictionary<string, string> Options = new Dictionary<string, string>();

                Options.Add("EditAssistants", chkEditAssistants.Checked ? "1" : "0");

                Configuration.SaveFeatureOptions(Constants.RTFeatures.AllowAssists, iCurrentTechID, Options);
            }
            else
            {
                Configuration.ClearFeatureOptions(Constants.RTFeatures.AllowAssists, iCurrentTechID);
            }
        }

        #endregion

        #region Allow Attachments

        /// <summary>
        /// Loads the content of the page
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowAttachments()
        {
            // Fills the description format string with the feature's menu caption.
            lblDescription.Text = string.Format(AdminStrings.DESC_ALLOWATTACHMENTS, AdminStrings.MENU_ALLOWATTACHMENTS);
            LocalizeControl(chkAttachments_CanAdd, "ALLOW_ADDING_NEW_ATTACHMENTS");
            // chkAttachmentes_Label carries the heading caption placed before the per-type boxes.
            LocalizeControl(chkAttachmentes_Label, "ALLOW_ATTACHMENTS_FOR");
            LocalizeControl(chkAttachments_ServiceCalls, "SERVICE_CALLS");
            LocalizeControl(chkAttachments_Equipments, "EQUIPMENT");
            LocalizeControl(chkAttachments_Contracts, "CONTRACTS");
            LocalizeControl(chkAttachments_Customers, "CUSTOMERS");
            LocalizeControl(chkAttachments_Models, "MODELS");
            LocalizeControl(chkAttachments_Items, "ITEMS");
        }

        /// <summary>
        /// Loads the content of the page based on options
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowAttachments()
        {
            // The options container follows the existing enabled state, and the attachments panel
            // is shown.
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlAllowAttachments.Visible = true;

            Dictionary<string, string> Options;
            bool isOverridden;
            // Loads the stored attachment flags, plus whether the technician overrides them.
            Configuration.LoadFeatureOptions(Constants.RTFeatures.AllowAttachments, iCurrentTechID, out Options, out isOverridden);

            // A technician's panel is editable only when the settings are overridden; the global
            // panel is always editable.
            if (iCurrentTechID != 0)
            {
                this.chkOverrideGlobalSettings.Enabled = true;
                this.chkOverrideGlobalSettings.Checked = isOverridden;
                this.pnlAllowAttachments.Enabled = isOverridden;
            }
            else
            {
                this.chkOverrideGlobalSettings.Checked = false;
                this.chkOverrideGlobalSettings.Enabled = false;
                this.pnlAllowAttachments.Enabled = true;
            }
            // Each attachment target has its own flag. Every name read here must be present in the
            // loaded options, or the indexer throws.
            chkAttachments_CanAdd.Checked = Options["CanAdd"] == "1";
            chkAttachments_ServiceCalls.Checked = Options["ServiceCalls"] == "1";
            chkAttachments_Customers.Checked = Options["Customers"] == "1";
            chkAttachments_Models.Checked = Options["Models"] == "1";
            chkAttachments_Items.Checked = Options["Items"] == "1";
            chkAttachments_Contracts.Checked = Options["Contracts"] == "1";
            chkAttachments_Equipments.Checked = Options["Equipments"] == "1";
        }

        /// <summary>
        /// Saves the current entries
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowAttachments()
        {
            // Writes all seven flags as "1"/"0" when the settings are global or overridden, and
            // otherwise clears the technician's options.
            if (this.chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                Dictionary<string, string> Options = new Dictionary<string, string>();

                Options.Add("CanAdd", chkAttachments_CanAdd.Checked ? "1" : "0");
                Options.Add("ServiceCalls", chkAttachments_ServiceCalls.Checked ? "1" : "0");
                Options.Add("Customers", chkAttachments_Customers.Checked ? "1" : "0");
                Options.Add("Models", chkAttachments_Models.Checked ? "1" : "0");
                Options.Add("Items", chkAttachments_Items.Checked ? "1" : "0");
                Options.Add("Contracts", chkAttachments_Contracts.Checked ? "1" : "0");
                Options.Add("Equipments", chkAttachments_Equipments.Checked ? "1" : "0");

                Configuration.SaveFeatureOptions(Constants.RTFeatures.AllowAttachments, iCurrentTechID, Options);
            }
            else
            {
                Configuration.ClearFeatureOptions(Constants.RTFeatures.AllowAttachments, iCurrentTechID);
            }
        }

        #endregion

        #region Allow Call Create

        /// <summary>
        /// Loads the content of the page
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowCallCreate()
        {
            // This description takes a third placeholder, filled with the product name.
            lblDescription.Text = string.Format(AdminStrings.DESC_ALLOWCALLCREATE, AdminStrings.MENU_ALLOWCALLCREATE, "RemoteTech");
        }

        /// <summary>
        /// Loads the content of the page based on options
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowCallCreate()
        {
            
        }

        /// <summary>
        /// Saves the current entries
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowCallCreate()
        {
            
        }

        #endregion

        #region Allow Call Reassignment

        /// <summary>
        /// Loads the content of the page
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowCallReassignment()
        {
            // Fills the description and the captions of the reassignment controls and the back
            // button.
            lblDescription.Text = string.Format(AdminStrings.DESC_ALLOWCALLREASSIGNMENT, AdminStrings.MENU_ALLOWCALLREASSIGNMENT);
            LocalizeControl(chkAllowOnHoldReassignment, "ALLOW_REASSIGNMENT_OF_ON_HOLD_CALLS");
            LocalizeControl(chkAllowGroupReassignment, "ALLOW_REASSIGNMENT_TOFROM_SHARED_GROUP_TECHNICIANS");
            LocalizeControl(lblReassignmentTechnicians, "ADDITIONAL_TECHNICIANS");
            LocalizeControl(optReassignmentNone, "NONE");
            LocalizeControl(optReassignmentUnassigned, "SYSTEM_UNASSIGNED_TECHNICIAN");
            LocalizeControl(optReassignmentManagementTeam, "MANAGEMENT_TEAM");
            LocalizeControl(optReassignmentAllTechnicians, "ALL_TECHNICIANS");
            LocalizeControl(optReassignmentCustom, "CUSTOM");
            LocalizeControl(btnReassignmentBack, "BACK");
        }

        /// <summary>
        /// Loads the content of the page based on options
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowCallReassignment()
        {
            // Shows the settings view and hides the custom technician list. This lets the method
            // also serve as the return path from that list through btnReassignmentBack_Click.
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlAllowCallReassignment.Visible = true;
            pnlReassignmentSettings.Visible = true;
            pnlReassignmentCustomFilter.Visible = false;

            Dictionary<string, string> Options;
            bool isOverridden;
            // Loads the reassignment options, plus whether the technician overrides them.
            Configuration.LoadFeatureOptions(Constants.RTFeatures.AllowCallReassignment, iCurrentTechID, out Options, out isOverridden);

            // A technician's panel is editable only when the settings are overridden; the global
            // panel is always editable.
            if (iCurrentTechID != 0)
            {
                this.chkOverrideGlobalSettings.Enabled = true;
                this.chkOverrideGlobalSettings.Checked = isOverridden;
                this.pnlAllowCallReassignment.Enabled = isOverridden;
            }
            else
            {
                this.chkOverrideGlobalSettings.Checked = false;
                this.chkOverrideGlobalSettings.Enabled = false;
                this.pnlAllowCallReassignment.Enabled = true;
            }

            // TechIDs encodes the target choice: "" none, "unassigned", "team", "all", or any
            // other value as a custom comma-separated list of technician IDs. For example, "12,40"
            // selects Custom.
            switch (Options["TechIDs"])
            {
                case "":
                    this.optReassignmentNone.Checked = true;
                    this.optReassignmentUnassigned.Checked = false;
                    this.optReassignmentManagementTeam.Checked = false;
                    this.optReassignmentAllTechnicians.Checked = false;
                    this.optReassignmentCustom.Checked = false;
                    break;
                case "all":
                    this.optReassignmentNone.Checked = false;
                    this.optReassignmentUnassigned.Checked = false;
                    this.optReassignmentManagementTeam.Checked = false;
                    this.optReassignmentAllTechnicians.Checked = true;
                    this.optReassignmentCustom.Checked = false;
                    break;
                case "team":
                    this.optReassignmentNone.Checked = false;
                    this.optReassignmentUnassigned.Checked = false;
                    this.optReassignmentManagementTeam.Checked = true;
                    this.optReassignmentAllTechnicians.Checked = false;
                    this.optReassignmentCustom.Checked = false;
                    break;
                case "unassigned":
                    this.optReassignmentNone.Checked = false;
                    this.optReassignmentUnassigned.Checked = true;
                    this.optReassignmentManagementTeam.Checked = false;
                    this.optReassignmentAllTechnicians.Checked = false;
                    this.optReassignmentCustom.Checked = false;
                    break;
                default:
                    this.optReassignmentNone.Checked = false;
                    this.optReassignmentUnassigned.Checked = false;
                    this.optReassignmentManagementTeam.Checked = false;
                    this.optReassignmentAllTechnicians.Checked = false;
                    this.optReassignmentCustom.Checked = true;

                    // The custom list is copied into the hidden field so that
                    // SaveOption_AllowCallReassignment can write it back unchanged across
                    // postbacks.
                    this.hReassignmentCustomFilter.Value = Options["TechIDs"];
                    break;
            }

            // The stored flags are restored before the group-view check, so the group box keeps
            // its stored value even when it ends up disabled.
            chkAllowOnHoldReassignment.Checked = Options["AllowOnHoldReassignment"] == "1";
            chkAllowGroupReassignment.Checked = Options["AllowGroupReassignment"] == "1";
            // Group reassignment is editable only when the AllowGroupView feature's global Enabled
            // option is "1".
            if (Configuration.GetOption(Constants.RTFeatures.AllowGroupView, "Enabled") == "1")
            {
                chkAllowGroupReassignment.Enabled = true;
                this.litAllowGroupReassignment.Text = string.Empty;
                this.litAllowGroupReassignment.Visible = false;
            }
            else
            {
                chkAllowGroupReassignment.Enabled = false;
                // Builds an HTML note from localized strings that names the menu path of the
                // group-view feature and says it is not currently allowed.
                this.litAllowGroupReassignment.Text = string.Format("<br /><b><i>{0} > {1}</i> {2} </b>", AdminStrings.MENU_SERVICECALLS, AdminStrings.MENU_ALLOWGROUPVIEW, AdminStrings.IS_NOT_CURRENTLY_ALLOWED);
                this.litAllowGroupReassignment.Visible = true;
            }
        }

        /// <summary>
        /// Saves the current entries
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowCallReassignment()
        {
            if (this.chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                // The checks run in the same order as the load switch. Example: Management team
                // checked gives "team", and Custom falls through to the hidden field's list, such
                // as "12,40".
                string strTechIDs = (
                    optReassignmentNone.Checked ? "" :
                    optReassignmentUnassigned.Checked ? "unassigned" :
                    optReassignmentManagementTeam.Checked ? "team" :
                    optReassignmentAllTechnicians.Checked ? "all" :
                    hReassignmentCustomFilter.Value);

                Dictionary<string, string> Options = new Dictionary<string, string>();

                // The three values saved here are exactly the names read back by
                // LoadOption_AllowCallReassignment.
                Options.Add("TechIDs", strTechIDs);
                Options.Add("AllowOnHoldReassignment", chkAllowOnHoldReassignment.Checked ? "1" : "0");
                Options.Add("AllowGroupReassignment", chkAllowGroupReassignment.Checked ? "1" : "0");

                Configuration.SaveFeatureOptions(Constants.RTFeatures.AllowCallReassignment, iCurrentTechID, Options);
            }
            else
            {
                Configuration.ClearFeatureOptions(Constants.RTFeatures.AllowCallReassignment, iCurrentTechID);
            }
        }

        /// <summary>
        /// Show Reassignment Custom filter
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnReassignmentCustomFilter_Click(object sender, EventArgs e)
        {
            try
            {
                // Acts only when Custom is selected. The current settings are saved first, so the
                // stored TechIDs value matches the screen before the list view reads and edits it
                // directly.
                if (this.optReassignmentCustom.Checked)
                {
                    // Persist the current selection
                    SaveOption_AllowCallReassignment();
                    
                    // Disable global override selection and refresh the input options
                    this.chkOverrideGlobalSettings.Enabled = false;
                    // Swaps the settings view for the technician list; the override box stays
                    // locked while the list is open.
                    this.pnlReassignmentSettings.Visible = false;
                    this.pnlReassignmentCustomFilter.Visible = true;

                    LoadReassignmentTechFilter();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown on the page instead of propagating out of the click handler.
                Globals.Environment.DisplayError(ex);
            }
        }

        /// <summary>
        /// Returns from the custom technician list by reloading the reassignment page. This shows
        /// the settings view again, hides the list and resets the override box from the stored
        /// values.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnReassignmentBack_Click(object sender, EventArgs e)
        {
            try
            {
                LoadOption_AllowCallReassignment();
            }
            catch (Exception exc)
            {
                Globals.Environment.DisplayError(exc);
            }
        }

        /// <summary>
        /// Loads the reassignment tech filter
        /// </summary>
        private void LoadReassignmentTechFilter()
        {
            // The results object is closed in the finally block even when the query or the reading
            // loop throws.
            List<ReassignmentTechFilterInfo> lstTech = new List<ReassignmentTechFilterInfo>();
            Results results = null;

            try
            {
                // Load all active RemoteTech technicians
                SQLString sqlText = new SQLString();
                // Only technicians active in both tables are listed, sorted by preferred full
                // name.
                sqlText.Append("\nSELECT t.TechnicianID,\n    a.AgentNumber,\n    a.PrefFullName\nFROM SCTechnicians t\n    INNER JOIN SHAgents a ON t.TechnicianID = a.AgentID\nWHERE t.Active = 1 AND a.Active = 1\nORDER BY a.PrefFullName");
                if (Connection.ExecuteSQLStringWithRs(sqlText, out results))
                {
                    while (results.HasMoreRecords())
                    {
                        // Each row starts unselected; the Enabled flag is set below from the
                        // stored list.
                        ReassignmentTechFilterInfo info = new ReassignmentTechFilterInfo(results.FieldValueInt("TechnicianID"), results.FieldValueString("AgentNumber"), results.FieldValueString("PrefFullName"), false);
                        lstTech.Add(info);

                        results.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(results);
            }

            // Highlight the currently selected rows
            string sReassignmentTechFilter = Configuration.GetOption(this.iCurrentTechID, Constants.RTFeatures.AllowCallReassignment, "TechIDs");
            List<string> selectedTechIDs = new List<string>();
            // The keywords and an empty value give no selected IDs. Otherwise the list is split on
            // commas and empty pieces are dropped, so "12,,40" gives "12" and "40".
            if (sReassignmentTechFilter != "all" && sReassignmentTechFilter != "team" && sReassignmentTechFilter != "unassigned")
                selectedTechIDs.AddRange(sReassignmentTechFilter.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
            // A row is marked when its ID, as a string, is in the stored list; the comparison is
            // textual, so "012" would not match 12.
            for (int i = 0; i < lstTech.Count; i++)
                lstTech[i].Enabled = selectedTechIDs.Contains(lstTech[i].ID.ToString());

            // Binding raises lstReassignmentTechFilter_ItemDataBound for the header and for each
            // row.
            this.lstReassignmentTechFilter.DataSource = lstTech;
            this.lstReassignmentTechFilter.DataBind();
        }

        /// <summary>
        ///   Database List on DataItem bound event Handler
        /// </summary>
        /// <param name="sender">The list object</param>
        /// <param name="e">an instance of <see cref="T:System.Web.UI.WebControls.DataListItemEventArgs">event argument</see></param>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstReassignmentTechFilter_ItemDataBound(object sender,
                                                              System.Web.UI.WebControls.DataListItemEventArgs e)
        {
            if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Header)
            {
                // The header row gets localized column captions.
                LocalizeControl((System.Web.UI.WebControls.Label)e.Item.FindControl("lblName"), "NAME");
                LocalizeControl((System.Web.UI.WebControls.Label)e.Item.FindControl("lblAction"), "ACTION");
            }

            // The non-short-circuit | on two bools works as a plain OR, covering both normal and
            // alternating rows.
            if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item | e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
            {
                System.Web.UI.WebControls.Button btnAction = ((System.Web.UI.WebControls.Button)e.Item.FindControl("btnAction"));
                // The button's own text, upper-cased, is used as the resource key; for example,
                // "Enable" looks up "ENABLE".
                LocalizeControl(btnAction, btnAction.Text.ToUpper());
            }
        }

        /// <summary>
        ///   Database List on item command Handler
        /// </summary>
        /// <param name="sender">The list object</param>
        /// <param name="args">an instance of <see cref="T:System.Web.UI.WebControls.DataListCommandEventArgs">event argument</see></param>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstReassignmentTechFilter_ItemCommand(object sender, System.Web.UI.WebControls.DataListCommandEventArgs args)
        {
            try
            {
                // CommandName chooses adding or removing the technician whose ID is in
                // CommandArgument. int.Parse throws on a non-numeric argument, which the catch
                // below displays. The list is rebound afterwards to show the change, and other
                // command names are ignored.
                switch (args.CommandName)
                {
                    case "Enable":
                        AddReassignmentTech(int.Parse(args.CommandArgument.ToString()));
                        LoadReassignmentTechFilter();
                        break;
                    case "Disable":
                        RemoveReassignmentTech(int.Parse(args.CommandArgument.ToString()));
                        LoadReassignmentTechFilter();
                        break;
                }
            }
            catch (Exception e)
            {
                Globals.Environment.DisplayError(e);
            }
        }

        /// <summary>
        /// Adds one technician to the stored custom list by reading the saved TechIDs value, not
        /// the hidden field. A keyword value is replaced by just this ID. Example: "12" plus 40
        /// gives "12,40", adding 12 again leaves "12", and "all" plus 7 gives "7".
        /// </summary>
        private void AddReassignmentTech(int iTechID)
        {
            string sReassignmentTechFilter = Configuration.GetOption(this.iCurrentTechID, Constants.RTFeatures.AllowCallReassignment, "TechIDs");
            List<string> selectedTechIDs = new List<string>();
            if (sReassignmentTechFilter != "all" && sReassignmentTechFilter != "team" && sReassignmentTechFilter != "unassigned")
                selectedTechIDs.AddRange(sReassignmentTechFilter.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
            if (!selectedTechIDs.Contains(iTechID.ToString()))
                selectedTechIDs.Add(iTechID.ToString());

            SQLStatement stmt = new SQLStatement("RTFeatureOptions");
            // The IDs are joined back with commas in their existing order, with the new ID last.
            stmt.addString("Value", string.Join(",", selectedTechIDs.ToArray()));
            // Matches the TechIDs row of the current feature and technician; TechnicianString
            // picks IS or = for the technician parameter.
            stmt.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'TechIDs' AND " + TechnicianString + "[@TechnicianID]");
            // The feature's numeric enum value identifies the row, so the update targets whichever
            // feature the page is showing.
            stmt.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
            stmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
            // An update only changes rows that already match; the save done when the custom list
            // is opened is what writes the TechIDs row.
            Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update);
        }

        #endregion
    }
}
