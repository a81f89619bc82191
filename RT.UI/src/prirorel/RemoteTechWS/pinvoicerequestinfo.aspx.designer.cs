namespace prirorel.RemoteTechWS
{
	public partial class pinvoicerequestinfo
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::System.Web.UI.WebControls.HyperLink lnkBack;
		protected global::WebControls.Controls.pListControl lstPending;
		protected global::WebControls.Controls.pListControl lstFailed;
		protected global::WebControls.Controls.pListControl lstSuccessful;
		protected global::WebControls.Controls.pTitlebar PTitlebar1;
	}
}
