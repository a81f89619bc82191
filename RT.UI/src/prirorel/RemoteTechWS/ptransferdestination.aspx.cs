#region Includes

using DG.DB.Utils;
using prirorel.ServerBLObjects;
using Globals;
using System;
using System.Reflection;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Environment = Globals.Environment;
using Localization = RT.Localization;

#endregion Includes

namespace prirorel.RemoteTechWS
{
    public partial class ptransferdestination : DGPDAPage
    {
        #region Localization

        private void LocalizeControls()
        {
            LocalizeControl(lblSourceWarehouse, "SOURCE_WAREHOUSE");
            LocalizeControl(lblSourceBin, "SOURCE_BIN");
            LocalizeControl(lblDestinationWarehouse, "DESTINATION_WAREHOUSE");
            LocalizeControl(lblDestinationBin, "DESTINATION_BIN");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnContinue, "CONTINUE");
        }

        #endregion Localization

        #region Hidden Variable Readers / Writers

        private string fb
        {
            get
            {
                // The chosen bin comes only on the GET redirect back from the bin search, so a
                // postback cannot reapply it.
                if (Request.HttpMethod == "GET")
                    return (Request.QueryString["fb"]);

                return null;
            }
        }

        #endregion Hidden Variable Readers / Writers

        #region Properties

        // Source Bin Identifier

        private int _iSourceBinID
        {
            // Description:  _iSourceBinID Property Getter
            // Returns:      Integer Containing Information
            // Parameters:   None

            get
            {
                return (Int32.Parse(getPageHiddenValue("_iSourceBinID")));
            }

            // Description:  _iSourceBinID Property Setter
            // Returns:      Nothing
            // Parameters:   Integer To Assign To _iSourceBinID

             set
            {
                setPageHiddenValue("_iSourceBinID", value.ToString());
            }
        }

        // Destination Bin Identifier

        private int _iBinID
        {
            // Description:  _iBinID Property Getter
            // Returns:      Integer Containing Information
            // Parameters:   None

            get
            {
                return (Int32.Parse(getPageHiddenValue("_iBinID")));
            }

            // Description:  _iBinID Property Setter
            // Returns:      Nothing
            // Parameters:   Integer To Assign To _iBinID

            set
            {
                setPageHiddenValue("_iBinID", value.ToString());
            }
        }

        // Warehouse

        private string _sWarehouse
        {
            // Description:  _sWarehouse Property Getter
            // Returns:      String Containing Information
            // Parameters:   None

            get
            {
                return (getPageHiddenValue("_sWarehouse"));
            }

            // Description:  _sWarehouse Property Setter
            // Returns:      Nothing
            // Parameters:   String To Assign To _sWarehouse

            set
            {
                setPageHiddenValue("_sWarehouse", value);
            }
        }

        // Bin

        private string _sBin
        {
            // Description:  _sBin Property Getter
            // Returns:      String Containing Information
            // Parameters:   None

            get
            {
                return (getPageHiddenValue("_sBin"));
            }

            // Description:  _sBin Property Setter
            // Returns:      Nothing
            // Parameters:   String To Assign To _sBin

            set
            {
                setPageHiddenValue("_sBin", value);
            }
        }

        #endregion Properties

        #region Event Handlers

        // Description:  Main Entry Point of Page
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();

            acquireHiddenValues(new string[] { "_iSourceBinID", "_iBinID", "_sWarehouse", "_sBin" });

            try
            {
                if (!IsPostBack)
                {
                    // Determine Source Bin ID From Caller

                    _iSourceBinID = Int32.Parse(Request.QueryString["sbin"]);

                    // Load Source Bin Information

                    BinInfo ib = SBL_Inventory.LoadBinInfo(_iSourceBinID);

                    // Make Sure User's Warehouse Is Source Warehouse

                    int iWarehouse;
                    int iBin;

                    SBL_Inventory.GetTechBin(Environment.AgentID, out iWarehouse, out iBin);

                    // Only a transfer out of the technician's own warehouse lets the user pick a
                    // destination; otherwise the destination is fixed to the technician's bin.
                    if (ib.WarehouseID == iWarehouse)
                    {
                        if (fb != null)
                        {
                            //We've Come Back to this page From the FindBin Page
                            //Use The BinID Returned in the fb querystring value

                            _iBinID = Int32.Parse(fb);

                            BinInfo ib2 = SBL_Inventory.LoadBinInfo(_iBinID);

                            _sWarehouse = ib2.Warehouse;
                            _sBin = ib2.Bin;
                        }
                        else
                        {
                            // With no bin chosen yet, Basic.IDNull makes Continue look up the bin
                            // from the typed warehouse and bin.
                            _iBinID = Basic.IDNull;
                            _sWarehouse = "";
                            _sBin = "";
                        }

                        LoadUI();
                    }
                    else
                    {
                        Environment.Redirect("ptransferdetails.aspx?sbin=" +
                            _iSourceBinID.ToString() + "&dbin=" + iBin.ToString());
                    }
                }
            }
            catch (Exception x)
            {
                Environment.DisplayError(x);
                // LoadUI reads the source bin from a hidden value; if the failure came before that
                // value was set, this call can throw again.
                LoadUI();
            }
        }

        #endregion Event Handlers

        #region User Interface Rendering

        // Description:  Puts Up UI Elements
        // Returns:      Nothing
        // Parameters:   None

        private void LoadUI()
        {
            // Load Source Bin Information

            BinInfo Source = SBL_Inventory.LoadBinInfo(_iSourceBinID);

            LocalizeControl(lblSourceWarehouseValue, Source.Warehouse);
            LocalizeControl(lblSourceBinValue, Source.Bin);
            LocalizeControl(txtDestinationWarehouse, _sWarehouse);
            LocalizeControl(txtDestinationBin, _sBin);
        }

        #endregion User Interface Rendering

        #region ASP Event Handlers

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnFindDestinationBin_Click(object sender, EventArgs e)
        {
            // "{0}" in the return URL is filled with the chosen bin ID, which comes back as "fb".
            Environment.Redirect("pfindbin.aspx?bt=d&sbin=" +
                _iSourceBinID.ToString() + "&s=" +
                Server.UrlEncode("ptransferdestination.aspx?fb={0}&sbin=" + _iSourceBinID.ToString()));
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancelling drops the whole pending transfer, not only the destination choice.
            SBL_Inventory.RemoveTransfer();

            Environment.Redirect("ptools.aspx");
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnContinue_Click(object sender, EventArgs e)
        {
            ///////////////////////////////////
            // Parameter Validation
            ///////////////////////////////////

            // If txtDestinationWarehouse Or txtDestinationBin Have Changed, We Need to Look Up _iBinID From Server

            if ((txtDestinationWarehouse.Text != _sWarehouse) || (txtDestinationBin.Text != _sBin))
            {
                _iBinID = SBL_Inventory.IdentifyBin(txtDestinationWarehouse.Text, txtDestinationBin.Text);
            }

            // The lookup returns Basic.IDNull when no bin matches, and the user stays here.
            if (_iBinID == Basic.IDNull)
            {
                Environment.MsgBox(Localization.Strings.THE_WAREHOUSE_AND_BIN_COULD_NOT_BE_IDENTIFIED);
                return;
            }

            Environment.Redirect("ptransferdetails.aspx?sbin=" + _iSourceBinID.ToString() +
                "&dbin=" + _iBinID.ToString());
        }

        #endregion ASP Event Handlers
    }
}
