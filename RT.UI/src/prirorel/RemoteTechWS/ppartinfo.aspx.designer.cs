namespace prirorel.RemoteTechWS
{
    public partial class ppartinfo
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lblItem;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.Label lblCategoryLabel;
        protected System.Web.UI.WebControls.Label lblCategory;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label lblAvailable;
        protected System.Web.UI.WebControls.Label lblPriceLabel;
        protected System.Web.UI.WebControls.Label lblPrice;
        protected WebControls.Controls.pListControl lstLocations;
        protected System.Web.UI.WebControls.Button btnOK;
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
