namespace prirorel.RemoteTechWS
{
	public partial class pnotecategory
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::System.Web.UI.WebControls.Label lblNoteTypeLabel;
		protected global::System.Web.UI.WebControls.Button btnNoteAdd;
		protected global::System.Web.UI.WebControls.Label lblNoteCount;
		protected global::WebControls.Controls.pListControl lstNotes;
		protected global::System.Web.UI.WebControls.Button btnOK;
		protected global::WebControls.Controls.pTitlebar PTitlebar1;
	}
}
