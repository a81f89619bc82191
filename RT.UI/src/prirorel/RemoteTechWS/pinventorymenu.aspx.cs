/*
 * Shows a menu of inventory actions and sends the user to the page for the chosen one. DenyAccess
 * and LoadUI test the same feature options: the page is refused when none is enabled, and the
 * drop-down lists only the actions whose option is on. The list is filled on first load, Continue
 * maps the selected item value to a target page, and Cancel returns to the tools page. The
 * constants below are the item values that tie those two steps together.
 */
namespace prirorel.RemoteTechWS
{
    #region Includes

    using Globals;
    using System;
    using System.Reflection;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Constants = Globals.Constants;
    using Environment = Globals.Environment;
    using Localization = RT.Localization;

    #endregion Includes

    public partial class pinventorymenu : DGPDAPage
    {
        #region Constants

        /// <summary>
        /// Each value is stored on a list item in LoadUI and matched as a case label in
        /// btnContinue_Click, so the values must stay distinct and the two places must agree.
        /// </summary>
        private const string FIELD_TRANSFER = "0";
        private const string FIELD_TRANSFER_LIST = "1";
        private const string INVENTORY_REQUEST = "2";
        private const string WAREHOUSE_TRANSFER = "3";

        #endregion Constants

        #region Localization

        private void LocalizeControls()
        {
            LocalizeControl(lblType, "ACTION");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnContinue, "CONTINUE");
        }

        #endregion Localization

        /// <summary>
        /// Returns false, which allows access, as soon as one feature is enabled. These are the
        /// same conditions LoadUI uses to add items, so with the options unchanged, a user who gets
        /// in sees at least one action.
        /// </summary>
        protected override bool DenyAccess()
        {
            // An option counts as enabled only when its "Enabled" value is exactly the string "1";
            // any other value leaves it off.
            if (Configuration.GetOption(Constants.RTFeatures.AllowFieldTransfer, "Enabled") == "1")
            {
                return false;
            }

            if (Configuration.GetOption(Constants.RTFeatures.AllowInventoryRequests, "Enabled") == "1")
            {
                return false;
            }

            // Either warehouse-transfer option is enough, and both lead to the single warehouse
            // transfer entry.
            if ((Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled") == "1") ||
                (Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled") == "1"))
            {
                return false;
            }

            return true;
        }

        #region Event Handlers

        // Description:  Main Entry Point of Page
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();

            // No hidden value names are passed because this page keeps no values of its own
            // between postbacks.
            acquireHiddenValues(null);

            try
            {
                // The list is built only on the first request; on postback the items and the
                // selection come back with the posted page, so Continue can read SelectedValue.
                if (!IsPostBack)
                {
                    LoadUI();
                }
            }
            catch (Exception x)
            {
                Environment.DisplayError(x);
            }
        }

        #endregion Event Handlers

        #region User Interface Rendering

        // Description:  Puts Up UI Elements
        // Returns:      Nothing
        // Parameters:   None

        private void LoadUI()
        {
            ddlType.Items.Clear();

            if (Configuration.GetOption(Constants.RTFeatures.AllowFieldTransfer, "Enabled") == "1")
            {
                // The field transfer option adds two entries: a direct transfer and the transfer
                // list.
                ddlType.Items.Add(new ListItem(Localization.Strings.FIELD_TRANSFER, FIELD_TRANSFER));
                ddlType.Items.Add(new ListItem(Localization.Strings.FIELD_TRANSFER_LIST, FIELD_TRANSFER_LIST));
            }

            if (Configuration.GetOption(Constants.RTFeatures.AllowInventoryRequests, "Enabled") == "1")
            {
                ddlType.Items.Add(new ListItem(Localization.Strings.INVENTORY_REQUEST, INVENTORY_REQUEST));
            }

            if ((Configuration.GetOption(Constants.RTFeatures.AllowCustomerOnSiteWHTransfers, "Enabled") == "1") ||
                (Configuration.GetOption(Constants.RTFeatures.AllowWHTransfers, "Enabled") == "1"))
            {
                ddlType.Items.Add(new ListItem(Localization.Strings.WAREHOUSE_TRANFER, WAREHOUSE_TRANSFER));
            }

            // With no option enabled the list stays empty; DenyAccess refuses the page in that
            // case.
            if (ddlType.Items.Count > 0)
            {
                ddlType.SelectedIndex = 0;
            }
        }

        #endregion User Interface Rendering

        #region ASP Event Handlers

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Environment.Redirect("ptools.aspx");
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnContinue_Click(object sender, EventArgs e)
        {
            string type = ddlType.SelectedValue;

            // A value that matches no case, such as an empty one from an empty list, does nothing,
            // and the user stays on this page.
            switch (type)
            {
                case FIELD_TRANSFER:
                    Environment.Redirect("pswap.aspx");
                    break;

                case FIELD_TRANSFER_LIST:
                    Environment.Redirect("pswapinfo.aspx");
                    break;

                case INVENTORY_REQUEST:
                    Environment.Redirect("pinventoryrequest.aspx");
                    break;

                case WAREHOUSE_TRANSFER:
                    Environment.Redirect("ptransfersource.aspx");
                    break;
            }
        }

        #endregion ASP Event Handlers
    }
}
