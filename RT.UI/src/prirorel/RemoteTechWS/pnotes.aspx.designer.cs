namespace prirorel.RemoteTechWS
{
	public partial class pnotes
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::WebControls.Controls.pMenu PMenu1;

		protected global::System.Web.UI.WebControls.Panel pnlCallNotes;
		protected global::System.Web.UI.WebControls.Label lblCallNotes;
		protected global::System.Web.UI.WebControls.Label lblCallPrimaryNote;
		protected global::System.Web.UI.WebControls.TextBox txtCallPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblCallNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkCallNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblCallNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkCallNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnCallNoteAdd;
		protected global::WebControls.Controls.pListControl lstCallNotes;

		protected global::System.Web.UI.WebControls.Panel pnlWorkOrderNotes;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::System.Web.UI.WebControls.TextBox txtWorkOrderRemarks;
		protected global::System.Web.UI.WebControls.Label lblWorkOrderPrimaryNote;
		protected global::System.Web.UI.WebControls.TextBox txtWorkOrderPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblWorkOrderNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkWorkOrderNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblWorkOrderNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkWorkOrderNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnWorkOrderNoteAdd;
		protected global::WebControls.Controls.pListControl lstWorkOrderNotes;

		protected global::System.Web.UI.WebControls.Panel pnlEquipmentNotes;
		protected global::System.Web.UI.WebControls.Label Label3;
		protected global::System.Web.UI.WebControls.Label Label4;
		protected global::System.Web.UI.WebControls.TextBox txtEquipmentPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblEquipmentNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkEquipmentNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblEquipmentNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkEquipmentNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnEquipmentNoteAdd;
		protected global::WebControls.Controls.pListControl lstEquipmentNotes;

		protected global::System.Web.UI.WebControls.Panel pnlModelNotes;
		protected global::System.Web.UI.WebControls.Label Label13;
		protected global::System.Web.UI.WebControls.Label Label14;
		protected global::System.Web.UI.WebControls.TextBox txtModelPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblModelNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkModelNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblModelNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkModelNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnModelNoteAdd;
		protected global::WebControls.Controls.pListControl lstModelNotes;

		protected global::System.Web.UI.WebControls.Panel pnlMakeNotes;
		protected global::System.Web.UI.WebControls.Label Label15;
		protected global::System.Web.UI.WebControls.Label Label16;
		protected global::System.Web.UI.WebControls.TextBox txtMakePrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblMakeNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkMakeNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblMakeNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkMakeNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnMakeNoteAdd;
		protected global::WebControls.Controls.pListControl lstMakeNotes;

		protected global::System.Web.UI.WebControls.Panel pnlCustomerNotes;
		protected global::System.Web.UI.WebControls.Label Label5;
		protected global::System.Web.UI.WebControls.Label Label6;
		protected global::System.Web.UI.WebControls.TextBox txtCustomerPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblCustomerNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkCustomerNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblCustomerNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkCustomerNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnCustomerNoteAdd;
		protected global::WebControls.Controls.pListControl lstCustomerNotes;

		protected global::System.Web.UI.WebControls.Panel pnlCallerContactNotes;
		protected global::System.Web.UI.WebControls.Label Label7;
		protected global::System.Web.UI.WebControls.Label Label8;
		protected global::System.Web.UI.WebControls.TextBox txtCallerContactPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblCallerContactNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkCallerContactNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblCallerContactNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkCallerContactNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnCallerContactNoteAdd;
		protected global::WebControls.Controls.pListControl lstCallerContactNotes;

		protected global::System.Web.UI.WebControls.Panel pnlContractNotes;
		protected global::System.Web.UI.WebControls.Label Label9;
		protected global::System.Web.UI.WebControls.Label Label10;
		protected global::System.Web.UI.WebControls.TextBox txtContractPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblContractNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkContractNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblContractNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkContractNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnContractNoteAdd;
		protected global::WebControls.Controls.pListControl lstContractNotes;

		protected global::System.Web.UI.WebControls.Panel pnlTechnicianNotes;
		protected global::System.Web.UI.WebControls.Label Label11;
		protected global::System.Web.UI.WebControls.Label Label12;
		protected global::System.Web.UI.WebControls.TextBox txtTechnicianPrimaryNote;
		protected global::System.Web.UI.WebControls.Label lblTechnicianNoteCount;
		protected global::System.Web.UI.WebControls.HyperLink lnkTechnicianNoteShowTop;
		protected global::System.Web.UI.WebControls.Label lblTechnicianNoteLinkDivider;
		protected global::System.Web.UI.WebControls.HyperLink lnkTechnicianNoteShowAll;
		protected global::System.Web.UI.WebControls.Button btnTechnicianNoteAdd;
		protected global::WebControls.Controls.pListControl lstTechnicianNotes;

		protected global::WebControls.Controls.pTitlebar PTitlebar1;
	}
}
