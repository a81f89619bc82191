namespace prirorel.RemoteTechWS
{
	public partial class pinvoicerequest
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm frmInvoiceRequest;
		protected global::System.Web.UI.WebControls.RadioButton radNone;
		protected global::System.Web.UI.WebControls.RadioButton radEmail;
		protected global::System.Web.UI.WebControls.TextBox txtEmail;
		protected global::System.Web.UI.WebControls.RadioButton radFax;
		protected global::System.Web.UI.WebControls.TextBox txtFax;
		protected global::System.Web.UI.WebControls.Button btnOK;
		protected global::WebControls.Controls.pTitlebar PTitlebar1;
	}
}
