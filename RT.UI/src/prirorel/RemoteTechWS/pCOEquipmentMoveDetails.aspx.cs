/*
 * Lists the equipment move details of one change order and links each row to
 * pCOEquipmentMoveDetailEdit.aspx. The customer and change order IDs are read from the query
 * string on the first request only. They are then carried across postbacks as page hidden values,
 * and both buttons and the row links read them back. LoadUI runs on every request, whether or not
 * the load succeeded, so the grid is rebuilt each time.
 */
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Environment = Globals.Environment;
using RT.Localization;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
namespace prirorel.RemoteTechWS
{
    public partial class pCOEquipmentMoveDetails : DGPDAPage
    {
        private void LocalizeControls()
        {
            LocalizeControl(btnAddEqDetail, "ADD_DETAIL");
            LocalizeControl(btnCompleted, "COMPLETE");
        }

        #region HiddenValues

        /// <summary>
        /// Kept in a page hidden value under its own name, so it survives postbacks; the getter
        /// turns a missing or empty value into a number through Convert.ToInt32.
        /// </summary>
        private int _iCustomerID
        {
            set { setPageHiddenValue("_iCustomerID", value.ToString()); }
            get { return Convert.ToInt32(getPageHiddenValue("_iCustomerID")); }
        }

        private int _iChangeOrderID
        {
            set { setPageHiddenValue("_iChangeOrderID", value.ToString()); }
            get { return Convert.ToInt32(getPageHiddenValue("_iChangeOrderID")); }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                LocalizeControls();
                // The names listed here match the keys used by the two properties above, and the
                // call comes before either property is read or set in this request.
                acquireHiddenValues(new string[] { "_iCustomerID", "_iChangeOrderID" });

                // Postbacks skip this and keep the IDs from the hidden values; a missing CustID or
                // COID is a null string, which Convert.ToInt32 turns into 0.
                if (!IsPostBack)
                {
                    _iCustomerID = Convert.ToInt32(this.Request.QueryString["CustID"]);
                    _iChangeOrderID = Convert.ToInt32(this.Request.QueryString["COID"]);
                }

                // The list's view state is switched off further down, so the grid is filled again
                // on every request, postbacks included.
                LoadUI();
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
                // The catch calls LoadUI again so the list is still drawn after an error has been
                // shown.
                LoadUI();
            }
        }

        private void LoadUI()
        {
            List<COEquipmentMoveDetail> equipmentDetailList = new List<COEquipmentMoveDetail>();
            SBL_Utils.LoadChangeOrderEquipmentMoveDetails(_iChangeOrderID, equipmentDetailList);
            lstEqDetails.Reset();
            lstEqDetails.AddColumnInfo("EquipmentNumber", Strings.EQUIPMENT, 100, WebControls.Controls.ListControlFlags.FLAG_HYPERLINK_FIELD);
            lstEqDetails.AddColumnInfo("SrcLocationNumber", Strings.SOURCE, 100);
            lstEqDetails.AddColumnInfo("DestLocationNumber", Strings.DESTINATION, 100);
            lstEqDetails.AddColumnInfo("LinkedEquipmentNumber", Strings.LINKED_EQUIPMENT, 100);
            lstEqDetails.EmptyMessage = Strings.THERE_ARE_CURRENTLY_NO_EQUIPMENT_DETAILS_ON_THIS_CHANGE_ORDER;
            lstEqDetails.RowIdent = "EquipmentMoveDetailID";
            // The {0} placeholder is left for the list, whose RowIdent is EquipmentMoveDetailID;
            // with CustID 12 and COID 34 this gives
            // "pCOEquipmentMoveDetailEdit.aspx?id={0}&CustID=12&COID=34".
            lstEqDetails.URL = "pCOEquipmentMoveDetailEdit.aspx?id={0}" + "&CustID=" + _iCustomerID + "&COID=" + _iChangeOrderID;
            lstEqDetails.CellPadding = 2;
            lstEqDetails.CellSpacing = 0;
            lstEqDetails.EnableViewState = false;
            lstEqDetails.GridLines = GridLines.Both;
            lstEqDetails.Data = equipmentDetailList;
        }

        /// <summary>
        /// Only shows the creation message and passes "ptools.aspx" with it; nothing is saved here,
        /// because each detail is saved on the edit page.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCompleted_Click(object sender, EventArgs e)
        {
            Environment.MsgBox(Strings.CHANGE_ORDER_CREATED, "ptools.aspx");
        }

        /// <summary>
        /// Opens the same edit page as the row links, but with id=0 where a row link would pass an
        /// EquipmentMoveDetailID.
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnAddEqDetail_Click(object sender, EventArgs e)
        {
            Environment.Redirect("pCOEquipmentMoveDetailEdit.aspx?id=0" + "&CustID=" + _iCustomerID + "&COID=" + _iChangeOrderID);
        }

    }
}
