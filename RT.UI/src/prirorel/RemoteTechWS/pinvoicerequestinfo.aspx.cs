/*
 * Shows the current agent's invoice requests in three read-only lists: pending, failed and
 * successful. Every request, postbacks included, runs LoadUI. LoadUI fetches one DataSet for
 * Globals.Environment.AgentID and binds its tables by position. The three lists have the same
 * columns and links and differ only in their empty-list message. Their call number links into the
 * call details view and carries s=pinvoicerequestinfo.aspx so the target can return here.
 */
using System;

using prirorel.ServerBLObjects;

namespace prirorel.RemoteTechWS
{
 
	///<summary>
	///Page_Access_UI_Control
	///</summary>
	public partial class pinvoicerequestinfo : DGPDAPage
	{
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
		{
			// No names are passed, so this page registers no hidden values of its own.
			acquireHiddenValues(null);
			LoadUI();
		}

		private void LoadUI()
		{
			System.Data.DataSet dataSet;
			// One call returns all three request states as separate tables. Their order decides
			// which list each table fills below.
			SBL_Utils.getTechInvoiceRequests(Globals.Environment.AgentID, out dataSet);

			lstPending.Reset();
			// The URL template has a {0} placeholder, and RowIdent names the CallID column. The
			// hyperlink flag on this column makes each call number link to that call's details.
			lstPending.AddColumnInfo("CallNumber", "CALL_NUMBER", 100, WebControls.Controls.ListControlFlags.FLAG_HYPERLINK_FIELD);
			lstPending.AddColumnInfo("EquipmentNumber", "EQUIPMENT_NUMBER", 100);
			lstPending.AddColumnInfo("CustomerName", "CUSTOMER", 200);
			lstPending.AddColumnInfo("RequestMethod", "METHOD", 75);
			lstPending.AddColumnInfo("InvoiceTo", "SEND_TO", 150);
			lstPending.EmptyMessage = "NO_PENDING_INVOICE_REQUESTS";
			lstPending.URL = "../calldetails/#/{0}&s=pinvoicerequestinfo.aspx";
			lstPending.RowIdent = "CallID";
			lstPending.CellPadding = 2;
			lstPending.CellSpacing = 0;
			lstPending.GridLines = System.Web.UI.WebControls.GridLines.Both;

			lstFailed.Reset();
			lstFailed.AddColumnInfo("CallNumber", "CALL_NUMBER", 100, WebControls.Controls.ListControlFlags.FLAG_HYPERLINK_FIELD);
			lstFailed.AddColumnInfo("EquipmentNumber", "EQUIPMENT_NUMBER", 100);
			lstFailed.AddColumnInfo("CustomerName", "CUSTOMER", 200);
			lstFailed.AddColumnInfo("RequestMethod", "METHOD", 75);
			lstFailed.AddColumnInfo("InvoiceTo", "SEND_TO", 150);
			lstFailed.EmptyMessage = "NO_FAILED_INVOICE_REQUESTS";
			lstFailed.URL = "../calldetails/#/{0}&s=pinvoicerequestinfo.aspx";
			lstFailed.RowIdent = "CallID";
			lstFailed.CellPadding = 2;
			lstFailed.CellSpacing = 0;
			lstFailed.GridLines = System.Web.UI.WebControls.GridLines.Both;

			lstSuccessful.Reset();
			lstSuccessful.AddColumnInfo("CallNumber", "CALL_NUMBER", 100, WebControls.Controls.ListControlFlags.FLAG_HYPERLINK_FIELD);
			lstSuccessful.AddColumnInfo("EquipmentNumber", "EQUIPMENT_NUMBER", 100);
			lstSuccessful.AddColumnInfo("CustomerName", "CUSTOMER", 200);
			lstSuccessful.AddColumnInfo("RequestMethod", "METHOD", 75);
			lstSuccessful.AddColumnInfo("InvoiceTo", "SEND_TO", 150);
			lstSuccessful.EmptyMessage = "NO_SUCCESSFUL_INVOICE_REQUESTS";
			lstSuccessful.URL = "../calldetails/#/{0}&s=pinvoicerequestinfo.aspx";
			lstSuccessful.RowIdent = "CallID";
			lstSuccessful.CellPadding = 2;
			lstSuccessful.CellSpacing = 0;
			lstSuccessful.GridLines = System.Web.UI.WebControls.GridLines.Both;

            // Data is assigned only after all columns are set up. The tables must arrive as
            // pending, failed, successful. If the DataSet has fewer than three tables, these
            // indexers throw, and Page_Load does not catch that.
            lstPending.Data = dataSet.Tables[0];
            lstFailed.Data = dataSet.Tables[1];
            lstSuccessful.Data = dataSet.Tables[2];
        }
    }
}
