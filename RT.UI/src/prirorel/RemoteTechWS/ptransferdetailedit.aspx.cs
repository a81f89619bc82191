#region Includes

using DG.DB.Utils;
using prirorel.ServerBLObjects;
using System;
using System.Reflection;
using Environment = Globals.Environment;
using Localization = RT.Localization;

#endregion Includes

namespace prirorel.RemoteTechWS
{
    public partial class ptransferdetailedit : DGPDAPage
    {
        #region Localization

        private void LocalizeControls()
        {
            LocalizeControl(lblItemLabel, "ITEM");
            LocalizeControl(lblDescriptionLabel, "DESCRIPTION");
            LocalizeControl(lblCategoryLabel, "CATEGORY");
            LocalizeControl(lblQuantityLabel, "QUANTITY");
            LocalizeControl(lblSerialNumberLabel, "SERIAL");
            LocalizeControl(chkDelete, "DELETE_THIS_FROM_TRANSFER");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnOK, "OK");
        }

        #endregion Localization

        #region Hidden Variable Readers / Writers

        // TransferSourceID of Record To Edit
        // If This Record Is To Be Inserted, This Value Will Be Basic.IDNull

        private int _iTransferSourceID
        {
            // Description:  _iTransferSourceID Property Getter
            // Returns:      Integer Containing Information
            // Parameters:   None

            get
            {
                return (Int32.Parse(getPageHiddenValue("_iTransferSourceID")));
            }

            // Description:  _iTransferSourceID Property Setter
            // Returns:      Nothing
            // Parameters:   Integer To Assign To _iTransferSourceID

            set
            {
                setPageHiddenValue("_iTransferSourceID", value.ToString());
            }
        }

        // Serial Number

        private string _sSerialNumber
        {
            // Description:  _sSerialNumber Property Getter
            // Returns:      String Containing Information
            // Parameters:   None

            get
            {
                return (getPageHiddenValue("_sSerialNumber"));
            }

            // Description:  _sSerialNumber Property Setter
            // Returns:      Nothing
            // Parameters:   String To Assign To _sSerialNumber

            set
            {
                setPageHiddenValue("_sSerialNumber", value);
            }
        }

        // Item

        private string _sItem
        {
            // Description:  _sItem Property Getter
            // Returns:      String Containing Information
            // Parameters:   None

            get
            {
                return (getPageHiddenValue("_sItem"));
            }

            // Description:  _sItem Property Setter
            // Returns:      Nothing
            // Parameters:   String To Assign To _sItem

            set
            {
                setPageHiddenValue("_sItem", value);
            }
        }

        // BinID of Source Bin for Transfer

        private int _iSrcBinID
        {
            // Description:  _iSrcBinID Property Getter
            // Returns:      Integer Containing Information
            // Parameters:   None

            get
            {
                return (Int32.Parse(getPageHiddenValue("_iSrcBinID")));
            }

            // Description:  _iSrcBinID Property Setter
            // Returns:      Nothing
            // Parameters:   Integer To Assign To _iSrcBinID

            set
            {
                setPageHiddenValue("_iSrcBinID", value.ToString());
            }
        }

        // BinID of Destination Bin for Transfer

        private int _iDestBinID
        {
            // Description:  _iDestBinID Property Getter
            // Returns:      Integer Containing Information
            // Parameters:   None

            get
            {
                return (Int32.Parse(getPageHiddenValue("_iDestBinID")));
            }

            // Description:  _iDestBinID Property Setter
            // Returns:      Nothing
            // Parameters:   Integer To Assign To _iDestBinID

            set
            {
                setPageHiddenValue("_iDestBinID", value.ToString());
            }
        }

        #endregion Hidden Variable Readers / Writers

        #region Event Handlers

        // Description:  Main Entry Point of Page
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();

            acquireHiddenValues(new string[]{"_iTransferSourceID", "_sSerialNumber", "_sItem", "_iSrcBinID",
                "_iDestBinID"});

            if (!IsPostBack)
            {
                int iQuantity = 1;

                // If "id" Querystring Value IS Supplied
                //      [ iTransferSourceID=id, sSerialNumber = _sSerialNumber ]
                // If "id" Querystring Value Is NOT Supplied
                //      [ iTransferSourceID=Basic.IDNull, sSerialNumber="", sItem="it" Value Supplied ]


                if (Request.QueryString["id"] != null)
                {
                    _iTransferSourceID = Int32.Parse(Request.QueryString["id"]);

                    // Pull Out The Source Bin ID, Item, & Serial Number For The Transfer Source ID Specified

                    TransferInfo ti = SBL_Inventory.LoadPendingTransferInfo();

                    _iSrcBinID = ti.SourceBinID;
                    _iDestBinID = ti.DestinationBinID;

                    int iElement;

                    // If no item matches the id, item and serial keep their earlier hidden values
                    // and LoadUI loads whatever item those name.
                    for (iElement = 0; iElement < ti.Items.Count; iElement++)
                    {
                        if (_iTransferSourceID == ti.Items[iElement].TransferSourceID)
                        {
                            _sItem = ti.Items[iElement].Item;
                            _sSerialNumber = ti.Items[iElement].SerialNumber;
                            iQuantity = ti.Items[iElement].Quantity;
                            break;
                        }
                    }
                }
                else
                {
                    // Basic.IDNull marks a new row; the delete box and the add-or-update choice
                    // both depend on it.
                    _iTransferSourceID = Basic.IDNull;
                    _sSerialNumber = "";

                    _sItem = Request.QueryString["it"];
                    _iSrcBinID = Int32.Parse(Request.QueryString["sbin"]);
                    _iDestBinID = Int32.Parse(Request.QueryString["dbin"]);
                }

                LoadUI(iQuantity);

                // The found serial is applied after LoadUI, because LoadUI resets the serial box
                // to the stored value.
                if (Request.QueryString["fs"] != null)
                {
                    string FoundSerial = Request.QueryString["fs"].ToString();

                    // An empty value or "-1" from the serial search leaves the stored serial in
                    // place.
                    if (FoundSerial.Length > 0 && FoundSerial != "-1")
                    {
                        txtSerialNumber.Text = FoundSerial;
                    }
                }
            }
        }

        #endregion Event Handlers

        #region User Interface Rendering

        // Description:  Puts Up UI Elements
        // Returns:      Nothing
        // Parameters:   None

        private void LoadUI(int iQuantity)
        {
            // Retrieve Item Information From Server, Display Values In User Interface

            ItemInfo ii;

            SBL_Inventory.ItemInfo(_sItem, out ii);

            LocalizeControl(lblItem, ii.Item);
            LocalizeControl(lblDescription, ii.Description);
            LocalizeControl(lblCategory, ii.Category);

            // Configure Serial/Quantity Based on Clearly Serialized Item

            if (ii.Serialized == false)
            {
                txtQuantity.Enabled = true;
                // An existing row shows its stored quantity, a new one starts at 1.
                txtQuantity.Text = iQuantity.ToString();

                txtSerialNumber.Enabled = false;
                txtSerialNumber.Text = "";

                btnFindSerialNumber.Enabled = false;
            }
            else
            {
                txtQuantity.Enabled = false;
                // Serialized rows are always quantity 1; the box is shown but locked.
                txtQuantity.Text = "1";

                txtSerialNumber.Enabled = true;
                txtSerialNumber.Text = _sSerialNumber;
                btnFindSerialNumber.Enabled = true;
            }

            // If We're Editing Something, Let's Put Up The Delete Checkbox, Otherwise Not

            chkDelete.Enabled = !(_iTransferSourceID == Basic.IDNull);
        }

        #endregion User Interface Rendering

        #region ASP Event Handlers

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnFindSerial_Click(object sender, EventArgs e)
        {
            ItemInfo ii;

            SBL_Inventory.ItemInfo(_sItem, out ii);

            // The return URL keeps either the row id or the item code so this page rebuilds the
            // same row; "{0}" takes the chosen serial.
            Environment.Redirect("pfindser.aspx?r=false&tech=" +
                Environment.AgentID + "&it=" + ii.ItemID.ToString() + "&sbin=" + _iSrcBinID.ToString() + "&s=" +
                Server.UrlEncode("ptransferdetailedit.aspx?fs={0}&" +
                ((_iTransferSourceID != Basic.IDNull) ?
                "id=" + _iTransferSourceID.ToString() :
                "it=" + _sItem) + "&sbin=" + _iSrcBinID.ToString() + "&dbin=" + _iDestBinID.ToString()));
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Environment.Redirect("ptransferdetails.aspx?sbin=" + _iSrcBinID.ToString() +
                "&dbin=" + _iDestBinID.ToString());
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                int iQuantity;

                if (chkDelete.Checked)
                {
                    // Deleting Item

                    if (!txtSerialNumber.Enabled)
                    {
                        // Non-Serialized Item

                        SBL_Inventory.RemoveTransferItem(_sItem);
                    }
                    else
                    {
                        // Serialized Item

                        SBL_Inventory.RemoveTransferItemSerialized(_sItem, txtSerialNumber.Text);
                    }
                }
                else // Adding/Updating Item
                {
                    if (!txtSerialNumber.Enabled)
                    {
                        // Non-Serialized Item

                        // Can We Convert Our Entered Value To A Numeric Value?

                        try
                        {
                            // A value too large for an int throws OverflowException, which is not
                            // caught here and reaches the outer handler unchanged.
                            iQuantity = int.Parse(txtQuantity.Text);

                            // Let's Do A Sanity Check

                            if (iQuantity <= 0)
                            {
                                throw new ApplicationException(Localization.Strings.QUANTITY_MUST_BE_A_POSITIVE_VALUE);
                            }
                        }
                        catch (FormatException)
                        {
                            throw new ApplicationException(Localization.Strings.PLEASE_ENTER_A_VALID_QUANTITY);
                        }

                        if (_iTransferSourceID == Basic.IDNull)
                        {
                            // New Item, Perform Add

                            SBL_Inventory.AddTransferItem(_sItem, iQuantity, _iSrcBinID,
                                _iDestBinID);
                        }
                        else
                        {
                            // Existing Item, Perform Update

                            SBL_Inventory.UpdateTransferItem(_sItem, iQuantity);
                        }
                    }
                    else
                    {
                        // Serialized Item

                        if (_iTransferSourceID == Basic.IDNull)
                        {
                            // New Item, Perform Add

                            SBL_Inventory.AddTransferItemSerialized(_sItem, txtSerialNumber.Text,
                                _iSrcBinID, _iDestBinID);
                        }
                        else if (_sSerialNumber != txtSerialNumber.Text)
                        {
                            // Existing Item, Perform Update

                            SBL_Inventory.UpdateTransferItemSerialized(_sItem, _sSerialNumber,
                                txtSerialNumber.Text);
                        }
                    }
                }

                // Return To Page Where User Left

                Environment.Redirect("ptransferdetails.aspx?sbin=" + _iSrcBinID.ToString() +
                    "&dbin=" + _iDestBinID.ToString());
            }
            catch (Exception x)
            {
                // Errors keep the user on this page; the redirect to the transfer list runs only
                // after success.
                Environment.DisplayError(x);
            }
        }

        #endregion ASP Event Handlers
    }
}
