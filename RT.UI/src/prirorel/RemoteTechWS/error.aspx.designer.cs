namespace prirorel.RemoteTechWS
{
    public partial class error
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::WebControls.Controls.pTitlebar PTitlebar1;
    }
}
