/*
 * Collects the source warehouse and bin for an inventory transfer, then passes the chosen bin ID
 * on to the destination step. If a pending transfer already has a source bin, LoadUI sends the
 * user straight to the transfer details page. The bin can be typed in, or picked through the bin
 * finder, which returns here with the bin ID in fb. The picked bin's ID, warehouse and bin are
 * kept in hidden values, so Continue can tell whether the user changed the text boxes.
 */
namespace prirorel.RemoteTechWS
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using ServerBLObjects;
    using Globals;

    /// <summary>
    /// Inputs the source details for an item transfer
    /// </summary>
    public partial class ptransfersource : DGPDAPage
    {
        protected void LocalizeControls()
        {
            this.LocalizeControl(this.lblSourceWarehouse, "SOURCE_WAREHOUSE");
            this.LocalizeControl(this.lblSourceBin, "SOURCE_BIN");
            this.LocalizeControl(this.btnCancel, "CANCEL");
            this.LocalizeControl(this.btnContinue, "CONTINUE");
        }

        /// <summary>
        /// fb is read only on GET requests and is null on postbacks. The picked bin is therefore
        /// loaded only when the finder sends the user back here.
        /// </summary>
        private string fb { get { return Request.HttpMethod == "GET" ? Request.QueryString["fb"] : null; } }
        private int _iBinID { get { return System.Int32.Parse(getPageHiddenValue("_iBinID")); } set { setPageHiddenValue("_iBinID", value.ToString()); } }
        private string _sWarehouse { get { return getPageHiddenValue("_sWarehouse"); } set { setPageHiddenValue("_sWarehouse", value); } }
        private string _sBin { get { return getPageHiddenValue("_sBin"); } set { setPageHiddenValue("_sBin", value); } }
        
        #region " Form Events "
        /// <summary>
        /// Sets up the form when it is loaded.
        /// </summary>
        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            LocalizeControls();

            acquireHiddenValues(new string[] { "_iBinID", "_sWarehouse", "_sBin" });
            try
            {
                if (!IsPostBack)
                {
                    if (this.fb != null)
                    {
                        // The bin's warehouse and bin names are stored so Continue can compare
                        // them with what is in the text boxes.
                        _iBinID = Int32.Parse(fb);
                        BinInfo tBin = SBL_Inventory.LoadBinInfo(_iBinID);
                        this._sWarehouse = tBin.Warehouse;
                        this._sBin = tBin.Bin;
                    }
                    else
                    {
                        // With no picked bin, the ID is IDNull and both texts are empty, so
                        // Continue must look the bin up from whatever is typed.
                        _iBinID = DG.DB.Utils.Basic.IDNull;
                        this._sWarehouse = "";
                        this._sBin = "";
                    }
                    LoadUI();
                }
            }
            catch (Exception er)
            {
                Globals.Environment.DisplayError(er);
                // LoadUI also runs after an error, so the pending transfer check still happens and
                // the text boxes are still filled.
                LoadUI();
            }
        }
        
        /// <summary>
        /// Loads the UI.
        /// </summary>
        private void LoadUI()
        {
            TransferInfo tTransfer = SBL_Inventory.LoadPendingTransferInfo();
            // An existing source bin sends the user on to the details page with both the source
            // and destination bin IDs.
            if (tTransfer.SourceBinID != DG.DB.Utils.Basic.IDNull)
                Globals.Environment.Redirect("ptransferdetails.aspx?sbin=" + tTransfer.SourceBinID + "&dbin=" + tTransfer.DestinationBinID);

            txtSourceWarehouse.Text = _sWarehouse;
            txtSourceBin.Text = _sBin;
        }

        #endregion

        #region " Button Actions "

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnFindSourceBin_Click(object sender, System.EventArgs e)
        {
            // The return address is URL-encoded so it stays a single query value. Its {0}
            // placeholder sits in the fb parameter, which this page reads on its next GET.
            Globals.Environment.Redirect("pfindbin.aspx?bt=s&s=" + Server.UrlEncode("ptransfersource.aspx?fb={0}"));
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // The pending transfer is removed before the user goes back to the tools page.
            SBL_Inventory.RemoveTransfer();
            Globals.Environment.Redirect("ptools.aspx");
        }

        [System.Reflection.Obfuscation(Feature="renaming", Exclude=true, StripAfterObfuscation=true)]
        protected void btnContinue_Click(object sender, System.EventArgs e)
        {
            // The bin is looked up only when either text box differs from the stored values;
            // unchanged text keeps the picked bin's ID. If nothing was picked and both boxes are
            // left empty, the texts match "" and the ID stays IDNull.
            if ((txtSourceWarehouse.Text != _sWarehouse) || (txtSourceBin.Text != _sBin))
                _iBinID = SBL_Inventory.IdentifyBin(txtSourceWarehouse.Text, txtSourceBin.Text);
            // If the ID is still IDNull, a message is shown and the user stays on this page; any
            // other ID moves on to the destination step.
            if (_iBinID == DG.DB.Utils.Basic.IDNull)
            {
                Globals.Environment.MsgBox(RT.Localization.Strings.THE_WAREHOUSE_AND_BIN_COULD_NOT_BE_IDENTIFIED);
            }
            else
                Globals.Environment.Redirect("ptransferdestination.aspx?sbin=" + _iBinID);
        }

        #endregion
    }
}
