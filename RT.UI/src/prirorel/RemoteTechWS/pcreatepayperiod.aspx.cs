/*
 * Lets the current agent pick an open pay period and create a time card for it. A Main query flag
 * is stored as a hidden value on the first request. OK and Cancel both use that flag to return to
 * pcalls.aspx or ptimesummary.aspx.
 */
using prirorel.ServerBLObjects;
using Environment = Globals.Environment;
using RT.Localization;
using System;
using System.Collections;
using System.Web.UI.WebControls;

namespace prirorel.RemoteTechWS
{
    public partial class pcreatepayperiod : DGPDAPage
    {
        private void LocalizeControls()
        {
            LocalizeControl(lblPayPeriod, "CHOOSE_PAY_PERIOD");
            LocalizeControl(lblNoneAvailable, "THERE_ARE_CURRENTLY_NO_AVAILABLE_OPEN_PAY_PERIODS_TO_CHOOSE_FROM");
            LocalizeControl(btnCancel, "CANCEL");
            LocalizeControl(btnOK, "OK");
        }

        #region HiddenValues

        /// <summary>
        /// Stored as "True" or "False" through value.ToString(), which bool.Parse reads back.
        /// </summary>
        private bool _bIsFromMain
        {
            set { setPageHiddenValue("_bIsFromMain", value.ToString()); }
            get { return bool.Parse(getPageHiddenValue("_bIsFromMain")); }
        }
        #endregion



        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
        {
            LocalizeControls();
            acquireHiddenValues(new string[] { "_bIsFromMain" });

            // The query flag is read and the pay periods are loaded only on the first request.
            if (!IsPostBack)
            {
                try
                {
                    // A missing Main counts as false. A value that bool.Parse cannot read, such as
                    // "yes", throws, and the catch below shows the error without loading the list.
                    if (Request.QueryString["Main"] == null)
                    {
                        _bIsFromMain = false;
                    }
                    else
                    {
                        _bIsFromMain = bool.Parse(Request.QueryString["Main"]);
                    }
                    LoadPayPeriodList();
                }
                catch (Exception ex)
                {
                    Environment.DisplayError(ex);
                }
            }
        }

        /// <summary>
        /// Loads the pay periods for Environment.AgentID into the dropdown, using each PayPeriodID
        /// as the option value.
        /// </summary>
        private void LoadPayPeriodList()
        {
            ArrayList alList;
            SBL_TimeCard.LoadPayPeriods(Environment.AgentID, out alList);
            ddlPayPeriod.Items.Clear();
            // With no periods, the notice is shown and the dropdown and OK are disabled; the loop
            // below then adds nothing.
            if (alList.Count < 1)
            {
                lblNoneAvailable.Visible = true;
                ddlPayPeriod.Enabled = false;
                btnOK.Enabled = false;
            }
            foreach (PayPeriod pp in alList)
            {
                ListItem li = new ListItem(pp.Description, pp.PayPeriodID.ToString());
                this.ddlPayPeriod.Items.Add(li);
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The selected value is a PayPeriodID set by LoadPayPeriodList.
                int iPayPeriodID = int.Parse(ddlPayPeriod.SelectedItem.Value);
                SBL_TimeCard.CreateTimeCard(Environment.AgentID, iPayPeriodID);
                // Success leads to the same page Cancel would use.
                if (_bIsFromMain)
                {
                    Environment.Redirect("pcalls.aspx?TimeEntryID=0");
                }
                else
                {
                    Environment.Redirect("ptimesummary.aspx");
                }
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (_bIsFromMain)
            {
                Environment.Redirect("pcalls.aspx?TimeEntryID=0");
            }
            else
            {
                Environment.Redirect("ptimesummary.aspx");
            }
        }
    }
}
