/*
 * Lets the user tick technicians for the current call and adds each ticked one as an assistant.
 * Page_Load localizes the controls and, on first load only, binds the technician list for CallID.
 * btnAction_Click then reads the ticked rows from that bound list. Both buttons end on the call
 * details page for the same CallID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using DG.Exceptions;
using Globals;
using RT.Localization;
using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;

namespace prirorel.RemoteTechWS
{
    public partial class paddassistingtech : DGPDAPage_Call
    {
        /// <summary>
        /// Page_Load calls this on every request, postbacks included, before any binding.
        /// </summary>
        private void LocalizeControls()
        {
            LocalizeControl(lblMessage, "ACTION_TO_PERFORM");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnAction, "ADD");
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();

            try
            { 
                // Binding only on the first load keeps the ticks the user posted back; rebinding
                // on a postback would rebuild the rows and lose them.
                if (!IsPostBack)
                {
                    LoadUI();
                }
            }
            catch (Exception ex)
            {
                // Load errors return the user to the call details page for this call.
                Globals.Environment.DisplayError(ex, "../calldetails/#/" + CallID);
            }
        }

        private void LoadUI()
        {
            // btnAction_Click finds hTechnicianID and chkAction in each row bound here.
            List<Technician> lstTechnicians = SBL_Call.GetAllTechnicians(CallID);
            this.lstTechnicians.DataSource = lstTechnicians;
            this.lstTechnicians.DataBind();
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnAction_Click(object sender, EventArgs args)
		{
            try
            {                
            
                // Each DataList row holds a hidden technician ID and a checkbox. Only checked rows
                // are added as assistants, one call per technician.
                for (int i = 0; i < lstTechnicians.Items.Count; i++)
                {
                    HiddenField hTechID = (HiddenField)lstTechnicians.Items[i].FindControl("hTechnicianID");
                    CheckBox chkAction = (CheckBox)lstTechnicians.Items[i].FindControl("chkAction");

                    // If int.Parse fails partway through, technicians added by earlier rows stay
                    // added, and the catch shows the error.
                    if (chkAction.Checked)
                        SBL_Call.AddAssistant(CallID, int.Parse(hTechID.Value));
                }
            }
            catch (Exception ex)
            {
                Globals.Environment.DisplayError(ex, "../calldetails/#/" + CallID);
            }

            // The redirect runs even after an error.
            Globals.Environment.Redirect("../calldetails/#/" + CallID);						
		}

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs args)
        {
            // Leaves without adding any assistants.
            Globals.Environment.Redirect("../calldetails/#/" + CallID);
        }
    }
}
