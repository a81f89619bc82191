namespace prirorel.RemoteTechWS
{
    public partial class pfaxtest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txtFaxNumber;
        protected global::System.Web.UI.WebControls.Label lblFaxType;
        protected global::System.Web.UI.WebControls.DropDownList ddlFaxTypes;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::WebControls.Controls.pTitlebar PTitlebar1;
    }
}
