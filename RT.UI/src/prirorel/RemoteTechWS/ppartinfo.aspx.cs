/*
 * Shows one inventory item with its stock in each warehouse, then returns to a page chosen by the
 * caller. The item ID and the return address arrive in the query string on the first request and
 * are kept in hidden values, together with the item code. LoadUI reads the item, fills the labels
 * and fills the location list. The OK button puts the URL-encoded item code in place of {1} in the
 * return address and redirects there. IsLocalUrl checks the address both when it arrives and again
 * after the item code is put in.
 */
namespace prirorel.RemoteTechWS
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using RemoteTechObj;
    using ServerBLObjects;
    using WebControls.Controls;
    using Globals;

    public partial class ppartinfo : DGPDAPage
    {
        protected void LocalizeControls()
        {
            this.LocalizeControl(this.Label1, "ITEM");
            this.LocalizeControl(this.Label2, "DESCRIPTION");
            this.LocalizeControl(this.lblCategoryLabel, "CATEGORY");
            this.LocalizeControl(this.Label3, "AVAILABLE");
            this.LocalizeControl(this.lblPriceLabel, "PRICE");
            this.LocalizeControl(this.btnOK, "OK");
        }

        /// <summary>
        /// The getter throws unless a number was stored earlier in this page's life.
        /// </summary>
        private int _iItemID { get { return Int32.Parse(getPageHiddenValue("_iItemID")); } set { setPageHiddenValue("_iItemID", value.ToString()); } }
        private string _sItem { get { return getPageHiddenValue("_sItem"); } set { setPageHiddenValue("_sItem", value); } }
        private string _sURL { get { return getPageHiddenValue("_sURL"); } set { setPageHiddenValue("_sURL", value); } }
        
        #region " Form Events "
        /// <summary>
        /// Sets up the form when it is loaded.
        /// </summary>
        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            acquireHiddenValues(new string[] { "_iItemID", "_sURL", "_sItem" });
            try
            {
                if (!IsPostBack)
                {
                    // A missing or non-numeric ID throws here, and the catch reports the error
                    // instead of loading the item.
                    _iItemID = Int32.Parse(Request.QueryString["ID"]);
                    string tReturnUrl = Request.QueryString["s"];
                    // A missing s is accepted and stored as null. Any other value must pass
                    // IsLocalUrl, or the error is reported and nothing is loaded.
                    if (tReturnUrl != null && !IsLocalUrl(tReturnUrl))
                    {
                        throw new System.ArgumentException("The return address must be a page of this site.", "s");
                    }
                    _sURL = tReturnUrl;
                    LoadUI();
                }
            }
            catch (Exception er)
            {
                Globals.Environment.DisplayError(er);
            }
        }
        
        /// <summary>
        /// Loads the UI.
        /// </summary>
        private void LoadUI()
        {
            // LoadUI is called only on the first request, so the labels are localized only then.
            LocalizeControls();
            ItemInfo tItem;
            // A null item stops loading with a localized message, which Page_Load's catch then
            // shows.
            SBL_Inventory.ItemInfo(_iItemID, 1, out tItem);
            if (tItem == null)
            {
                throw new System.ApplicationException(RT.Localization.Strings.ITEM_SPECIFIED_IS_NOT_VALID);
            }
            LocalizeControl(lblItem, tItem.Item);
            SetTitleAndText(lblDescription, tItem.Description);
            LocalizeControl(lblCategory, tItem.Category);
            LocalizeControl(lblAvailable, Globals.Environment.Format.Double(tItem.Available, -1));


            // Price is shown only when the ShowItemPrices feature's Enabled option is "1".
            // Otherwise both the caption and the value are hidden.
            if (Configuration.GetOption(Constants.RTFeatures.ShowItemPrices, "Enabled") == "1")
            {
                //do not want to get items price here but just use the existing price at this point
                LocalizeControl(lblPrice, tItem.Price.ToString());
            }
            else
            {
                lblPriceLabel.Visible = false;
                lblPrice.Visible = false;
            }

            // The item code is kept for the OK button, which puts it into the return address.
            _sItem = tItem.Item;

            lstLocations.Reset();
            lstLocations.AddColumnInfo("Item", "ITEM", 150);
            lstLocations.AddColumnInfo("Warehouse", "WAREHOUSE", 80);
            lstLocations.AddColumnInfo("Description", "DESCRIPTION", 100);
            lstLocations.AddColumnInfo("Available", "AVAILABLE", 55, ListControlFlags.FLAG_ALIGN_CENTER);
            lstLocations.EmptyMessage = RT.Localization.Strings.THERE_WERE_NO_LOCATION_DETAILS_FOUND_FOR_THE_ITEM_SELECTED;
            // Each location row is identified by its WarehouseID.
            lstLocations.RowIdent = "WarehouseID";
            System.Data.DataSet tLocations;
            SBL_Inventory dbInventory = new SBL_Inventory();
            dbInventory.ItemLocations(_iItemID, out tLocations);
            lstLocations.Data = tLocations.Tables[0];
        }

        #endregion

        #region " Button Actions "

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnOK_Click(object sender, System.EventArgs e)
        {
            // For example, s = "pitems.aspx?i={1}" with item "A B" gives "pitems.aspx?i=A+B". The
            // result is checked again because the inserted text becomes part of the address.
            string tTarget = _sURL.Replace("{1}", Server.UrlEncode(_sItem));
            if (!IsLocalUrl(tTarget))
            {
                Globals.Environment.DisplayError(new System.ArgumentException("The return address must be a page of this site.", "s"));
                return;
            }
            Globals.Environment.Redirect(tTarget);
        }

        /// <summary>
        /// Returns whether the address is relative to this site.
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            // The address is rejected if it is empty or starts with whitespace or a control
            // character.
            if (string.IsNullOrEmpty(url) || char.IsWhiteSpace(url[0]) || char.IsControl(url[0]))
                return false;
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
                return false;
            Uri tUri;
            return Uri.TryCreate(url, UriKind.Relative, out tUri);
        }

        #endregion

    }
}
