namespace prirorel.RemoteTechWS
{
    public partial class pequipexchange
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::WebControls.Controls.pMenu PMenu1;
        protected global::System.Web.UI.WebControls.Button btnQuickAddEquipment;
        protected global::System.Web.UI.WebControls.TextBox txtEquipmentNumber;
        protected global::System.Web.UI.WebControls.Button btnFindEquipment;
        protected global::WebControls.Controls.pListControl lstEquipments;
        protected global::System.Web.UI.WebControls.Label lblWarningMsg;
        protected global::WebControls.Controls.pTitlebar PTitlebar1;
    }
}
