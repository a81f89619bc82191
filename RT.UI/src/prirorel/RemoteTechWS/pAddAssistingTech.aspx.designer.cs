namespace prirorel.RemoteTechWS
{
    public partial class paddassistingtech
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.DataList lstTechnicians;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnAction;
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
