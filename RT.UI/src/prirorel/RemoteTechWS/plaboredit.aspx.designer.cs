namespace prirorel.RemoteTechWS {
    
    
    public partial class plaboredit {
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        
        protected System.Web.UI.WebControls.Label lblTechnicianNameLabel;
        
        protected System.Web.UI.WebControls.Label lblTechnicianName;
        
        protected System.Web.UI.WebControls.Label Label2;
        
        protected System.Web.UI.WebControls.DropDownList ddlActivityCode;
        
        protected System.Web.UI.WebControls.Button btnDispatch;
        
        protected System.Web.UI.WebControls.TextBox txtDispatch;
        
        protected System.Web.UI.WebControls.Button btnArrival;
        
        protected System.Web.UI.WebControls.TextBox txtArrival;
        
        protected System.Web.UI.WebControls.Button btnDeparture;
        
        protected System.Web.UI.WebControls.TextBox txtDeparture;
        
        protected System.Web.UI.WebControls.Label Label1;
        
        protected System.Web.UI.WebControls.TextBox txtOdoStart;
        
        protected System.Web.UI.WebControls.Label Label3;
        
        protected System.Web.UI.WebControls.TextBox txtOdoEnd;
        
        protected System.Web.UI.WebControls.Label lblRemarks;
        
        protected System.Web.UI.WebControls.TextBox txtRemarks;
        
        protected System.Web.UI.WebControls.Label lblNotes;
        
        protected System.Web.UI.WebControls.TextBox txtNotes;
        
        protected System.Web.UI.WebControls.Label lblInterruptions;
        
        protected System.Web.UI.WebControls.DataList lstInterruptions;
        
        protected System.Web.UI.WebControls.CheckBox chkDelete;
        
        protected System.Web.UI.WebControls.DropDownList ddlInterrupts;
        
        protected System.Web.UI.WebControls.Button btnCancel;
        
        protected System.Web.UI.WebControls.Button btnOK;
        
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
