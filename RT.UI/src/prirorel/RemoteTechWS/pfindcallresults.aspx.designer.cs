namespace prirorel.RemoteTechWS
{
    public partial class pfindcallresults
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnPrev1;
        protected System.Web.UI.WebControls.Button btnNext1;
        protected WebControls.Controls.pListControl lstCalls;
        protected System.Web.UI.WebControls.Button btnPrev2;
        protected System.Web.UI.WebControls.Button btnNext2;
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
