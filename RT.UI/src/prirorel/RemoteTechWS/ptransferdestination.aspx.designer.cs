namespace prirorel.RemoteTechWS
{
    public partial class ptransferdestination
    {
        protected global::System.Web.UI.WebControls.Label lblSourceWarehouse;
        protected global::System.Web.UI.WebControls.Label lblSourceWarehouseValue;
        protected global::System.Web.UI.WebControls.Label lblSourceBin;
        protected global::System.Web.UI.WebControls.Label lblSourceBinValue;
        protected global::System.Web.UI.WebControls.Label lblDestinationWarehouse;
        protected global::System.Web.UI.WebControls.TextBox txtDestinationWarehouse;
        protected global::System.Web.UI.WebControls.Label lblDestinationBin;
        protected global::System.Web.UI.WebControls.TextBox txtDestinationBin;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnContinue;
    }
}
