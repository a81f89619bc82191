namespace prirorel.RemoteTechWS
{
    public partial class pswapinfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HyperLink lnkBack;
        protected global::WebControls.Controls.pListControl lstTransfersOut;
        protected global::WebControls.Controls.pListControl lstTransfersIn;
        protected global::WebControls.Controls.pTitlebar PTitlebar1;
    }
}
