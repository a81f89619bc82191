namespace prirorel.RemoteTechWS
{
	public partial class pnoteedit
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::System.Web.UI.WebControls.Label lblNoteType;
		protected global::System.Web.UI.WebControls.DropDownList ddlNoteType;
		protected global::System.Web.UI.WebControls.Label lblCreatorIDLabel;
		protected global::System.Web.UI.WebControls.Label lblCreatorID;
		protected global::System.Web.UI.WebControls.Label lblCreateDateLabel;
		protected global::System.Web.UI.WebControls.Label lblCreateDate;
		protected global::System.Web.UI.WebControls.Label lblUpdaterIDLabel;
		protected global::System.Web.UI.WebControls.Label lblUpdaterID;
		protected global::System.Web.UI.WebControls.Label lblLastUpdateLabel;
		protected global::System.Web.UI.WebControls.Label lblLastUpdate;
		protected global::System.Web.UI.WebControls.Label lblNote;
		protected global::System.Web.UI.WebControls.TextBox txtNote;
		protected global::System.Web.UI.WebControls.CheckBox chkDeleteNote;
		protected global::System.Web.UI.WebControls.Button btnCancel;
		protected global::System.Web.UI.WebControls.Button btnOK;
		protected global::WebControls.Controls.pTitlebar PTitlebar1;
	}
}
