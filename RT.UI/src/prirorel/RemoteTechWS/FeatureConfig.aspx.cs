/*
 * Lets an administrator view and change the options of each remote-tech feature, either globally
 * or for one technician. Page_Load keeps three values in page hidden fields: the selected
 * technician, the selected feature and the note entity. On the first request it fills the
 * technician dropdown and builds a feature tree, grouped by category, from the RTFeatures table.
 * Whenever the feature or technician changes, the options of the feature still on screen are saved
 * first through a method found by name (SaveOption_ plus the feature's enum name), then Localize_
 * and LoadOption_ methods are found the same way for the new selection. The Enabled checkbox
 * bypasses that path and writes RTFeatureOptions rows at once: a global row (no technician) for
 * all technicians, or a technician row only when that technician's value differs from the global
 * one.
 */
using System;
using RT.Localization;


namespace prirorel.RemoteTechWS
{
    public partial class FeatureConfig : DGPage
    {
        private const string ME_NAME = "FeatureConfig";
        private bool _bLoadingBins;
        private bool _bLoadingNoteTypes;

        #region Controls
        /// <summary>
        /// Server control fields for the page markup, grouped roughly by feature panel; LoadOptions
        /// hides every pnl panel listed there before a feature's loader runs, so only panels that
        /// loader turns back on stay visible.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblTechnician;
        protected System.Web.UI.WebControls.DropDownList ddlTechnicians;
        protected System.Web.UI.WebControls.Button btnBack;
        protected System.Web.UI.WebControls.TreeView trvFeatures;
        protected System.Web.UI.WebControls.Panel pnlFeatureInfo;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.CheckBox chkEnabled;
        protected System.Web.UI.WebControls.Panel pnlAdvancedOptions;
        protected System.Web.UI.WebControls.CheckBox chkOverrideGlobalSettings;
        protected System.Web.UI.WebControls.Panel pnlAdvancedLaborOptions;
        protected System.Web.UI.WebControls.CheckBox chkUndispatchPreArrival;
        protected System.Web.UI.WebControls.RadioButton optRemovePartialLabors;
        protected System.Web.UI.WebControls.RadioButton optCompletePartialLabors;
        protected System.Web.UI.WebControls.RadioButton optReplacePartialLabors;
        protected System.Web.UI.WebControls.DropDownList ddlReplacementActivityCode;
        protected System.Web.UI.WebControls.CheckBox chkUndispatchPostCompletion;
        protected System.Web.UI.WebControls.CheckBox chkReDispatch;
        protected System.Web.UI.WebControls.CheckBox chkReArrivalAndDeparture;
        protected System.Web.UI.WebControls.Panel pnlAllowAssists;
        protected System.Web.UI.WebControls.CheckBox chkEditAssistants;
        protected System.Web.UI.WebControls.Panel pnlAllowAttachments;
        protected System.Web.UI.WebControls.CheckBox chkAttachments_CanAdd;
        protected System.Web.UI.WebControls.Label chkAttachmentes_Label;
        protected System.Web.UI.WebControls.CheckBox chkAttachments_ServiceCalls;
        protected System.Web.UI.WebControls.CheckBox chkAttachments_Equipments;
        protected System.Web.UI.WebControls.CheckBox chkAttachments_Contracts;
        protected System.Web.UI.WebControls.CheckBox chkAttachments_Customers;
        protected System.Web.UI.WebControls.CheckBox chkAttachments_Models;
        protected System.Web.UI.WebControls.CheckBox chkAttachments_Items;
        protected System.Web.UI.WebControls.Panel pnlAllowCallReassignment;
        protected System.Web.UI.WebControls.Panel pnlReassignmentSettings;
        protected System.Web.UI.WebControls.CheckBox chkAllowOnHoldReassignment;
        protected System.Web.UI.WebControls.CheckBox chkAllowGroupReassignment;
        protected System.Web.UI.WebControls.Literal litAllowGroupReassignment;
        protected System.Web.UI.WebControls.Label lblReassignmentTechnicians;
        protected System.Web.UI.WebControls.RadioButton optReassignmentNone;
        protected System.Web.UI.WebControls.RadioButton optReassignmentUnassigned;
        protected System.Web.UI.WebControls.RadioButton optReassignmentManagementTeam;
        protected System.Web.UI.WebControls.RadioButton optReassignmentAllTechnicians;
        protected System.Web.UI.WebControls.RadioButton optReassignmentCustom;
        protected System.Web.UI.WebControls.Button btnReassignmentCustomFilter;
        protected System.Web.UI.WebControls.HiddenField hReassignmentCustomFilter;
        protected System.Web.UI.WebControls.Panel pnlReassignmentCustomFilter;
        protected System.Web.UI.WebControls.DataList lstReassignmentTechFilter;
        protected System.Web.UI.WebControls.Button btnReassignmentBack;
        protected System.Web.UI.WebControls.Panel pnlGroupView;
        protected System.Web.UI.WebControls.Label lblGroupView_GroupTechnician;
        protected System.Web.UI.WebControls.DropDownList ddlGroupView_GroupTechnician;
        protected System.Web.UI.WebControls.Panel pnlAllowLaborEdit;
        protected System.Web.UI.WebControls.CheckBox chkOwnLaborOnly;
        protected System.Web.UI.WebControls.Panel pnlQuickLabor;
        protected System.Web.UI.WebControls.DataList lstQL_ActivityCodeCategories;
        protected System.Web.UI.WebControls.Panel pnlReceivedTimeEdit;
        protected System.Web.UI.WebControls.CheckBox chkAllowForwardDating;
        protected System.Web.UI.WebControls.CheckBox chkMaxHours;
        protected System.Web.UI.WebControls.TextBox txtMaxHours;
        protected System.Web.UI.WebControls.Panel pnlAllowTimeEntry;
        protected System.Web.UI.WebControls.CheckBox chkTE_AssistanceFillingGaps;
        protected System.Web.UI.WebControls.CheckBox chkTE_RequireFilledGaps;
        protected System.Web.UI.WebControls.Label lblAutoFillHeader;
        protected System.Web.UI.WebControls.Label lblTE_FillMaxGapLength;
        protected System.Web.UI.WebControls.TextBox txtTE_FillMaxGapLength;
        protected System.Web.UI.WebControls.Label lblTE_GapLengthMinutes;
        protected System.Web.UI.WebControls.Label lblTE_FillActivityCode;
        protected System.Web.UI.WebControls.DropDownList ddlTE_FillActivityCode;
        protected System.Web.UI.WebControls.Panel pnlAllowWHTransfers;
        protected System.Web.UI.WebControls.Panel pnlAllowWHTransfers_Warehouses;
        protected System.Web.UI.WebControls.DataList lstWarehouses;
        protected System.Web.UI.WebControls.Button btnAddWarehouse;
        protected System.Web.UI.WebControls.Panel pnlAllowWHTransfers_Bins;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.DropDownList ddlWarehouse;
        protected System.Web.UI.WebControls.DataList lstBins;
        protected System.Web.UI.WebControls.Button btnBackWH;
        protected System.Web.UI.WebControls.CheckBox chkAllBins;
        protected System.Web.UI.WebControls.Panel pnlBarcodingSupport;
        protected System.Web.UI.WebControls.Panel pnlBarcodingSupport_Settings;
        protected System.Web.UI.WebControls.CheckBox chkBarcodingSupport_ArrDepScan;
        protected System.Web.UI.WebControls.CheckBox chkBarcodingSupport_PartScan;
        protected System.Web.UI.WebControls.Label lblBarcodeFormatColumn;
        protected System.Web.UI.WebControls.CheckBoxList lstBarcodeFormatsSelect;
        protected System.Web.UI.WebControls.Panel pnlCompletionOptions;
        protected System.Web.UI.WebControls.Label lblAttachmentTemplate;
        protected System.Web.UI.WebControls.TextBox txtAttachmentTemplate;
        protected System.Web.UI.WebControls.Label lblSQLProcedure;
        protected System.Web.UI.WebControls.TextBox txtSQLProcedure;
        protected System.Web.UI.WebControls.CheckBox chkIncludePrices;
        protected System.Web.UI.WebControls.Label lblCustomerSignatureOnClose;
        protected System.Web.UI.WebControls.RadioButton optRequestSignatureAlways;
        protected System.Web.UI.WebControls.RadioButton optRequestSignatureOptional;
        protected System.Web.UI.WebControls.RadioButton optRequestSignatureNever;
        protected System.Web.UI.WebControls.Label lblUponCompletionOfCall;
        protected System.Web.UI.WebControls.CheckBox chkSaveSummaryAsAttachment;
        protected System.Web.UI.WebControls.CheckBox chkSendSummaryToCustomer;
        protected System.Web.UI.WebControls.Label lblSummaryBccAddresses;
        protected System.Web.UI.WebControls.TextBox txtSummaryBccAddresses;
        protected System.Web.UI.WebControls.Label lblEmailSubject;
        protected System.Web.UI.WebControls.TextBox txtEmailSubject;
        protected System.Web.UI.WebControls.Label lblEmailBody;
        protected System.Web.UI.WebControls.TextBox txtEmailBody;
        protected System.Web.UI.WebControls.Panel pnlExtendedInventorySupport;
        protected System.Web.UI.WebControls.CheckBox chkAllowExpenseItems;
        protected System.Web.UI.WebControls.CheckBox chkAllowNonInventoryItems;
        protected System.Web.UI.WebControls.CheckBox chkAllowPreOrder;
        protected System.Web.UI.WebControls.Label lblOverAllocation;
        protected System.Web.UI.WebControls.RadioButton optOverAllocationDontWarn;
        protected System.Web.UI.WebControls.RadioButton optOverAllocationWarn;
        protected System.Web.UI.WebControls.RadioButton optOverAllocationDontAllow;
        protected System.Web.UI.WebControls.Label lblCategoryColumn;
        protected System.Web.UI.WebControls.RadioButton optServiceCategory;
        protected System.Web.UI.WebControls.RadioButton optItemCategory;
        protected System.Web.UI.WebControls.Panel pnlExtendedWarehouseSupport;
        protected System.Web.UI.WebControls.CheckBox chkAllowCustOnSite;
        protected System.Web.UI.WebControls.Label lblAllowUseSpecificWarehouses;
        protected System.Web.UI.WebControls.DataList lstTechnicianWarehouses;
        protected System.Web.UI.WebControls.Panel pnlLC_CallType;
        protected System.Web.UI.WebControls.DataList lstLC_CallTypes;
        protected System.Web.UI.WebControls.Panel pnlLC_OHC;
        protected System.Web.UI.WebControls.Panel pnlLC_OHCSettings;
        protected System.Web.UI.WebControls.Label lblLC_OHCSettableCodes;
        protected System.Web.UI.WebControls.Button btnLC_OHCSettableCodes;
        protected System.Web.UI.WebControls.HiddenField hLC_OHCSettableCodes;
        protected System.Web.UI.WebControls.RadioButton optLC_OHCExtendSettable;
        protected System.Web.UI.WebControls.RadioButton optLC_OHCReplaceSettable;
        protected System.Web.UI.WebControls.Label lblLC_OHCReleasableCodes;
        protected System.Web.UI.WebControls.Button btnLC_OHCReleasableCodes;
        protected System.Web.UI.WebControls.HiddenField hLC_OHCReleasableCodes;
        protected System.Web.UI.WebControls.RadioButton optLC_OHCExtendReleasable;
        protected System.Web.UI.WebControls.RadioButton optLC_OHCReplaceReleasable;
        protected System.Web.UI.WebControls.Panel pnlLC_OHCSettableCodes;
        protected System.Web.UI.WebControls.DataList lstLC_OHCSettableCodes;
        protected System.Web.UI.WebControls.Button btnLC_OHCSettableBack;
        protected System.Web.UI.WebControls.Panel pnlLC_OHCReleasableCodes;
        protected System.Web.UI.WebControls.DataList lstLC_OHCReleasableCodes;
        protected System.Web.UI.WebControls.Button btnLC_OHCReleasableBack;
        protected System.Web.UI.WebControls.Panel pnlSendTextMessages;
        protected System.Web.UI.WebControls.CheckBox chkSendEmailIfNoMessagingDevice;
        protected System.Web.UI.WebControls.CheckBox chkMessageTechTriggeringEvent;
        protected System.Web.UI.WebControls.Panel pnlShowCallNotes;
        protected System.Web.UI.WebControls.DropDownList ddlNoteEntity;
        protected System.Web.UI.WebControls.CheckBox chkShowEntityNotes;
        protected System.Web.UI.WebControls.CheckBox chkEditPrimaryNote;
        protected System.Web.UI.WebControls.CheckBox chkAddNotes;
        protected System.Web.UI.WebControls.CheckBox chkEditNotes;
        protected System.Web.UI.WebControls.CheckBox chkInitialNotesToShow;
        protected System.Web.UI.WebControls.TextBox txtInitialNotesToShow;
        protected System.Web.UI.WebControls.DataList lstNoteTypes;
        protected System.Web.UI.WebControls.CheckBox chkAllTypes;
        protected System.Web.UI.WebControls.Panel pnlShowItemPrices;
        protected System.Web.UI.WebControls.Label lblOptionsNotAvailable;
        protected System.Web.UI.WebControls.CheckBox chkEditPrice;
        protected System.Web.UI.WebControls.CheckBox chkEditDiscount;
        protected System.Web.UI.WebControls.Label lblMaxDiscount;
        protected System.Web.UI.WebControls.TextBox txtMaxDiscount;
        protected System.Web.UI.WebControls.CheckBox chkEditBill;
        protected System.Web.UI.WebControls.Panel pnlSortCallsByCallOrder;
        protected System.Web.UI.WebControls.CheckBox chkVisibleCallsLimit;
        protected System.Web.UI.WebControls.TextBox txtVisibleCallsLimit;
        protected System.Web.UI.WebControls.CheckBox chkEditableCallsLimit;
        protected System.Web.UI.WebControls.TextBox txtEditableCallsLimit;
        protected System.Web.UI.WebControls.CheckBox chkShowScheduledSeparately;
        protected System.Web.UI.WebControls.CheckBox chkShowOnHoldCalls;
        protected System.Web.UI.WebControls.CheckBox chkShowOnlyReleasableOnHold;
        protected System.Web.UI.WebControls.Panel pnlUseCustomListConfig;
        protected System.Web.UI.WebControls.Label lblFilename;
        protected System.Web.UI.WebControls.TextBox txtFilename;
        protected System.Web.UI.WebControls.CheckBox chkUseColors;
        protected System.Web.UI.WebControls.Label lblBillCode;
        protected System.Web.UI.WebControls.DropDownList ddlBillCode;
        protected System.Web.UI.WebControls.Label lblRed;
        protected System.Web.UI.WebControls.TextBox txtRed;
        protected System.Web.UI.WebControls.Label lblGreen;
        protected System.Web.UI.WebControls.TextBox txtGreen;
        protected System.Web.UI.WebControls.Label lblBlue;
        protected System.Web.UI.WebControls.TextBox txtBlue;
        protected System.Web.UI.WebControls.Button btnAddBillCodeColor;
        protected System.Web.UI.WebControls.DataList lstBillCodeColors;
        protected System.Web.UI.WebControls.DataList lstPriorityColors;
        protected System.Web.UI.WebControls.Panel pnlEmailSettings;
        protected System.Web.UI.WebControls.Label lblEmailSettingsFromWebConfig;
        protected System.Web.UI.WebControls.Label lblSmtpServer;
        protected System.Web.UI.WebControls.TextBox txtSmtpServer;
        protected System.Web.UI.WebControls.Label lblSmtpPort;
        protected System.Web.UI.WebControls.TextBox txtSmtpPort;
        protected System.Web.UI.WebControls.CheckBox chkEnableSSL;
        protected System.Web.UI.WebControls.Label lblFromAddress;
        protected System.Web.UI.WebControls.TextBox txtFromAddress;
        protected System.Web.UI.WebControls.Label lblSmtpUser;
        protected System.Web.UI.WebControls.TextBox txtSmtpUser;
        protected System.Web.UI.WebControls.Label lblSmtpPassword;
        protected System.Web.UI.WebControls.TextBox txtSmtpPassword;
        protected System.Web.UI.WebControls.Label lblSmtpDomain;
        protected System.Web.UI.WebControls.TextBox txtSmtpDomain;
        protected System.Web.UI.WebControls.Button btnSaveEmailSettings;
        protected System.Web.UI.WebControls.Label lblToAddress;
        protected System.Web.UI.WebControls.TextBox txtToAddress;
        protected System.Web.UI.WebControls.Button btnTestSettings;
        protected WebControls.Controls.pTitlebar pTitlebar1;
        #endregion

        /// <summary>
        /// Localizes only the shared controls at the top of the page; the controls inside each
        /// feature panel are localized by the matching Localize_ method, which LoadOptions calls
        /// each time a feature is shown.
        /// </summary>
        protected override void Localize()
        {
            Title = AdminStrings.FEATURE_CONFIGURATION;
            LocalizeControl(lblTechnician, "TECHNICIAN");
            LocalizeControl(btnBack, "BACK");
            LocalizeControl(chkOverrideGlobalSettings, "OVERRIDE_GLOBAL_SETTINGS");
            LocalizeControl(chkEnabled, "ENABLE_FEATURE");
        }

        #region UI Properties 
        /// <summary>
        /// Kept as text in a page hidden value so it survives postbacks; int.Parse throws a
        /// FormatException if the stored text is not an integer. It starts as IDNull on the first
        /// request, and picking the all-technicians entry in the dropdown sets it to 0, the value
        /// that entry carries.
        /// </summary>
        private int iCurrentTechID
        {
            get { return int.Parse(getPageHiddenValue("iCurrentTechID")); }
            set { setPageHiddenValue("iCurrentTechID", value.ToString()); }
        }

        /// <summary>
        /// Stored as the enum's integer value; 0 means no feature is selected, and SaveOptions and
        /// LoadOptions then do nothing.
        /// </summary>
        private Globals.Constants.RTFeatures enmCurrentFeature
        {
            get { return (Globals.Constants.RTFeatures)int.Parse(getPageHiddenValue("enmCurrentFeature")); }
            set { setPageHiddenValue("enmCurrentFeature", ((int)value).ToString()); }
        }

        /// <summary>
        /// Stored as the enum's integer value in a hidden field and reset to 0 on the first
        /// request, like the feature.
        /// </summary>
        private Globals.Constants.NoteEntities enmCurrentEntity
        {
            get { return (Globals.Constants.NoteEntities)int.Parse(getPageHiddenValue("enmCurrentEntity")); }
            set { setPageHiddenValue("enmCurrentEntity", ((int)value).ToString()); }
        }
        #endregion

        /// <summary>
        /// Returning true blocks the page; only the exact string "1" counts as enabled for the
        /// administrator option, so any other value denies a user who is not admin.
        /// </summary>
        protected override bool DenyAccess()
        {
            // Access is allowed for the admin user (case-insensitive) or when the user's
            // administrator feature is enabled, as on AdminPage.
            return 
                !Globals.Environment.User.Equals("admin", StringComparison.InvariantCultureIgnoreCase) &&
                Globals.Configuration.GetOption(Globals.Constants.RTFeatures.RTAdministrator, "Enabled") != "1";
        }

        [System.Reflection.Obfuscation(Exclude = true,
                                       StripAfterObfuscation = true,
                                       Feature = "renaming")]
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, and comes before the first use of the
            // three hidden-value properties below.
            acquireHiddenValues(new string[] { "iCurrentTechID",
                                               "enmCurrentFeature",
                                               "enmCurrentEntity"});
            // Only the first request resets the state and builds the controls; on postbacks the
            // event handlers do any reloading.
            if (!IsPostBack)
            {
                iCurrentTechID = DG.DB.Utils.Basic.IDNull;
                // 0 means no feature yet, so the LoadOptions call made during LoadUI does nothing
                // and no option panel is filled.
                enmCurrentFeature = 0;
                enmCurrentEntity = 0;
                LoadUI();
            }
        }

        #region Misc Functions

        /// <summary>
        /// LoadFeatures ends by calling LoadOptions, so the technician list must be in place first;
        /// with the feature still 0 that call has no effect.
        /// </summary>
        private void LoadUI()
        {
            LoadTechnicians();
            LoadFeatures();
            // Index 0 is the all-technicians entry that LoadTechnicians always inserts first.
            ddlTechnicians.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the dropdown with a fixed all-technicians entry whose value is "0", followed by
        /// each agent that is active and also an active technician, sorted by preferred name; the
        /// item text is the name and the value is AgentID. Errors are shown to the user rather than
        /// thrown, so after a failure the list may hold only the first entry.
        /// </summary>
        private void LoadTechnicians()
        {
            //Load the technician dropdown
            //-----------------------------
            ddlTechnicians.Items.Clear();
            ddlTechnicians.Items.Add(new System.Web.UI.WebControls.ListItem(Strings.ALL_TECHNICIANS, "0"));
            DG.DB.Results rs = null;
            try
            {
                var sql = new DG.DB.SQLString();
                //we only want all technicians in the dropdown
                sql.Append(@"
SELECT a.AgentID, a.AgentNumber, a.PrefFullName
FROM SHAgents a
    INNER JOIN SCTechnicians t ON a.AgentID = t.TechnicianID
WHERE a.Active = 1 AND t.Active = 1
ORDER BY a.PrefFullName ASC");

                // If the query does not run, the loop is skipped and only the all-technicians
                // entry remains.
                if (DG.DB.Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        ddlTechnicians.Items.Add(new System.Web.UI.WebControls.ListItem(
                            rs.FieldValueString("PrefFullName"),
                            rs.FieldValueInt("AgentID").ToString()));
                        // Advancing the cursor is what ends the loop; without it HasMoreRecords
                        // would keep returning the same row.
                        rs.MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
            finally
            {
                // Runs whether the query succeeded, returned false or threw.
                DG.DB.Connection.CloseResults(rs);
            }
        }

        /// <summary>
        /// Builds the tree in two passes. The first adds one top-level node per distinct category;
        /// these nodes cannot be selected and are expanded. The second adds each feature under the
        /// node of its category. Both levels are then sorted by their displayed text, and
        /// LoadOptions refreshes the panel for the current feature and technician. Since
        /// ddlTechnicians_SelectedIndexChanged calls this, a change of technician rebuilds the
        /// whole tree.
        /// </summary>
        private void LoadFeatures()
        {
            //Load the treeview
            //---------------------
            DG.DB.SQLString sql;
            DG.DB.Results rs = null;
            try
            {
                trvFeatures.Nodes.Clear();
                sql = new DG.DB.SQLString();
                sql.Append("SELECT DISTINCT Category FROM RTFeatures");
                if (DG.DB.Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        string sCategory = rs.NZFieldValueString("Category");
                        // Example: with Configuration.EnableMeters false, the "MeterReadings"
                        // category gets no node, and in the second pass FindNode returns null for
                        // its features, so they are dropped too.
                        var addCategory = sCategory != "MeterReadings" || Globals.Configuration.EnableMeters;
                        if (addCategory)
                        {   
                            System.Web.UI.WebControls.TreeNode tn = new System.Web.UI.WebControls.TreeNode();
                            // The label comes from the resource key "MENU_" plus the category in
                            // upper case, e.g. category "Abc" reads key "MENU_ABC"; the raw
                            // category name goes in Value so FindNode can locate the node later.
                            tn.Text = AdminStrings.ResourceManager.GetString("MENU_" + sCategory.ToUpper());
                            tn.Value = sCategory;
                            // Category nodes cannot be selected, so SelectedNodeChanged fires only
                            // for feature nodes, whose Value is always an integer ID that
                            // int.Parse can read.
                            tn.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.None;
                            tn.Expanded = true;
                            trvFeatures.Nodes.Add(tn);
                        }
                        rs.MoveNext();
                    }
                    // The first result is closed here before rs is reused for the second query;
                    // the finally block closes only what rs holds at the end.
                    DG.DB.Connection.CloseResults(rs);
                }

                // Empties the same builder so it can hold the second query.
                sql.Reset();
                sql.Append(@"
SELECT f.RTFeatureID, f.Name, f.Category, fo.Value [Enabled]
FROM RTFeatures f
    LEFT JOIN RTFeatureOptions fo ON f.RTFeatureID = fo.RTFeatureID
WHERE fo.TechnicianID IS NULL AND (fo.Name = 'Enabled' OR fo.Name IS NULL)");
                if (DG.DB.Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        System.Web.UI.WebControls.TreeNode tn;
                        // For a top-level node the value path is just its Value, so looking up the
                        // category name finds the node added in the first pass.
                        System.Web.UI.WebControls.TreeNode tnCategory = trvFeatures.FindNode(rs.NZFieldValueString("Category"));
                        if (tnCategory != null)
                        {
                          
                            tn = new System.Web.UI.WebControls.TreeNode();
                            tn.Text = AdminStrings.ResourceManager.GetString("MENU_" + rs.FieldValueString("Name").ToUpper());
                            tn.Value = rs.FieldValueInt("RTFeatureID").ToString();
                            tn.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Select;
                            // Restores the highlight on the current feature after the tree is
                            // rebuilt, e.g. after a technician switch, because the enum's integer
                            // value equals the feature's RTFeatureID here.
                            if (tn.Value == ((int)enmCurrentFeature).ToString())
                            {
                                tn.Selected = true;
                            }
                            tnCategory.ChildNodes.Add(tn);
                                
                        }
                        rs.MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
            finally
            {
                DG.DB.Connection.CloseResults(rs);
            }
            // Sorting happens after both passes, so categories and features are each in
            // alphabetical order by their localized text, not by database order.
            SortTreeNodes(trvFeatures.Nodes);
            // This call is outside the try, so errors from a feature's loader reach the calling
            // event handler, which shows them.
            LoadOptions();
        }

        /// <summary>
        /// Sort the treenodes alphabetically.
        /// </summary>
        private void SortTreeNodes(System.Web.UI.WebControls.TreeNodeCollection treeNodes)
        {
            // bSorted is true when a full pass made no swap, which ends the loop; each swap sets
            // it to false and forces another pass.
            bool bSorted;
            // Children are sorted first, depth-first, so every level ends up ordered before its
            // own parent list is sorted.
            foreach (System.Web.UI.WebControls.TreeNode tn in treeNodes)
            {
                SortTreeNodes(tn.ChildNodes);
            }
            // Bubble sort with culture-aware, case-insensitive comparison under the user's
            // culture. Example with texts "b", "A", "c": the first pass swaps "b" and "A" to give
            // "A", "b", "c" and sets bSorted to false; the second pass swaps nothing and ends the
            // loop. Equal texts are never swapped, so they keep their order.
            do
            {
                bSorted = true;
                for (int iNode = 0; iNode < treeNodes.Count - 1; iNode++)
                {
                    if (String.Compare(treeNodes[iNode].Text, treeNodes[iNode + 1].Text, Globals.Environment.UserCulture, System.Globalization.CompareOptions.IgnoreCase) > 0)
                    {
                        System.Web.UI.WebControls.TreeNode firstNode = treeNodes[iNode];
                        System.Web.UI.WebControls.TreeNode secondNode = treeNodes[iNode + 1];
                        // The higher index is removed first so iNode still refers to firstNode's
                        // old slot; reinserting at iNode and then at iNode + 1 puts the pair back
                        // in reversed order.
                        treeNodes.RemoveAt(iNode + 1);
                        treeNodes.RemoveAt(iNode);
                        treeNodes.AddAt(iNode, secondNode);
                        treeNodes.AddAt(iNode + 1, firstNode);
                        bSorted = false;
                    }
                }
            } while (!bSorted);
        }
        #endregion

        [System.Reflection.Obfuscation(Exclude = true,
                                       StripAfterObfuscation = true,
                                       Feature = "renaming")]
        protected void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                SaveOptions();
                Globals.Environment.Redirect("AdminPage.aspx");
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }

        [System.Reflection.Obfuscation(Exclude = true,
                                       StripAfterObfuscation = true,
                                       Feature = "renaming")]
        protected void trvFeatures_SelectedNodeChanged(object sender, EventArgs e)
        {
            try
            {
                pnlFeatureInfo.Visible = true;
                SaveOptions();
                // SelectedValue is the RTFeatureID text that LoadFeatures put in the feature
                // node's Value.
                enmCurrentFeature = (Globals.Constants.RTFeatures)int.Parse(trvFeatures.SelectedValue);
                LoadOptions();
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
                //restore selected feature tree node
                for (int iCategory = 0; iCategory < trvFeatures.Nodes.Count; iCategory++)
                {
                    for (int iFeature = 0; iFeature < trvFeatures.Nodes[iCategory].ChildNodes.Count; iFeature++)
                    {
                        if (trvFeatures.Nodes[iCategory].ChildNodes[iFeature].Value == ((int)enmCurrentFeature).ToString())
                        {
                            trvFeatures.Nodes[iCategory].ChildNodes[iFeature].Select();
                            return;
                        }
                    }
                }
            }
        }

        #region Save and Load Options for Features

        /// <summary>
        /// When a new feature is selected in the treeview, save the options for the 
        /// previously selected feature.
        /// </summary>
        private void SaveOptions()
        {
            if (enmCurrentFeature != 0)
            {
                System.Reflection.MethodInfo mi = this.GetType().GetMethod("SaveOption_" + enmCurrentFeature, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (mi != null)
                {
                    mi.Invoke(this, null);
                }
                else
                {
                    throw new NotImplementedException("You must provide a call to SaveOption_" + enmCurrentFeature);
                }
            }
        }

        /// <summary>
        /// When a new feature is selected in the treeview, load the options for that
        /// feature.
        /// </summary>
        private void LoadOptions()
        {
            if (enmCurrentFeature != 0)
            {
                // hide all option panels by default
                pnlAdvancedOptions.Visible = false;
                pnlSortCallsByCallOrder.Visible = false;
                pnlAllowWHTransfers.Visible = false;
                pnlUseCustomListConfig.Visible = false;
                pnlShowCallNotes.Visible = false;
                pnlCompletionOptions.Visible = false;
                pnlEmailSettings.Visible = false;
                pnlReceivedTimeEdit.Visible = false;
                pnlShowItemPrices.Visible = false;
                pnlAllowLaborEdit.Visible = false;
                pnlExtendedWarehouseSupport.Visible = false;
                pnlExtendedInventorySupport.Visible = false;
                pnlAllowTimeEntry.Visible = false;
                pnlAllowCallReassignment.Visible = false;
                pnlLC_OHC.Visible = false;
                pnlAllowAssists.Visible = false;
                pnlAdvancedLaborOptions.Visible = false;
                pnlGroupView.Visible = false;
                pnlQuickLabor.Visible = false;
                pnlLC_CallType.Visible = false;
                pnlBarcodingSupport.Visible = false;
                pnlAllowAttachments.Visible = false;
                pnlSendTextMessages.Visible = false;

                //show correct values for this feature
                chkEnabled.Checked = "1" == DG.DB.Connection.GetSingleDBValueNZString(@"
SELECT TOP 1 Value 
FROM RTFeatureOptions
WHERE Name = 'Enabled' 
    AND (TechnicianID IS NULL OR TechnicianID = " + iCurrentTechID + @")
    AND RTFeatureID = " + (int)enmCurrentFeature + @"
ORDER BY TechnicianID DESC");
                //can't turn off Technician Interface itself
                chkEnabled.Enabled = (!Enum.Equals(enmCurrentFeature, Globals.Constants.RTFeatures.RemoteTech) || !Enum.Equals(iCurrentTechID, DG.DB.Utils.Basic.IDNull));
                System.Reflection.MethodInfo miLocalize = this.GetType().GetMethod("Localize_" + enmCurrentFeature, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                System.Reflection.MethodInfo miLoadOption = this.GetType().GetMethod("LoadOption_" + enmCurrentFeature, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (miLocalize != null && miLoadOption != null)
                {
                    // Localization runs first, so the feature's loader can set values on controls
                    // whose text is already in place.
                    miLocalize.Invoke(this, null);
                    miLoadOption.Invoke(this, null);
                }
                else
                {
                    throw new NotImplementedException("You must provide a call to Localize_" + enmCurrentFeature + " and LoadOption_" + enmCurrentFeature);
                }
            }
        }

        [System.Reflection.Obfuscation(Exclude = true,
                                       StripAfterObfuscation = true,
                                       Feature = "renaming")]
        protected void ddlTechnicians_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SaveOptions();
                iCurrentTechID = int.Parse(ddlTechnicians.SelectedValue);
                LoadFeatures();
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
                ddlTechnicians.SelectedValue = iCurrentTechID.ToString();
            }
        }

        [System.Reflection.Obfuscation(Exclude = true,
                                       StripAfterObfuscation = true,
                                       Feature = "renaming")]
        protected void chkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (pnlAdvancedOptions.Visible)
                {
                    pnlAdvancedOptions.Enabled = chkEnabled.Checked;
                }
                DG.DB.SQLStatement sql = new DG.DB.SQLStatement("RTFeatureOptions");
                // The Value column is added to every statement built below: in the update it is
                // the value set, and in the insert it is the value stored.
                sql.addString("Value", (chkEnabled.Checked ? "1" : "0"));
                // For the global case, any existing global Enabled row is updated; if no such row
                // exists, the update changes nothing.
                if (iCurrentTechID == DG.DB.Utils.Basic.IDNull)
                {
                    //all techs, so update the global setting
                    sql.Where.Append("RTFeatureID = [@RTFeatureID] AND TechnicianID IS NULL AND Name = 'Enabled'");
                    sql.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                    DG.DB.Connection.ExecuteStatement(sql, DG.DB.SQLStatement.StatementType.st_update);
                    if (chkEnabled.Checked)
                    {
                        // if setting enabled for all techs, clear tech specific enabled settings
                        sql.Reset("RTFeatureOptions");
                        // Only technician rows holding '1' are deleted, since they now match the
                        // global value. Rows holding '0' stay, so those technicians remain
                        // disabled. Disabling globally removes nothing, so technicians with '1'
                        // rows stay enabled.
                        sql.Where.Append("RTFeatureID = [@RTFeatureID] AND TechnicianID IS NOT NULL AND Name = 'Enabled' AND Value = '1'");
                        sql.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                        DG.DB.Connection.ExecuteStatement(sql, DG.DB.SQLStatement.StatementType.st_delete);
                    }
                }
                else if ("1" == DG.DB.Connection.GetSingleDBValueString("SELECT Value FROM RTFeatureOptions WHERE RTFeatureID = " + (int)enmCurrentFeature + " AND TechnicianID IS NULL AND Name = 'Enabled'")
                    != chkEnabled.Checked
                    )
                {
                    //value is different from the all techs setting, so add a record for this tech
                    sql.addInt("RTFeatureID", (int)enmCurrentFeature);
                    sql.addZNInt("TechnicianID", iCurrentTechID);
                    sql.addString("Name", "Enabled");
                    DG.DB.Connection.ExecuteStatement(sql, DG.DB.SQLStatement.StatementType.st_insert, false);
                }
                else
                {
                    //the value is the same as the all techs value, so make sure we delete this tech's setting
                    sql.Where.Append("RTFeatureID = [@RTFeatureID] AND TechnicianID = [@TechnicianID] AND Name = 'Enabled'");
                    sql.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                    sql.Where.addInt("@TechnicianID", iCurrentTechID);
                    DG.DB.Connection.ExecuteStatement(sql, DG.DB.SQLStatement.StatementType.st_delete);
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }
        #endregion
    }
}
