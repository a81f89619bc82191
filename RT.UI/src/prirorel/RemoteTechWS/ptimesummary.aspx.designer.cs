namespace prirorel.RemoteTechWS
{
    public partial class ptimesummary
    {
        protected global::WebControls.Controls.pListControl lstTimeCards;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
