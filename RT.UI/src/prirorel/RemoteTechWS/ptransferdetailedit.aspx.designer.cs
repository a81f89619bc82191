namespace prirorel.RemoteTechWS
{
    public partial class ptransferdetailedit
    {
        protected global::System.Web.UI.WebControls.Label lblItemLabel;
        protected global::System.Web.UI.WebControls.Label lblItem;
        protected global::System.Web.UI.WebControls.Label lblDescriptionLabel;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.Label lblCategoryLabel;
        protected global::System.Web.UI.WebControls.Label lblCategory;
        protected global::System.Web.UI.WebControls.Label lblQuantityLabel;
        protected global::System.Web.UI.WebControls.TextBox txtQuantity;
        protected global::System.Web.UI.WebControls.Label lblSerialNumberLabel;
        protected global::System.Web.UI.WebControls.TextBox txtSerialNumber;
        protected global::System.Web.UI.WebControls.Button btnFindSerialNumber;
        protected global::System.Web.UI.WebControls.CheckBox chkDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
