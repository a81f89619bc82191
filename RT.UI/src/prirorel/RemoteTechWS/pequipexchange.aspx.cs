/*
 * Shows the move order equipment for the current call, and lets the user add equipment to it by
 * number or through a search page. DenyAccess closes the page unless the equipment swap option is
 * enabled. Every load asks the database for the call's move order warehouse. With none, the
 * warning is shown and all inputs are disabled. Otherwise the list is filled on the first request,
 * and each row links to pequipexchangedetail.aspx.
 */
using System;
using System.Web.UI.WebControls;
using DG.DB.Utils;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Environment = Globals.Environment;
using RT.Localization;
namespace prirorel.RemoteTechWS
{
    public partial class pequipexchange : DGPDAPage_Call
    {
        /// <summary>
        /// Access is allowed only when the option's "Enabled" value is exactly "1".
        /// </summary>
        protected override bool DenyAccess() => Globals.Configuration.GetOption(Globals.Constants.RTFeatures.AllowEquipmentSwap, "Enabled") != "1";
        /// <summary>
        /// Returns the fe query value only on a GET, so a postback does not put it back into the
        /// textbox.
        /// </summary>
        private string fe { get { if (Request.HttpMethod == "GET") return Request.QueryString["fe"]; else return null; } }

        private void LocalizeControls()
        {
            LocalizeControl(btnQuickAddEquipment, "ADD_EQUIPMENT");
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();
            // No hidden values are used on this page.
            acquireHiddenValues(null);

            try
            {
                PMenu1.Initialize(CallID, IsPrimaryTech, HasMeters, HasRequiredMeters, IsEditable, NonEditableReason, Request.QueryString);
                if (fe != null)
                {
                    string sEN = fe;
                    // An empty fe or the value "-1" leaves the textbox as it is.
                    if (sEN.Length > 0 && sEN != "-1")
                    {
                        txtEquipmentNumber.Text = fe;
                    }
                }

                DG.DB.Command cmd1 = new DG.DB.Command();
                // Stays Basic.IDNull when the procedure call returns false, which counts as no
                // warehouse.
                int iWarehouseID = Basic.IDNull;
                DG.DB.Results rs1 = null;
                try
                {
                    cmd1.SetProcedure("SC_GetMoveOrderWarehouseInfo");
                    cmd1.AddID("@CallID", CallID);
                    if (DG.DB.Connection.ExecuteCommandWithRs(cmd1, out rs1))
                    {
                        iWarehouseID = rs1.FieldValueID("WarehouseID");
                    }
                }
                finally
                {
                    // Runs even if FieldValueID throws, and it receives rs1 as null when the
                    // command never produced results.
                    DG.DB.Connection.CloseResults(rs1);
                }
                // Without a warehouse, all four input controls are disabled on every request,
                // postbacks included.
                if (iWarehouseID == Basic.IDNull)
                {
                    LocalizeControl(lblWarningMsg, "THE_WAREHOUSE_BIN_COMBINATION_REQUIRED_TO_USE");
                    btnQuickAddEquipment.Enabled = false;
                    txtEquipmentNumber.Enabled = false;
                    btnFindEquipment.Enabled = false;
                    lstEquipments.Enabled = false;
                }
                else
                {
                    lblWarningMsg.Text = "";
                    btnQuickAddEquipment.Enabled = true;
                    txtEquipmentNumber.Enabled = true;
                    btnFindEquipment.Enabled = true;
                    lstEquipments.Enabled = true;
                    // The list is filled only on the first request, even when a warehouse exists.
                    if (!IsPostBack)
                    {
                        LoadUI();
                    }
                }
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }

        }

        private void LoadUI()
        {
            SBL_Call sblcall = new SBL_Call();
            MoveOrder mo = new MoveOrder();
            mo.CallID = CallID;
            sblcall.LoadMoveOrderDetails(ref mo);

            // The call's own equipment number is suggested only when the move order has no details
            // yet and the textbox is blank, for example when no fe value was supplied.
            if ((mo.Details.Count == 0) && string.IsNullOrWhiteSpace(txtEquipmentNumber.Text) && !string.IsNullOrWhiteSpace(Call.EquipmentNumber))
                txtEquipmentNumber.Text = Call.EquipmentNumber;

            lstEquipments.Reset();
            lstEquipments.AddColumnInfo("EquipmentNumber", "EQUIPMENT", 100, WebControls.Controls.ListControlFlags.FLAG_HYPERLINK_FIELD);
            lstEquipments.AddColumnInfo("SerialNumber", "SERIAL", 100);
            lstEquipments.AddColumnInfo("Make", "MAKE", 100);
            lstEquipments.AddColumnInfo("Model", "MODEL", 100);
            lstEquipments.AddColumnInfo("LinkedEquipNumber", "LINKED_EQUIPMENT", 150);
            lstEquipments.EmptyMessage = Strings.THERE_ARE_CURRENTLY_NO_DETAILS_ON_THIS_MOVE_ORDER;
            lstEquipments.RowIdent = "CallMaterialBinID";
            // The {0} placeholder is left for the list, whose RowIdent is CallMaterialBinID; the
            // CallID is appended to the URL so the detail page gets the call.
            lstEquipments.URL = "pequipexchangedetail.aspx?id={0}" + "&CallID=" + CallID;
            lstEquipments.CellPadding = 2;
            lstEquipments.CellSpacing = 0;
            lstEquipments.EnableViewState = false;
            lstEquipments.GridLines = GridLines.Both;
            lstEquipments.Data = mo.Details;

            // Read-only calls hide the add and search controls; editable calls put focus on the
            // equipment textbox.
            if (!IsEditable)
            {
                btnQuickAddEquipment.Visible = false;
                txtEquipmentNumber.Visible = false;
                btnFindEquipment.Visible = false;
            }
            else
            {
                setControlFocus(this.txtEquipmentNumber);
            }
        }

        /// <summary>
        /// Adds the equipment number to this call's move order, passing "" for the two further
        /// arguments, and opens the new detail by the ID it returns.
        /// </summary>
        private void AddEquip(string sEquipmentNumber)
        {
            try
            {
                SBL_Call sblcall = new SBL_Call();
                int iMoveOrderDetailID = sblcall.AddMoveOrderDetail(CallID, sEquipmentNumber, "", "");
                Environment.Redirect("pequipexchangedetail.aspx?id=" + iMoveOrderDetailID + "&CallID=" + CallID);
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnQuickAddEquipment_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty textbox does nothing; text made only of spaces is still passed on.
                if (txtEquipmentNumber.Text != "")
                {
                    AddEquip(txtEquipmentNumber.Text);
                }
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnFindEquipment_Click(object sender, EventArgs e)
        {
            try
            {
                // The return URL is encoded as a whole, and it carries a literal {fe} token that
                // Page_Load reads as fe on the GET back.
                Environment.Redirect("pfindequip.aspx?t=cust&all=false&xe=true&r=false&CallID=" + CallID + "&s=" + Server.UrlEncode("pequipexchange.aspx?fe={fe}&CallID=" + CallID));
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }

    }
}
