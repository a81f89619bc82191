namespace prirorel.RemoteTechWS
{
    public partial class pinventorymenu
    {
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnContinue;
    }
}
