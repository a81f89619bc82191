/*
 * A tools menu page. Page_Load sets each button's caption, then shows, hides, enables or disables
 * the buttons from feature options read through Globals.Configuration. Each click handler only
 * redirects to another page or to a route under ../calldetails/. Some buttons are configured on
 * every request and the rest only on the first load, so after a postback those keep the state they
 * already hold. RemoteTechHelpUrl builds a help address from an app setting and the assembly
 * version numbers.
 */
namespace prirorel.RemoteTechWS
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using RemoteTechObj;
    using ServerBLObjects;
    using WebControls.Controls;
    using Globals;
    using static Globals.Constants;

    public partial class ptools : DGPDAPage
    {
        /// <summary>
        /// Captions are looked up by key, so a button's caption can differ from its name: btnClose
        /// shows the CALLS text because its handler returns to the call list page.
        /// </summary>
        protected void LocalizeControls()
        {
            this.LocalizeControl(this.btnPartsLookup, "ITEM_LOOKUP");
            this.LocalizeControl(this.btnCallSearch, "CALL_SEARCH");
            this.LocalizeControl(this.btnInventory, "MANAGE_INVENTORY");
            this.LocalizeControl(this.btnFaxTest, "FAX_TEST");
            this.LocalizeControl(this.btnCreateCall, "CREATE_CALL");
            this.LocalizeControl(this.btnRequestInfo, "INVOICE_INFO");
            this.LocalizeControl(this.btnChangeOrder, "CHANGE_ORDER");
            this.LocalizeControl(this.btnTimeEntry, "TIME_ENTRY");
            this.LocalizeControl(this.btnAdmin, "ADMINSTER_RT");
            this.LocalizeControl(this.btnClearCache, "USER_DATA");
            this.LocalizeControl(this.btnClose, "CALLS");
            this.LocalizeControl(this.btnChangePassword, "CHANGE_PASSWORD");
        }


        #region " Form Events "
        /// <summary>
        /// Sets up the form when it is loaded.
        /// </summary>
        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Captions are set outside the try block, so an error here is not caught by the
            // DisplayError handler below.
            LocalizeControls();

            // This page keeps no hidden values.
            acquireHiddenValues(null);
            // The first exception stops the rest of this block, so buttons not yet reached keep
            // the state they had before this request.
            try
            {
                // These settings run on every request, including postbacks, unlike the block under
                // IsPostBack.
                btnFaxTest.Enabled = Globals.Configuration.IsFaxTestTaskEnabled();
                // Inventory is hidden only when all four features are off; any one of them set to
                // "1" shows it.
                if (Globals.Configuration.GetOption(RTFeatures.AllowFieldTransfer, "Enabled") != "1" &&
                    Globals.Configuration.GetOption(RTFeatures.AllowInventoryRequests, "Enabled") != "1" &&
                    Globals.Configuration.GetOption(RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled") != "1" &&
                    Globals.Configuration.GetOption(RTFeatures.AllowWHTransfers, "Enabled") != "1")
                {
                    // Both properties are cleared, so the button is neither rendered nor able to
                    // post back.
                    btnInventory.Enabled = false;
                    btnInventory.Visible = false;
                }
                // Only the exact value "1" counts as on; a missing or different value hides call
                // creation.
                if (Globals.Configuration.GetOption(RTFeatures.AllowCallCreate, "Enabled") != "1")
                {
                    btnCreateCall.Enabled = false;
                    btnCreateCall.Visible = false;
                }
                // Without the call screener, call search is enabled only for agents the tech
                // manager check accepts.
                if (Globals.Configuration.GetOption(Constants.RTFeatures.AllowNonManagerCallSearch, "Enabled") != "1")
                {
                    // Only Enabled changes here; the button stays visible whether or not the check
                    // passes.
                    btnCallSearch.Enabled = SBL_Utils.getTechManagerStatus(Globals.Environment.AgentID);
                }

                // Like the fax test button, this state is recomputed on every request from
                // configuration.
                btnRequestInfo.Enabled = Globals.Configuration.IsAutoInvoiceFromRTEnabled();

                // These buttons are set only on first load; postbacks keep whatever state the
                // controls already hold.
                if (!IsPostBack)
                {
                    bool bVisible = false;
                    ArrayList tList;
                    // The list comes back through the out parameter; the loop below casts each
                    // item to UtilityTableEntry, so a null list or a foreign item raises an
                    // exception that the catch displays.
                    SBL_Utils.LoadChangeOrderTypeList(out tList);
                    // Change order shows when at least one type is active; an empty list or all
                    // inactive types hide it.
                    foreach (UtilityTableEntry entry in tList)
                    {
                        // For example, types marked inactive, active and inactive give bVisible
                        // true; the loop never stops early, so every entry is visited.
                        if (entry.Active == true)
                        {
                            bVisible = true;
                        }
                    }
                    // Only Visible is set, so Enabled keeps whatever it already was.
                    btnChangeOrder.Visible = bVisible;

                    // configure time entry
                    if (Globals.Configuration.GetOption(RTFeatures.AllowTimeEntry, "Enabled") != "1")
                    {
                        btnTimeEntry.Enabled = false;
                        btnTimeEntry.Visible = false;
                    }

                    // configure admin button
                    if (Globals.Configuration.GetOption(RTFeatures.RTAdministrator, "Enabled") != "1")
                    {
                        // Time entry and admin follow the same rule as call creation: anything but
                        // "1" hides and disables the button.
                        btnAdmin.Enabled = false;
                        btnAdmin.Visible = false;
                    }
                }
            }
            catch (Exception er)
            {
                // The error is shown instead of propagating, so the page still renders with the
                // buttons configured before the failure.
                Globals.Environment.DisplayError(er);
            }
        }

        #endregion

        #region " Button Actions "

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnClose_Click(object sender, System.EventArgs e)
        {
            // Unlike the routes under ../calldetails/, this is a page in the same folder.
            Globals.Environment.Redirect("pcalls.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnPartsLookup_Click(object sender, System.EventArgs e)
        {
            // The query values are passed unchanged; s carries this page's name, a relative
            // address.
            Globals.Environment.Redirect("pfindpart.aspx?t=tool&r=true&s=ptools.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnCallSearch_Click(object sender, System.EventArgs e)
        {
            // Call search, call creation and the user data button all go to hash routes under
            // ../calldetails/, so the part after # is read in the browser, not by the server.
            Globals.Environment.Redirect("../calldetails/#/callsearch");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnInventory_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("pinventorymenu.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnFaxTest_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("pfaxtest.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnCreateCall_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("../calldetails/#/createcall");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnRequestInfo_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("pinvoicerequestinfo.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnChangeOrder_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("pChangeOrder.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnTimeEntry_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("ptimesummary.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnAdmin_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("AdminPage.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnClearCache_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("../calldetails/#/clearcache");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnChangePassword_Click(object sender, System.EventArgs e)
        {
            Globals.Environment.Redirect("pchangepassword.aspx");
        }
        /// <summary>
        /// The value is computed again on every read; nothing is cached.
        /// </summary>
        public String RemoteTechHelpUrl
        {
            // For example, a HelpUrl of "help/v{0}.{1}/" with major version 5 and minor version 2
            // yields "help/v5.2/".
            get
            {
                // HelpUrl is a format string with {0} the major and {1} the minor version; if the
                // setting is absent, String.Format throws.
                return String.Format(ConfigurationManager.AppSettings["HelpUrl"], RT.UI.AssemblyInfo.AssemblyVersion_Major, RT.UI.AssemblyInfo.AssemblyVersion_Minor);
            }
        }

        #endregion
    }
}
