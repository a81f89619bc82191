/*
 * Lets a user request a test fax by entering a fax number and choosing a short or long fax type.
 * On the first load, Page_Load fills the type list and focuses the number box. btnOK_Click checks
 * the number's length and that a type is selected, then asks SBL_Call for the test fax. After that
 * it returns to ptools.aspx. Cancel goes back to the same page without sending anything.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using DG.DB.Utils;
using Globals;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using RT.Localization;


namespace prirorel.RemoteTechWS
{
    public partial class pfaxtest : DGPDAPage
    {
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            this.acquireHiddenValues(null);
            try
            {
                if (!this.IsPostBack)
                {
                    this.LoadFaxTypes();
                    this.LoadUI();
                    this.setControlFocus(this.txtFaxNumber);
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
        }
        private void LoadUI()
        {
        }
        /// <summary>
        /// The list is built in code rather than loaded from data. Short has value "1" and long has
        /// value "2", and btnOK_Click parses these as the fax type sent to AskForTestFax.
        /// </summary>
        private void LoadFaxTypes()
        {
            eaCodeType et;
            List<eaCodeType> el = new List<eaCodeType>();
            et = new eaCodeType();
            et.Code = Strings.SHORT;
            et.ID = 1;
            el.Add(et);
            et = new eaCodeType();
            et.Code = Strings.LONG;
            et.ID = 2;
            el.Add(et);

            this.ddlFaxTypes.Items.Clear();
            foreach (eaCodeType x in el)
            {
                ListItem item = new ListItem(x.Code, x.ID.ToString());
                this.ddlFaxTypes.Items.Add(item);
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Globals.Environment.Redirect("ptools.aspx");
        }
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Rejects numbers over 17 characters before any request is made. Errors thrown
                // here or below are shown through DisplayError, and the user stays on the page.
                Globals.Environment.CheckTextLength(Strings.FAX_NUMBER, txtFaxNumber.Text, 17, true);
                if (ddlFaxTypes.SelectedIndex >= 0)
                {
                    // SelectedValue is always one of the ids written by LoadFaxTypes, so int.Parse
                    // gets "1" or "2".
                    new SBL_Call().AskForTestFax(txtFaxNumber.Text, int.Parse(ddlFaxTypes.SelectedValue));
                    Globals.Environment.Redirect("ptools.aspx");
                }
                else
                {
                    // Reached only when the list has no selection, for example if it is empty.
                    throw new ApplicationException(Strings.NO_FAX_SPECIFIED_FAX_TYPE_IS_REQUIRED);
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex);
            }
            this.LoadUI();
        }
    }
}
