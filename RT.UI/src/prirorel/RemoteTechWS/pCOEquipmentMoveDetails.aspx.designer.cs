namespace prirorel.RemoteTechWS
{
    public partial class pCOEquipmentMoveDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::WebControls.Controls.pListControl lstEqDetails;
        protected global::System.Web.UI.WebControls.Button btnAddEqDetail;
        protected global::System.Web.UI.WebControls.Button btnCompleted;
        protected global::WebControls.Controls.pTitlebar PTitlebar1;
    }
}
