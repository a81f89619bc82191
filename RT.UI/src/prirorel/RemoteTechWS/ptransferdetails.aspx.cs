/*
 * Builds the item list of a pending bin-to-bin transfer and lets the user add parts to it, then
 * post or cancel the whole transfer. The source and destination bin IDs arrive as sbin and dbin on
 * the first GET and are kept in hidden values for postbacks. The pending transfer itself is loaded
 * from SBL_Inventory without an ID. A postback that carries a part number adds that part:
 * non-serialized items go straight into the transfer, and serialized ones redirect to
 * ptransferdetailedit.aspx for a serial number. LoadUI runs after every load, including after
 * errors, to check the user's warehouse and redraw the list.
 */
#region Includes

using DG.DB.Utils;
using prirorel.ServerBLObjects;
using System;
using System.Reflection;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ListControlFlags = WebControls.Controls.ListControlFlags;
using Environment = Globals.Environment;
using Localization = RT.Localization;

#endregion Includes

namespace prirorel.RemoteTechWS
{
    public partial class ptransferdetails : DGPDAPage
    {
        #region Localization

        private void LocalizeControls()
        {
            LocalizeControl(btnQuickAddPart, "ADD_ITEM");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnTransfer, "TRANSFER");
        }

        #endregion Localization

        #region Hidden Variable Readers / Writers

        /// <summary>
        /// Bin the items leave. Int32.Parse throws if the hidden value is missing or not numeric.
        /// </summary>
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

        /// <summary>
        /// Bin the items go to. It is set together with _iSrcBinID from the query string and passed
        /// on to every transfer page this one redirects to.
        /// </summary>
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

        /// <summary>
        /// Part number returned by the find-part page. It is read only on GET, so a postback never
        /// applies it again; it is null on POST or when the query has no fp.
        /// </summary>
        private string fp
        {
            get
            {
                if (Request.HttpMethod == "GET")
                    return (Request.QueryString["fp"]);

                return null;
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

            // Both bin IDs are registered here, before any of the properties above are read or
            // set.
            acquireHiddenValues(new string[] {"_iSrcBinID", "_iDestBinID"});

            try
            {
                if (!IsPostBack)
                {
                    // Both query values are required; a missing or bad one throws, and the outer
                    // catch shows the error.
                    _iSrcBinID = Int32.Parse(Request.QueryString["sbin"]);
                    _iDestBinID = Int32.Parse(Request.QueryString["dbin"]);

                    if (fp != null)
                    {
                        string FoundPart = fp;

                        // An empty value or "-1" is treated as no selection, so the part box stays
                        // empty.
                        if (FoundPart.Length > 0 && FoundPart != "-1")
                        {
                            txtPartNumber.Text = fp;
                        }
                    }
                }
                else if (txtPartNumber.Text.Length > 0)
                {
                    // Any non-empty part number on postback is treated as an add, whichever button
                    // caused the postback. This runs before click handlers, so a Transfer click
                    // with a part typed in tries to add that part first.
                    try
                    {
                        int tmpQuantity = Environment.Format.ParseInt(txtQuantity.Text);

                        AddPart(txtPartNumber.Text, tmpQuantity);
                    }
                    catch (Exception x)
                    {
                        // A failed parse or add is shown to the user, and the rest of the load
                        // still runs.
                        Environment.DisplayError(x);
                        // Clearing the box stops the same failing part from being tried again on
                        // the next postback.
                        txtPartNumber.Text = "";
                    }
                }

                // Runs on every request, postbacks included, so the list always reflects the
                // server's current pending transfer.
                LoadUI();
            }
            catch (Exception x)
            {
                Environment.DisplayError(x);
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
            // Make Sure That User Is Moving Items To/From His Warehouse

            BinInfo Source = SBL_Inventory.LoadBinInfo(_iSrcBinID);
            BinInfo Destination = SBL_Inventory.LoadBinInfo(_iDestBinID);

            int iWarehouse;
            int iBin;

            SBL_Inventory.GetTechBin(Environment.AgentID, out iWarehouse, out iBin);

            // The transfer goes ahead only when the user's own warehouse from GetTechBin is the
            // source or the destination. For example, with the user's warehouse 5, source 5 and
            // destination 9 passes; source 7 and destination 9 fails and the pending transfer is
            // removed.
            if ((Source.WarehouseID != iWarehouse) && (Destination.WarehouseID != iWarehouse))
            {
                SBL_Inventory.RemoveTransfer();

                // Sends the user back to pick a destination for the same source bin.
                Environment.Redirect("ptransferdestination.aspx?sbin=" + _iSrcBinID.ToString());
            }

            // Load Bin Information

            BinInfo srcBin = SBL_Inventory.LoadBinInfo(_iSrcBinID);
            BinInfo destBin = SBL_Inventory.LoadBinInfo(_iDestBinID);

            lblSource.Text = srcBin.Warehouse + " - " + srcBin.Bin;
            lblDestination.Text = destBin.Warehouse + " - " + destBin.Bin;

            // The quantity box resets to 1 on each render, so every add defaults to one unit.
            txtQuantity.Text = "1";

            // Retrieve Items That Are Currently In This Transfer & Put Them In The List Control

            TransferInfo ti = SBL_Inventory.LoadPendingTransferInfo();

            lstParts.Reset();
            // The flag turns the Item column into the link defined by URL and RowIdent below.
            lstParts.AddColumnInfo("Item", "ITEM", 100, ListControlFlags.FLAG_HYPERLINK_FIELD);
            lstParts.AddColumnInfo("Quantity", "QUANTITY_ABBREVIATION", 10);
            lstParts.AddColumnInfo("SerialNumber", "SERIAL", 100);
            lstParts.AddColumnInfo("Description", "DESCRIPTION", 150);
            lstParts.AddColumnInfo("Category", "CATEGORY", 80);
            lstParts.EmptyMessage = Localization.Strings.THERE_ARE_CURRENTLY_NO_ITEMS_ON_THIS_TRANSFER;
            // Each row's TransferSourceID fills {0} in URL, so an item link opens the edit page
            // for that transfer row.
            lstParts.RowIdent = "TransferSourceID";
            lstParts.URL = "ptransferdetailedit.aspx?id={0}";
            lstParts.CellPadding = 2;
            lstParts.CellSpacing = 0;
            // View state is off because the list is rebuilt from the server on every request.
            lstParts.EnableViewState = false;
            lstParts.GridLines = GridLines.Both;
            lstParts.Data = ti.Items;

            setControlFocus(txtPartNumber);
        }

        #endregion User Interface Rendering

        #region Services

        /// <summary>
        /// Looks up the item, checks with ValidateTransferItem that it can leave the source bin,
        /// and then either redirects for a serial number or adds the quantity directly. Every
        /// failure surfaces as an exception for Page_Load to display.
        /// </summary>
        private void AddPart(string sPartNumber, int iQuantity)
        {
            // Retrieve Part Information From Server

            ItemInfo ii;

            SBL_Inventory.ItemInfo(sPartNumber, out ii);

            // Make Sure Item Is Available For Transfer From Source

            if (SBL_Inventory.ValidateTransferItem(_iSrcBinID, ii.ItemID))
            {
                // Serialized parts need a serial number, so the quantity is ignored. The edit page
                // opens in add mode with the URL-encoded part as it and both bin IDs.
                if (ii.Serialized)
                {
                    Environment.Redirect("ptransferdetailedit.aspx?sbin=" + _iSrcBinID.ToString() +
                        "&dbin=" + _iDestBinID.ToString() + "&it=" + Server.UrlEncode(sPartNumber));
                }
                else
                {
                    // A zero or negative quantity is rejected before anything is added to the
                    // transfer.
                    if (iQuantity <= 0)
                    {
                        throw new ApplicationException(Localization.Strings.QUANTITY_MUST_BE_A_POSITIVE_VALUE);
                    }

                    // Add Part To Transfer Source

                    SBL_Inventory.AddTransferItem(sPartNumber, iQuantity, _iSrcBinID, _iDestBinID);

                    // The box is cleared after a successful add so that the next postback does not
                    // add the same part again.
                    txtPartNumber.Text = "";
                }
            }
            else
            {
                // The part number fills the placeholder in the localized message.
                throw new ApplicationException(string.Format(Localization.Strings.ITEM__IS_NOT_AVAILABLE_TO_TRANSFER, sPartNumber));
            }
        }

        #endregion Services

        #region ASP Event Handlers

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnFindPart_Click(object sender, EventArgs e)
        {
            // The s argument is this page's return URL with {0} left in place for the chosen part,
            // which comes back as fp. It is URL-encoded so that its own sbin and dbin survive
            // inside pfindpart's query string.
            Environment.Redirect("pfindpart.aspx?t=transfer&b=" + _iSrcBinID.ToString() + "&r=false" +
                "&s=" + Server.UrlEncode("ptransferdetails.aspx?sbin=" + _iSrcBinID.ToString() +
                "&dbin=" + _iDestBinID.ToString() + "&fp={0}"));
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Failures from RemoveTransfer are ignored so that Cancel always reaches the tools
            // page.
            try
            {
                SBL_Inventory.RemoveTransfer();
            }
            catch (Exception)
            {
            }

            Environment.Redirect("ptools.aspx");
        }

        // Description:  ASP.NET Pump Event Handler
        // Returns:      Nothing
        // Parameters:   sender, e

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnTransfer_Click(object sender, EventArgs e)
        {
            try
            {
                // The redirect happens only after PostTransfer returns; if it throws, the user
                // stays on this page and sees the error.
                SBL_Inventory.PostTransfer();

                Environment.Redirect("ptools.aspx");
            }
            catch (Exception x)
            {
                Environment.DisplayError(x);
            }
        }

        #endregion ASP Event Handlers
    }
}
