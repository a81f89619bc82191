namespace prirorel.RemoteTechWS
{
    public partial class ptransfersource
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblSourceWarehouse;
        protected System.Web.UI.WebControls.TextBox txtSourceWarehouse;
        protected System.Web.UI.WebControls.Label lblSourceBin;
        protected System.Web.UI.WebControls.TextBox txtSourceBin;
        protected System.Web.UI.WebControls.Button btnFindSourceBin;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnContinue;
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
