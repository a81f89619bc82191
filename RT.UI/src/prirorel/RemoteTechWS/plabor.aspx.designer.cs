namespace prirorel.RemoteTechWS {
    
    
    public partial class plabor {
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        
        protected WebControls.Controls.pMenu PMenu1;
        
        protected System.Web.UI.WebControls.Panel pnlAddLabor;
        
        protected System.Web.UI.WebControls.Button btnDispatch;
        
        protected System.Web.UI.WebControls.TextBox txtDispatch;
        
        protected System.Web.UI.WebControls.Button btnArrive;
        
        protected System.Web.UI.WebControls.TextBox txtArrival;
        
        protected System.Web.UI.WebControls.Button btnDepart;
        
        protected System.Web.UI.WebControls.TextBox txtDeparture;
        
        protected System.Web.UI.WebControls.Button btnQuickAddLabor;
        
        protected WebControls.Controls.pListControl lstLabor;
        
        protected WebControls.Controls.pTitlebar PTitlebar1;
    }
}
