namespace prirorel.RemoteTechWS
{
    public partial class pcreatepayperiod
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblPayPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayPeriod;
        protected global::System.Web.UI.WebControls.Label lblNoneAvailable;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::WebControls.Controls.pTitlebar PTitlebar1;
    }
}
