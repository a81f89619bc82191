namespace prirorel.RemoteTechWS
{
    public partial class ptools
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnPartsLookup;
        protected System.Web.UI.WebControls.Button btnCallSearch;
        protected System.Web.UI.WebControls.Button btnInventory;
        protected System.Web.UI.WebControls.Button btnFaxTest;
        protected System.Web.UI.WebControls.Button btnCreateCall;
        protected System.Web.UI.WebControls.Button btnRequestInfo;
        protected System.Web.UI.WebControls.Button btnChangeOrder;
        protected System.Web.UI.WebControls.Button btnTimeEntry;
        protected System.Web.UI.WebControls.Button btnAdmin;
        protected System.Web.UI.WebControls.Button btnChangePassword;
        protected System.Web.UI.WebControls.Button btnClearCache;
        protected System.Web.UI.WebControls.Button btnClose;
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
