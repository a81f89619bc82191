/*
 * Lists the current user's inventory transfer orders, outgoing and incoming, and handles cancel
 * and post actions that arrive as GET links back to this page. On the first request, "a=c" cancels
 * and "a=p" posts the transfer order given by TOID. LoadUI then runs whatever the outcome, so the
 * lists show the result. Both lists turn view state off, so they are rebuilt on every request.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DG.DB.Utils;
using Globals;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using WebControls.Controls;
using RT.Localization;

namespace prirorel.RemoteTechWS
{
    public partial class pswapinfo : DGPDAPage
    {
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            this.acquireHiddenValues(null);
            try
            {
                if (!this.IsPostBack) 
                {
                    // Any other value of "a", or none, performs no action. A missing or
                    // non-numeric TOID throws in int.Parse, and the catch shows that error.
                    string a = this.Request.QueryString["a"];
                    if (a == "c")
                    { // cancel
                        int iTOID = int.Parse(this.Request.QueryString["TOID"]);
                        new SBL_Inventory().CancelTransferOrder(iTOID);
                    }
                    else if (a == "p")
                    { // post
                        int iTOID = int.Parse(this.Request.QueryString["TOID"]);
                        new SBL_Inventory().PostTransferOrder(iTOID);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
            // LoadUI is outside the try, so the lists still render after a failed cancel or post.
            this.LoadUI();
        }
        private void LoadUI()
        {
            SBL_Inventory blinv = new SBL_Inventory();
            DataTable dt = null;

            DataSet dsTransfersOut;
            blinv.LoadTransfersOut(out dsTransfersOut);
            dt = dsTransfersOut.Tables[0];

            // Reset clears earlier column setup before the columns are added again on this
            // request.
            this.lstTransfersOut.Reset();
            // Each column maps a data field to a header key and a width. Quantity is formatted as
            // a decimal.
            this.lstTransfersOut.AddColumnInfo("Quantity", "QUANTITY", 30, ListControlFlags.FLAG_DECIMAL_FORMAT, -1);
            this.lstTransfersOut.AddColumnInfo("Item", "ITEM", 85);
            this.lstTransfersOut.AddColumnInfo("SerialNumber", "SERIAL", 85);
            this.lstTransfersOut.AddColumnInfo("Description", "DESCRIPTION", 200);
            this.lstTransfersOut.AddColumnInfo("Category", "CATEGORY", 80);
            this.lstTransfersOut.AddColumnInfo("SourceWarehouse", "SRC_WAREHOUSE", 100);
            this.lstTransfersOut.AddColumnInfo("DestWarehouse", "DEST_WAREHOUSE", 100);
            this.lstTransfersOut.AddColumnInfo("PrefFullName", "TECHNICIAN", 100);
            this.lstTransfersOut.AddColumnInfo("WorkPhone", "PHONE", 150);
            // These two columns are links whose {0} slot takes the row's TOID. Edit opens
            // pswap2.aspx, and Cancel calls this page with a=c.
            this.lstTransfersOut.AddColumnInfo("<a href='pswap2.aspx?a=e&TOID={0}' style='pLink'>" + Strings.EDIT + "</a>", "EDIT", 20, ListControlFlags.FLAG_ALIGN_CENTER | ListControlFlags.FLAG_SOURCEISHREF | ListControlFlags.FLAG_HYPERLINK_FIELD);
            this.lstTransfersOut.AddColumnInfo("<a href='pswapinfo.aspx?a=c&TOID={0}' style='pLink'>" + Strings.CANCEL + "</a>", "CANCEL", 20, ListControlFlags.FLAG_ALIGN_CENTER | ListControlFlags.FLAG_SOURCEISHREF | ListControlFlags.FLAG_HYPERLINK_FIELD);

            // Unless ShowItemCategory is "1", the Category text is replaced by the localized
            // resource keyed by the raw category value. A key with no resource gives a null
            // string.
            if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") != "1")
            {
                this.lstTransfersOut.AddDynamicColumn("Category", delegate(DataRow x)
                {
                    return new pListControl.ColumnInfo
                    {
                        Text = Strings.ResourceManager.GetString(x["Category"].ToString())
                    };
                });
            }
            this.lstTransfersOut.EmptyMessage = Strings.NO_TRANSFERS;
            this.lstTransfersOut.RowIdent = "TOID";
            this.lstTransfersOut.HyperlinkText = Strings.TRANSFER;
            this.lstTransfersOut.HyperlinkHeader = Strings.TRANSFER;
            this.lstTransfersOut.HyperlinkWidth = 30;
            // Each outgoing row's main link posts that transfer through this page's a=p action.
            this.lstTransfersOut.URL = "pswapinfo.aspx?a=p&TOID={0}";            
            this.lstTransfersOut.CellPadding = 2;
            this.lstTransfersOut.CellSpacing = 0;
            this.lstTransfersOut.EnableViewState = false;
            this.lstTransfersOut.GridLines = GridLines.Both;
            this.lstTransfersOut.Data = dt;

            DataSet dsTransfersIn;
            blinv.LoadTransfersIn(out dsTransfersIn, 48);
            dt = dsTransfersIn.Tables[0];
            // Incoming transfers add a Status column. Their row link cancels rather than posts.
            this.lstTransfersIn.Reset();
            this.lstTransfersIn.AddColumnInfo("Status", "STATUS", 30);
            this.lstTransfersIn.AddColumnInfo("Quantity", "QUANTITY", 30, ListControlFlags.FLAG_DECIMAL_FORMAT, -1);
            this.lstTransfersIn.AddColumnInfo("Item", "ITEM", 85);
            this.lstTransfersIn.AddColumnInfo("SerialNumber", "SERIAL", 85);
            this.lstTransfersIn.AddColumnInfo("Description", "DESCRIPTION", 200);
            this.lstTransfersIn.AddColumnInfo("Category", "CATEGORY", 80);
            this.lstTransfersIn.AddColumnInfo("SourceWarehouse", "SRC_WAREHOUSE", 100);
            this.lstTransfersIn.AddColumnInfo("DestWarehouse", "DEST_WAREHOUSE", 100);
            this.lstTransfersIn.AddColumnInfo("PrefFullName", "TECHNICIAN", 100);
            this.lstTransfersIn.AddColumnInfo("WorkPhone", "PHONE", 150);
            // Status is always shown localized, looked up by its raw value.
            this.lstTransfersIn.AddDynamicColumn("Status", delegate(DataRow x)
            {
                return new pListControl.ColumnInfo
                {
                    Text = Strings.ResourceManager.GetString(x["Status"].ToString())
                };
            });
            if (Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ExtendedInventorySupport, "ShowItemCategory") != "1")
            {
                this.lstTransfersIn.AddDynamicColumn("Category", delegate(DataRow x)
                {
                    return new pListControl.ColumnInfo
                    {
                        Text = Strings.ResourceManager.GetString(x["Category"].ToString())
                    };
                });
            }
            this.lstTransfersIn.EmptyMessage = Strings.NO_TRANSFERS;
            this.lstTransfersIn.RowIdent = "TOID";
            this.lstTransfersIn.HyperlinkText = Strings.CANCEL;
            this.lstTransfersIn.HyperlinkHeader = Strings.CANCEL;
            this.lstTransfersIn.HyperlinkWidth = 30;
            this.lstTransfersIn.URL = "pswapinfo.aspx?a=c&TOID={0}";
            // The Cancel link on incoming rows is tied to a check that the row's Status equals
            // "OPEN".
            this.lstTransfersIn.HyperlinkSuppressionConditionalRowIdent = "Status";
            this.lstTransfersIn.HyperlinkSuppressionConditionalCheckType = pListControl.ConditionalCheckType.Equal;
            this.lstTransfersIn.HyperlinkSuppressionConditionalCheckString = "OPEN";
            this.lstTransfersIn.CellPadding = 2;
            this.lstTransfersIn.CellSpacing = 0;
            this.lstTransfersIn.EnableViewState = false;
            this.lstTransfersIn.GridLines = GridLines.Both;
            this.lstTransfersIn.Data = dt;
        }
    }
}
