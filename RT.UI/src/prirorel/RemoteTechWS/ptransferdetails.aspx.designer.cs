namespace prirorel.RemoteTechWS
{
    public partial class ptransferdetails
    {
        protected global::System.Web.UI.WebControls.Label lblSource;
        protected global::System.Web.UI.WebControls.Label lblDestination;
        protected global::System.Web.UI.WebControls.TextBox txtPartNumber;
        protected global::System.Web.UI.WebControls.TextBox txtQuantity;
        protected global::System.Web.UI.WebControls.Button btnQuickAddPart;
        protected global::WebControls.Controls.pListControl lstParts;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnTransfer;
    }
}
