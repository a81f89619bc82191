/*
 * Lists the technicians returned for a given item, with a link on each row that leads to
 * pswap2.aspx. On first load Page_Load reads the item ID from the it query value into a hidden
 * page value, then builds the list through LoadTechList. Each row's link carries the item ID on.
 * Cancel goes to ptools.aspx.
 */
using System;
using System.Data;
using System.Reflection;

using TA.Core;

namespace prirorel.RemoteTechWS
{
    public class pswap1 : DGPDAPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected WebControls.Controls.pListControl lstTechs;
        protected System.Web.UI.HtmlControls.HtmlTable tblError;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnOK;
        protected WebControls.Controls.pTitlebar PTitlebar1;

        private void LocalizeControls()
        {
            LocalizeControl(Label1, "TECHNICIAN");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnOK, "OK");
        }

        /// <summary>
        /// Read with int.Parse, so the getter throws if the hidden value has not been stored or is
        /// not numeric.
        /// </summary>
        private int _iItemID
        {
            get
            {
                return int.Parse(getPageHiddenValue("_iItemID"));
            }
            set
            {
                setPageHiddenValue("_iItemID", value.ToString());
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, System.EventArgs e)
        {
            LocalizeControls();

            // Must run before the item ID property is set or read.
            acquireHiddenValues(new string[] { "_iItemID" });

            try
            {
                if (!IsPostBack)
                {
                    // int.Parse throws on a missing or non-numeric it value. The catch then shows
                    // the error and no list is built.
                    _iItemID = int.Parse(Request.QueryString["it"]);
                    LoadTechList();
                    LoadUI();
                }
            }
            catch (Exception err)
            {
                Globals.Environment.DisplayError(err);
            }
        }

        /// <summary>
        /// Load UI for this page.
        /// </summary>
        private void LoadUI()
        { }

        private void LoadTechList()
        {
            prirorel.ServerBLObjects.SBL_Call sblCall = new prirorel.ServerBLObjects.SBL_Call();
            DataSet dsResults;
            // The item ID is passed in, and the results come back in dsResults, which is bound
            // only after the columns and options are set.
            sblCall.LoadTechSwapList(_iItemID, out dsResults);
            lstTechs.Reset();
            lstTechs.AddColumnInfo("AgentNumber", "TECHNICIAN", 80);
            lstTechs.AddColumnInfo("PrefFullName", "NAME", 100);
            lstTechs.AddColumnInfo("WorkPhone", "PHONE", 50);
            // The quantity column is hidden. The extra -1 argument is passed
            // through to the list control as is.
            lstTechs.AddColumnInfo("Quantity", "QUANTITY", 10, WebControls.Controls.ListControlFlags.FLAG_HIDDEN_FIELD, -1);
            lstTechs.AddColumnInfo("CurrentCall", "CALL", 50);
            lstTechs.AddColumnInfo("CurrentCallAddress", "LOCATION", 100);
            lstTechs.EmptyMessage = RT.Localization.Strings.THERE_ARE_CURRENTLY_NO_OTHER_TECHS_THAT_HAVE_THIS_ITEM;
            lstTechs.RowIdent = "TechnicianID";
            lstTechs.HyperlinkText = RT.Localization.Strings.CHOOSE;
            lstTechs.HyperlinkHeader = RT.Localization.Strings.ACTION;
            lstTechs.HyperlinkWidth = 30;
            // The item ID is appended now, while {0} is left in the string for the list control.
            // For item 42 the URL is pswap2.aspx?tech={0}&it=42.
            lstTechs.URL = "pswap2.aspx?tech={0}&it=" + _iItemID;

            lstTechs.CellPadding = 2;
            lstTechs.CellSpacing = 0;
            lstTechs.EnableViewState = false;
            lstTechs.GridLines = System.Web.UI.WebControls.GridLines.Both;
            lstTechs.Data = dsResults;
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel goes to the tools page without using the item ID.
            Globals.Environment.Redirect("ptools.aspx");
        }
    }
}
