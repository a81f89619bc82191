namespace prirorel.RemoteTechWS
{
	public partial class pinvoicerequestinfo
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::System.Web.UI.WebControls.HyperLink lnkBack;
		protected global::RemoteTech.WebControls.Controls.pListControl lstPending;
		protected global::RemoteTech.WebControls.Controls.pListControl lstFailed;
		protected global::RemoteTech.WebControls.Controls.pListControl lstSuccessful;
		protected global::RemoteTech.WebControls.Controls.pTitlebar PTitlebar1;
	}
}
