namespace prirorel.RemoteTechWS
{
    public partial class pshowgaps
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblMessage1;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::System.Web.UI.WebControls.Label lblDateValue;
        protected global::System.Web.UI.WebControls.Label lblGapStart;
        protected global::WebControls.Controls.ThreePartTimePicker tpStart;
        protected global::System.Web.UI.WebControls.Label lblGapEnd;
        protected global::WebControls.Controls.ThreePartTimePicker tpEnd;
        protected global::System.Web.UI.WebControls.Label lblActivityCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlActivityCode;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::WebControls.Controls.pTitlebar PTitlebar1;
    }
}
