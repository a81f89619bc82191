namespace prirorel.RemoteTechWS
{
    public partial class Licensing
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblCustomerNumberLabel;
        protected global::System.Web.UI.WebControls.TextBox txtCustomerNumber;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.WebControls.Label lblProductKeyLabel;
        protected global::System.Web.UI.WebControls.TextBox txtProductKey;
        protected global::System.Web.UI.WebControls.Label lblServerNameLabel;
        protected global::System.Web.UI.WebControls.Label lblServerName;
        protected global::System.Web.UI.WebControls.Button btnActivateServer;
        protected global::System.Web.UI.WebControls.Label lblProductVersionLabel;
        protected global::System.Web.UI.WebControls.Label lblProductVersion;
        protected global::System.Web.UI.WebControls.Label lblLastRefreshLabel;
        protected global::System.Web.UI.WebControls.Label lblLastRefresh;
        protected global::System.Web.UI.WebControls.Label lblUsersLabel;
        protected global::System.Web.UI.WebControls.Label lblUsers;
        protected global::System.Web.UI.WebControls.Label lblExpirationDateLabel;
        protected global::System.Web.UI.WebControls.Label lblExpirationDate;
        protected global::System.Web.UI.WebControls.Button btnRefreshLicenseKey;
        protected global::System.Web.UI.WebControls.Literal litFeatureData;
        protected WebControls.Controls.pTitlebar pTitlebar1;
    }
}
