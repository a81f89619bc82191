namespace prirorel.RemoteTechWS
{
    public partial class pCOEquipmentMoveDetailEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtEquipmentNumber;
        protected global::System.Web.UI.WebControls.Button btnEquipmentLookup;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lblItem;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblSerialNumber;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblSourceLocation;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label lblSourceLocationRemarks;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox txtDestinationLocation;
        protected global::System.Web.UI.WebControls.Button btnDestLocationLookup;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.TextBox txtDestinationLocationRemarks;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.DropDownList ddlLinkedEquipmentNumber;
        protected global::System.Web.UI.WebControls.CheckBox chkDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
