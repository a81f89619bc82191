/*
 * Configures RemoteTech feature options on an admin page. Each feature gets a group of methods:
 * one fills lblDescription with localized text, one loads the feature's controls and one saves
 * them. Features with extra settings load a key/value dictionary through Globals.Configuration for
 * iCurrentTechID. An ID of 0 is treated as the global level; any other ID can override the global
 * values through chkOverrideGlobalSettings, and saving either writes the dictionary or clears that
 * technician's settings. Comma-separated ID lists kept in RTFeatureOptions rows are edited by
 * reading the option, changing the list in memory and updating the row for enmCurrentFeature and
 * the current technician. Several methods set the shared controls chkEnabled, pnlAdvancedOptions
 * and lblDescription, so the order in which they run decides what the page shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DG.DB;
using RT.LM;

namespace prirorel.RemoteTechWS
{
	public partial class FeatureConfig : DGPage
	{
        #region private methods

        /// <summary>
        /// Takes iTechID out of the TechIDs list of the call-reassignment option read for
        /// iCurrentTechID, then writes the remaining list back. For example, a stored value of
        /// "5,12,7" with iTechID 12 becomes "5,7". When the stored value is one of the words all,
        /// team or unassigned, the list starts empty and the update writes an empty string.
        /// </summary>
        private void RemoveReassignmentTech(int iTechID)
        {
            string strExistingTechs = Globals.Configuration.GetOption(iCurrentTechID, Globals.Constants.RTFeatures.AllowCallReassignment, "TechIDs");
            List<string> strTechList = new List<string>();

            // The three keywords are whole-list values rather than IDs, so they are not split;
            // splitting them would put the word itself into the list as if it were an ID.
            if (strExistingTechs != "all" && strExistingTechs != "team" && strExistingTechs != "unassigned")
            {
                strTechList.AddRange(strExistingTechs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
            }

            // List.Remove drops only the first match, so a stored value holding the same ID twice,
            // such as "5,5", still keeps one copy.
            if (strTechList.Contains(iTechID.ToString()))
            {
                strTechList.Remove(iTechID.ToString());
            }

            // This is an UPDATE, so it only changes an existing row that matches the current
            // feature, the TechIDs name and the technician; when no row matches, nothing is
            // written and no row is created.
            SQLStatement objSQL = new SQLStatement("RTFeatureOptions");
            objSQL.addString("Value", String.Join(",", strTechList.ToArray()));
            // TechnicianString is joined directly in front of the @TechnicianID placeholder, so
            // its text decides how the technician column is compared with the bound value.
            objSQL.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'TechIDs' AND " + TechnicianString + "[@TechnicianID]");
            objSQL.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
            objSQL.Where.addZNInt("@TechnicianID", iCurrentTechID);
            Connection.ExecuteStatement(objSQL, SQLStatement.StatementType.Update);
        }

        #endregion private methods

        #region Allow Call Type Change

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowCallTypeChange()
        {
            // The menu caption is the only format argument, so the description resource can refer
            // to placeholder 0 alone.
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWCALLTYPECHANGE,
                RT.Localization.AdminStrings.MENU_ALLOWCALLTYPECHANGE);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowCallTypeChange()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowCallTypeChange()
        {

        }
        #endregion Allow Call Type Change

        #region Allow Customer on Site Wh Transfers

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowCustomerOnSiteWHTransfers()
        {
            // The product name is passed as the second format argument after the menu caption, so
            // this resource may use placeholders 0 and 1.
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWCUSTOMERONSITEWHTRANSFERS,
                RT.Localization.AdminStrings.MENU_ALLOWCUSTOMERONSITEWHTRANSFERS, "RemoteTech");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowCustomerOnSiteWHTransfers()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowCustomerOnSiteWHTransfers()
        {

        }
        #endregion Allow Customer on Site Wh Transfers

        #region Allow Description Edit

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowDescriptionEdit()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWDESCRIPTIONEDIT,
                RT.Localization.AdminStrings.MENU_ALLOWDESCRIPTIONEDIT, "RemoteTech");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowDescriptionEdit()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowDescriptionEdit()
        {

        }
        #endregion Allow Description Edit

        #region Allow Equipment Replace

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowEquipmentReplace()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWEQUIPMENTREPLACE,
                RT.Localization.AdminStrings.MENU_ALLOWEQUIPMENTREPLACE);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowEquipmentReplace()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowEquipmentReplace()
        {

        }
        #endregion Allow Equipment Replace

        #region Allow Equipment Swap

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowEquipmentSwap()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWEQUIPMENTSWAP,
                RT.Localization.AdminStrings.MENU_ALLOWEQUIPMENTSWAP);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowEquipmentSwap()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowEquipmentSwap()
        {

        }
        #endregion Allow Equipment Swap

        #region Allow Field Transfer

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowFieldTransfer()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWFIELDTRANSFER,
                RT.Localization.AdminStrings.MENU_ALLOWFIELDTRANSFER);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowFieldTransfer()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowFieldTransfer()
        {

        }
        #endregion Allow Field Transfer

        #region Group View

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowGroupView()
        { 
            // Four format arguments are supplied: the menu caption, the Remote Service Manager
            // name, and the captions of the miscellaneous menu and the call-reassignment option.
            // The resource string may therefore use placeholders 0 to 3.
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWGROUPVIEW,
                RT.Localization.AdminStrings.MENU_ALLOWGROUPVIEW, "Remote Service Manager", RT.Localization.AdminStrings.MENU_MISCELLANEOUS, RT.Localization.AdminStrings.MENU_ALLOWCALLREASSIGNMENT);
            LocalizeControl(lblGroupView_GroupTechnician, "GROUP_TECHNICIAN");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowGroupView()
        {
            // The option is unchecked and locked only when the license shows no Remote Service
            // Manager feature users and no named users; a count above zero in either leaves
            // chkEnabled as it was. The license notice is put in front of the current
            // lblDescription.Text, so the description must already be set for both to appear.
            if (RT.LM.LicenseManager.FeatureUsers(Feature.RemoteServiceManager) <= 0 && RT.LM.LicenseManager.GetNamedUsers(Feature.RemoteServiceManager).Count <= 0)
            {
                chkEnabled.Checked = false;
                chkEnabled.Enabled = false;
                string requireLicenseMessage = string.Format(RT.Localization.AdminStrings.LICENSE_REQUIRE_MESSAGE, "Remote Service Manager", "RSM", "RemoteTech");
                lblDescription.Text = requireLicenseMessage + lblDescription.Text;
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowGroupView()
        {
            // Makes chkEnabled editable again, which undoes the lock that
            // LoadOption_AllowGroupView applies when no license is found.
            chkEnabled.Enabled = true;
        }
        #endregion Group View

        #region Allow Inventory Requests

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowInventoryRequests()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWINVENTORYREQUESTS,
                RT.Localization.AdminStrings.MENU_ALLOWINVENTORYREQUESTS);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowInventoryRequests()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowInventoryRequests()
        {

        }
        #endregion Allow Inventory Requests

        #region Allow IP Address Edit

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowIPAddressEdit()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWIPADDRESSEDIT,
                RT.Localization.AdminStrings.MENU_ALLOWIPADDRESSEDIT);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowIPAddressEdit()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowIPAddressEdit()
        {

        }
        #endregion Allow IP Address Edit 

        #region Allow Labor Edit

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowLaborEdit()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWLABOREDIT,
                RT.Localization.AdminStrings.MENU_ALLOWLABOREDIT);
            // The check box caption comes from the EDIT_MY_OWN_LABOR key, which the
            // LocalizeControl helper resolves.
            LocalizeControl(chkOwnLaborOnly, "EDIT_MY_OWN_LABOR");
        }

        /// <summary>
        /// Shows the advanced panel with its labor-edit section and loads the feature's settings
        /// for iCurrentTechID. For a technician, bOverridden sets both the override box and whether
        /// the section can be edited. At the global level (ID 0) the override box is cleared and
        /// locked, and the section can always be edited.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowLaborEdit()
        {
            pnlAdvancedOptions.Visible = true;
            // The advanced options can be edited only if the feature is checked as enabled at the
            // moment this runs.
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlAllowLaborEdit.Visible = true;
            
            //load up the settings
            Dictionary<string,string> dicSettings;
            bool bOverridden;
            Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.AllowLaborEdit, iCurrentTechID, out dicSettings, out bOverridden);
            
            if (iCurrentTechID != 0)
            {
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = bOverridden;
                pnlAllowLaborEdit.Enabled = bOverridden;
            }
            else
            {
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlAllowLaborEdit.Enabled = true;
            }
            // The dictionary indexer throws KeyNotFoundException if the loaded settings have no
            // OwnLaborOnly entry, so that key must be present. Only the exact value "1" checks the
            // box.
            chkOwnLaborOnly.Checked = dicSettings["OwnLaborOnly"] == "1";
        }

        /// <summary>
        /// Writes the settings when the global level is being edited or the technician chose to
        /// override; otherwise it clears the technician's own settings so the global ones apply.
        /// OwnLaborOnly is stored as "1" or "0", matching the check in LoadOption_AllowLaborEdit.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowLaborEdit()
        {
            if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                //build dicSettings
                Dictionary<string, string> dicSettings = new Dictionary<string, string>();
                dicSettings.Add("OwnLaborOnly", chkOwnLaborOnly.Checked ? "1" : "0");
                
                // Save settings
                Globals.Configuration.SaveFeatureOptions(Globals.Constants.RTFeatures.AllowLaborEdit, iCurrentTechID, dicSettings);
            }
            else
            {
                //Technician has settings saved, but wants to use the global ones
                Globals.Configuration.ClearFeatureOptions(Globals.Constants.RTFeatures.AllowLaborEdit, iCurrentTechID);
            }
        }
        #endregion Allow Labor Edit

        #region Allow Linked Parts Delete

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowLinkedPartsDelete()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWLINKEDPARTSDELETE,
                RT.Localization.AdminStrings.MENU_ALLOWLINKEDPARTSDELETE);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowLinkedPartsDelete()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowLinkedPartsDelete()
        {

        }
        #endregion Allow Linked Parts Delete

        #region Allow Live Meter Force

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowLiveMeterForce()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWLIVEMETERFORCE,
                RT.Localization.AdminStrings.MENU_ALLOWLIVEMETERFORCE, "RemoteTech");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowLiveMeterForce()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowLiveMeterForce()
        {

        }
        #endregion Allow Live Meter Force

        #region Allow Location Remarks Edit

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowLocationRemarksEdit()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWLOCATIONREMARKSEDIT,
                RT.Localization.AdminStrings.MENU_ALLOWLOCATIONREMARKSEDIT);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowLocationRemarksEdit()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowLocationRemarksEdit()
        {

        }
        #endregion Allow Location Remarks Edit

        #region Allow MAC Address Edit

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowMACAddressEdit()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWMACADDRESSEDIT,
                RT.Localization.AdminStrings.MENU_ALLOWMACADDRESSEDIT);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowMACAddressEdit()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowMACAddressEdit()
        {

        }
        #endregion Allow MAC Address Edit

        #region Allow Non-Manager Call Search

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowNonManagerCallSearch()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWNONMANAGERCALLSEARCH,
                RT.Localization.AdminStrings.MENU_ALLOWNONMANAGERCALLSEARCH, "RemoteTech");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowNonManagerCallSearch()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowNonManagerCallSearch()
        {

        }
        #endregion Allow Non-Manager Call Search

        #region Allow QuickLabor Entry
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowQuickLabor()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWQUICKLABOR,
                RT.Localization.AdminStrings.MENU_ALLOWQUICKLABOR);
        }

        /// <summary>
        /// Follows the same enable and override pattern as labor edit, applied to pnlQuickLabor.
        /// The category list is then rebound from the database and from the stored
        /// ActivityCodeCategories option.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowQuickLabor()
        {
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlQuickLabor.Visible = true;

            //load up the settings
            Dictionary<string, string> dicSettings;
            bool bOverridden;
            Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.AllowQuickLabor, iCurrentTechID, out dicSettings, out bOverridden);

            if (iCurrentTechID != 0)
            {
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = bOverridden;
                pnlQuickLabor.Enabled = bOverridden;
            }
            else
            {
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlQuickLabor.Enabled = true;
            }
            QL_ActivityCodeCategoriesFilter();
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowQuickLabor()
        {
        }
        #endregion QuickLabor Entry

        #region Do Not Show Activity Code Categories
        /// <summary>
        /// Reads the ActivityCodeCategories option of the quick-labor feature for iCurrentTechID
        /// and splits it on commas, dropping empty entries. For example, "3,,8" gives ["3","8"] and
        /// an empty value gives an empty list. The IDs stay strings, so callers compare them with
        /// int.ToString().
        /// </summary>
        private List<string> QL_ActivityCodeCategories()
        {
            string strActivityCodeCategories = Globals.Configuration.GetOption(iCurrentTechID, Globals.Constants.RTFeatures.AllowQuickLabor, "ActivityCodeCategories");
            List<string> strActivityCodeCategoryList = new List<string>();
            strActivityCodeCategoryList.AddRange(strActivityCodeCategories.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
            return strActivityCodeCategoryList;
        }

        /// <summary>
        /// Builds one filter entry for each active category used in service calls, flags each one
        /// found in the stored list, then binds the entries to lstQL_ActivityCodeCategories. It
        /// runs on load and again after every Enable or Disable command, so the list shows the
        /// state just written.
        /// </summary>
        private void QL_ActivityCodeCategoriesFilter()
        {
            #region load categories
            List<ActivityCodeCategoryFilterInfo> categoryFilters = new List<ActivityCodeCategoryFilterInfo>();

            Results objRS = null;
            try
            {
                SQLString objSQL = new SQLString();
                objSQL.Append(@"
SELECT cat.ActivityCodeCategoryID,
    cat.ActivityCodeCategory,
    cat.Description
FROM PRActivityCodeCategories cat
WHERE cat.Active = 1 AND cat.UseInServiceCalls = 1
ORDER BY cat.ActivityCodeCategory ASC, cat.Description ASC");

                // When the query reports failure, no entries are added and an empty list is bound
                // below.
                if (Connection.ExecuteSQLStringWithRs(objSQL, out objRS))
                {
                    while (objRS.HasMoreRecords())
                    {
                        // Every entry starts with Enabled set to false; the loop after the query
                        // sets the flag from the stored option.
                        ActivityCodeCategoryFilterInfo objNewACC = new ActivityCodeCategoryFilterInfo(objRS.FieldValueInt("ActivityCodeCategoryID"), objRS.FieldValueString("ActivityCodeCategory"), objRS.FieldValueString("Description"), false);
                        categoryFilters.Add(objNewACC);
                        objRS.MoveNext();
                    }
                }
            }
            finally
            {
                // Closing the results in finally releases them even when reading a record throws
                // partway through the loop.
                Connection.CloseResults(objRS);
            }

            #endregion

            List<string> strExcludedCategories = QL_ActivityCodeCategories();

            for (int i = 0; i < categoryFilters.Count; ++i)
            {
                // Enabled is true exactly when the category ID appears in the stored
                // ActivityCodeCategories list. For example, with categories 3, 5 and 8 and a
                // stored value of "3,8", entries 3 and 8 are flagged and 5 is not.
                categoryFilters[i].Enabled = strExcludedCategories.Contains(categoryFilters[i].ID.ToString());
            }

            lstQL_ActivityCodeCategories.DataSource = categoryFilters;
            lstQL_ActivityCodeCategories.DataBind();
        }
    
        /// <summary>
        /// Handles the row buttons. Enable adds the row's category ID to the stored list and
        /// Disable removes it, and each is followed by a rebind so the row shows its new state. The
        /// command argument must parse as an int; a parse error or a failed update goes to
        /// Globals.Environment.DisplayError instead of leaving the handler. Any other command name
        /// does nothing.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstQL_ActivityCodeCategories_ItemCommand(Object sender, DataListCommandEventArgs args)
        {
            try
            {
                switch (args.CommandName)
                {
                    case "Enable":
                        QL_AddActivityCodeCategory(int.Parse(args.CommandArgument.ToString()));
                        QL_ActivityCodeCategoriesFilter();
                        break;
                    case "Disable":
                        QL_RemoveActivityCodeCategory(int.Parse(args.CommandArgument.ToString()));
                        QL_ActivityCodeCategoriesFilter();
                        break;
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstQL_ActivityCodeCategories_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // The header template must contain labels with these three IDs for their captions to
            // be localized.
            if (e.Item.ItemType == ListItemType.Header)
            {
                LocalizeControl((Label)e.Item.FindControl("lblActivityCodeCategory"), "ACTIVITY_CODE_CATEGORY");
                LocalizeControl((Label)e.Item.FindControl("lblActivityCodeDescription"), "DESCRIPTION");
                LocalizeControl((Label)e.Item.FindControl("lblActivityCodeAction"), "ACTION");
            }

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // The button's current text, upper-cased, is the localization key, so a text of
                // "Enable" looks up ENABLE. ItemDataBound runs after the item's own data binding,
                // so any text the template binds is already in place.
                Button btnAction = (Button)e.Item.FindControl("btnAction");
                LocalizeControl(btnAction, btnAction.Text.ToUpper());
            }
        }

        /// <summary>
        /// Appends the category ID to the stored list unless it is already there, then writes the
        /// list back to the ActivityCodeCategories row of enmCurrentFeature for the current
        /// technician. For example, "3,8" plus 5 becomes "3,8,5"; adding 8 again leaves "3,8" but
        /// still issues the update.
        /// </summary>
        private void QL_AddActivityCodeCategory(int iActivityCodeCategoryID)
        {
            List<string> strActivityCodeCategoryList = QL_ActivityCodeCategories();

            if (!strActivityCodeCategoryList.Contains(iActivityCodeCategoryID.ToString()))
            {
                strActivityCodeCategoryList.Add(iActivityCodeCategoryID.ToString());
            }

            SQLStatement objSQL = new SQLStatement("RTFeatureOptions");
            objSQL.addString("Value", String.Join(",", strActivityCodeCategoryList.ToArray()));
            objSQL.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'ActivityCodeCategories' AND " + TechnicianString + "[@TechnicianID]");
            objSQL.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
            objSQL.Where.addZNInt("@TechnicianID", iCurrentTechID);
            // Only an existing row is updated; if there is no ActivityCodeCategories row for this
            // feature and technician, the statement changes nothing.
            Connection.ExecuteStatement(objSQL, SQLStatement.StatementType.Update);
        }

        /// <summary>
        /// Removes the category ID from the stored list and writes the rest back the same way as
        /// QL_AddActivityCodeCategory. For example, "3,8,5" minus 8 gives "3,5", and removing the
        /// last ID stores an empty string.
        /// </summary>
        private void QL_RemoveActivityCodeCategory(int iActivityCodeCategoryID)
        {
            List<string> strActivityCodeCategoryList = QL_ActivityCodeCategories();

            if (strActivityCodeCategoryList.Contains(iActivityCodeCategoryID.ToString()))
            {
                strActivityCodeCategoryList.Remove(iActivityCodeCategoryID.ToString());
            }

            SQLStatement objSQL = new SQLStatement("RTFeatureOptions");
            objSQL.addString("Value", String.Join(",", strActivityCodeCategoryList.ToArray()));
            objSQL.Where.Append("RTFeatureID = [@RTFeatureID] AND Name = 'ActivityCodeCategories' AND " + TechnicianString + "[@TechnicianID]");
            objSQL.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
            objSQL.Where.addZNInt("@TechnicianID", iCurrentTechID);
            Connection.ExecuteStatement(objSQL, SQLStatement.StatementType.Update);
        }
        #endregion Do Not Show Activity Code Categories

        #region Allow Received Time Edit
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowReceivedTimeEdit()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWRECEIVEDTIMEEDIT,
                RT.Localization.AdminStrings.MENU_ALLOWRECEIVEDTIMEEDIT, "RemoteTech");
            // Both check box captions come from localization keys, so the full sentences live in
            // the resource strings rather than in the markup.
            LocalizeControl(chkAllowForwardDating, "ALLOW_NEW_TIME_TO_BE_LATER_THAN_THE_CURRENT_TIME");
            LocalizeControl(chkMaxHours, "LIMIT_HOUR_SPAN_BETWEEN_CURRENT_AND_NEW_TIMES_TO");
        }

        /// <summary>
        /// Sets the description and the two extra captions itself before loading. It then follows
        /// the same override pattern as labor edit, using pnlReceivedTimeEdit.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowReceivedTimeEdit()
        {
            Localize_AllowReceivedTimeEdit();
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlReceivedTimeEdit.Visible = true;

            //load up the settings
            Dictionary<string, string> dicSettings;
            bool bOverridden;
            Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.AllowReceivedTimeEdit, iCurrentTechID, out dicSettings, out bOverridden);

            if (iCurrentTechID != 0)
            {
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = bOverridden;
                pnlReceivedTimeEdit.Enabled = bOverridden;
            }
            else
            {
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlReceivedTimeEdit.Enabled = true;
            }
            chkAllowForwardDating.Checked = dicSettings["AllowForwardDating"] == "1";
            // A stored MaxHours of "0" means no hour limit: the box is cleared and the text left
            // empty. Any other value, such as "24", checks the box and shows 24.
            // AllowForwardDating and MaxHours must both be in the dictionary, or the indexer
            // throws.
            chkMaxHours.Checked = dicSettings["MaxHours"] != "0";
            txtMaxHours.Text = dicSettings["MaxHours"] == "0" ? "" : dicSettings["MaxHours"];
            // The text box can be edited only while the limit box is checked, which is the same
            // rule chkMaxHours_CheckedChanged applies.
            txtMaxHours.Enabled = chkMaxHours.Checked;           
        }

        /// <summary>
        /// Writes AllowForwardDating as "1" or "0" and MaxHours as the parsed number, or 0 when the
        /// limit box is cleared. An unchecked box therefore comes back as the no-limit state on the
        /// next load. As with labor edit, a technician without an override has its settings cleared
        /// instead.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowReceivedTimeEdit()
        {
            if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                //build dicSettings
                Dictionary<string, string> dicSettings = new Dictionary<string, string>();
                dicSettings.Add("AllowForwardDating", chkAllowForwardDating.Checked ? "1" : "0");
                int iMaxHours = 0;
                if (chkMaxHours.Checked)
                {
                    // The MAXIMUM_HOURS key is passed to ParseInt along with the text; if ParseInt
                    // throws, SaveFeatureOptions is never reached and nothing is saved.
                    iMaxHours = Globals.Environment.Format.ParseInt(txtMaxHours.Text, true, "MAXIMUM_HOURS");
                }
                dicSettings.Add("MaxHours", iMaxHours.ToString());
                
                // Save settings
                Globals.Configuration.SaveFeatureOptions(Globals.Constants.RTFeatures.AllowReceivedTimeEdit, iCurrentTechID, dicSettings);
            }
            else
            {
                //Technician has settings saved, but wants to use the global ones
                Globals.Configuration.ClearFeatureOptions(Globals.Constants.RTFeatures.AllowReceivedTimeEdit, iCurrentTechID);
            }
        }

        /// <summary>
        /// Keeps the hour box in step with its check box. Clearing the check also empties the text,
        /// so no stale number stays on screen.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkMaxHours_CheckedChanged(object sender, EventArgs e)
        {
            if (chkMaxHours.Checked)
            {
                txtMaxHours.Enabled = true;
            }
            else
            {
                txtMaxHours.Enabled = false;
                txtMaxHours.Text = "";
            }
        }
        #endregion Allow Received Time Edit

        #region Allow Time Entry
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_AllowTimeEntry()
        {
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWTIMEENTRY,
                RT.Localization.AdminStrings.MENU_ALLOWTIMEENTRY, "RemoteTech");
            LocalizeControl(chkTE_AssistanceFillingGaps, "ASSISTANCE_FILLING_GAPS_IN_TIME_CARD");
            LocalizeControl(chkTE_RequireFilledGaps, "REQUIRE_EXISTING_GAPS_TO_BE_FILLED_BEFORE_DISPATCH");
            LocalizeControl(lblAutoFillHeader, "AUTO_FILL_SETTINGS");
            LocalizeControl(lblTE_FillMaxGapLength, "MAXIMUM_GAP_LENGTH");
            LocalizeControl(lblTE_GapLengthMinutes, "MINUTES");
            LocalizeControl(lblTE_FillActivityCode, "ACTIVITY_CODE");
        }

        /// <summary>
        /// Forces the feature on and locks chkEnabled, so the advanced panel below can always be
        /// edited; SaveOption_AllowTimeEntry unlocks the box again. The rest follows the override
        /// pattern with pnlAllowTimeEntry, then fills the activity-code list before reading the
        /// settings.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowTimeEntry()
        {
            //Time entry is always enabled, just technicians don't have access to it in newer versions of the RM
            chkEnabled.Checked = true;
            chkEnabled.Enabled = false;
        
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlAllowTimeEntry.Visible = true;

            //load up the settings
            Dictionary<string, string> dicSettings;
            bool bOverridden;
            Globals.Configuration.LoadFeatureOptions(Globals.Constants.RTFeatures.AllowTimeEntry, iCurrentTechID, out dicSettings, out bOverridden);

            if (iCurrentTechID != 0)
            {
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = bOverridden;
                pnlAllowTimeEntry.Enabled = bOverridden;
            }
            else
            {
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlAllowTimeEntry.Enabled = true;
            }
            // The drop-down must be filled before SelectedValue is set, because a value can only
            // be selected from items that already exist.
            LoadActivityCodes();
            chkTE_AssistanceFillingGaps.Checked = dicSettings["AssistanceFillingGaps"] == "1";
            // The check box shows the inverse of AllowGapFillSkipping: "0", meaning skipping is
            // not allowed, checks RequireFilledGaps, and any other value clears it.
            chkTE_RequireFilledGaps.Checked = dicSettings["AllowGapFillSkipping"] == "0";
            txtTE_FillMaxGapLength.Text = dicSettings["FillMaxGapLength"];
            // If the stored FillActivityCode is not among the loaded items, the assignment throws
            // and the exception is ignored, so the drop-down keeps its current selection.
            try {
                ddlTE_FillActivityCode.SelectedValue = dicSettings["FillActivityCode"];
            }
            catch (Exception) { }
            
            // The three gap-fill controls can be edited only while assistance with filling gaps is
            // checked, which matches chkAutoFillGaps_CheckedChanged.
            chkTE_RequireFilledGaps.Enabled = chkTE_AssistanceFillingGaps.Checked;
            txtTE_FillMaxGapLength.Enabled = chkTE_AssistanceFillingGaps.Checked;
            ddlTE_FillActivityCode.Enabled = chkTE_AssistanceFillingGaps.Checked;
        }

        /// <summary>
        /// Saves the four time-entry settings when the global level is edited or the technician
        /// overrides, and clears the technician's settings otherwise. The gap length is parsed even
        /// when assistance is off, and the activity code is required in every case.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowTimeEntry()
        {
            if (chkOverrideGlobalSettings.Checked || iCurrentTechID == 0)
            {
                //build dicSettings
                Dictionary<string, string> dicSettings = new Dictionary<string, string>();
                dicSettings.Add("AssistanceFillingGaps", chkTE_AssistanceFillingGaps.Checked ? "1" : "0");
                // The inversion mirrors the load step: checking RequireFilledGaps saves "0", so
                // the next load checks the box again.
                dicSettings.Add("AllowGapFillSkipping", chkTE_RequireFilledGaps.Checked ? "0" : "1");
                int iMaxHours = Globals.Environment.Format.ParseInt(txtTE_FillMaxGapLength.Text, true, "MAXIMUM_GAP_LENGTH");
                dicSettings.Add("FillMaxGapLength", iMaxHours.ToString());
                // An empty activity-code selection throws before SaveFeatureOptions, so none of
                // the four settings are written.
                if (ddlTE_FillActivityCode.SelectedValue == "")
                {
                    throw new ApplicationException(RT.Localization.Strings.ACTIVITY_CODE_IS_REQUIRED);
                }
                dicSettings.Add("FillActivityCode", ddlTE_FillActivityCode.SelectedValue);

                // Save settings
                Globals.Configuration.SaveFeatureOptions(Globals.Constants.RTFeatures.AllowTimeEntry, iCurrentTechID, dicSettings);
            }
            else
            {
                //Technician has settings saved, but wants to use the global ones
                Globals.Configuration.ClearFeatureOptions(Globals.Constants.RTFeatures.AllowTimeEntry, iCurrentTechID);
            }
            // Runs only when nothing above threw, and gives chkEnabled back the editable state
            // that LoadOption_AllowTimeEntry took away.
            chkEnabled.Enabled = true;
        }

        /// <summary>
        /// Clears and refills the fill activity-code drop-down from the time-card business object.
        /// Only codes that require none of customer, description or sales rep are listed. Each one
        /// is shown as "Code - Description" with the activity code ID as its value, which is what
        /// FillActivityCode stores.
        /// </summary>
        private void LoadActivityCodes()
        {
            prirorel.ServerBLObjects.SBL_TimeCard objSBL = new prirorel.ServerBLObjects.SBL_TimeCard();
            System.Collections.ArrayList objActivityCodes;
            objSBL.LoadActivityCodes(out objActivityCodes, false, true);

            // Clearing first stops repeated loads from adding the same codes twice.
            ddlTE_FillActivityCode.Items.Clear();

            foreach (prirorel.ServerBLObjects.ActivityCode objActivityCode in objActivityCodes)
            {
                // A code is skipped if it requires any one of the three fields, so the list holds
                // only codes that can be used with none of them filled in.
                if (!objActivityCode.RequireCustomer && !objActivityCode.RequireDescription && !objActivityCode.RequireSalesRep)
                {
                    ListItem objListItem =
                        new ListItem(objActivityCode.Code + " - " + objActivityCode.Description, objActivityCode.ActivityCodeID.ToString());
                    ddlTE_FillActivityCode.Items.Add(objListItem);
                }
            }
        }

        /// <summary>
        /// Applies the same enable rule as the end of LoadOption_AllowTimeEntry when the assistance
        /// box changes, so the two places must be kept in step.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkAutoFillGaps_CheckedChanged(object sender, EventArgs e)
        {
            chkTE_RequireFilledGaps.Enabled = chkTE_AssistanceFillingGaps.Checked;
            txtTE_FillMaxGapLength.Enabled = chkTE_AssistanceFillingGaps.Checked;
            ddlTE_FillActivityCode.Enabled = chkTE_AssistanceFillingGaps.Checked;
        }
        #endregion Allow Time Entry

        #region Allow Unknown Equipment
        protected void Localize_AllowUnknownEquipment()
        {
            // The product name is passed after the menu caption, so this resource may use
            // placeholders 0 and 1.
            lblDescription.Text = string.Format(RT.Localization.AdminStrings.DESC_ALLOWUNKNOWNEQUIPMENT,
                RT.Localization.AdminStrings.MENU_ALLOWUNKNOWNEQUIPMENT, "RemoteTech");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_AllowUnknownEquipment()
        {

        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_AllowUnknownEquipment()
        {

        }
        #endregion Allow Unknown Equipment
    }
}
